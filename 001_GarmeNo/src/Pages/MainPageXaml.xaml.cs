using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    /// <summary>
    /// Layout and behaviour come from the base page and MainViewModel.
    /// </summary>
    public class MainPageXaml : BaseContentPage<MainViewModel>
    {
        public MainPageXaml()
        {
        }
    }
}
