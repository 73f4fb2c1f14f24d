using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    /// <summary>
    /// Layout and behaviour come from the base page and StockTakeViewModel.
    /// </summary>
    public class MainPageXaml : BaseContentPage<StockTakeViewModel>
    {
        public MainPageXaml()
        {
        }
    }
}
