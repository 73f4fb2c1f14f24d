/*
 * Page typed by its generic base to FilterProductViewModel, adding no behavior itself.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public class FilterProductPageXaml: BaseContentPage<FilterProductViewModel>
    {
        /// <summary>
        /// Empty body, so only the implicit base constructor runs.
        /// </summary>
        public FilterProductPageXaml()
        {
        }
    }
}
