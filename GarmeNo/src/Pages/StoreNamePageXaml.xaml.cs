/*
 * Declares a page whose generic base page is typed with StoreNameViewModel.
 */
using GarmeNo.Pages;
using GarmeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace GarmeNo.Pages
{
    public class StoreNamePageXaml : BaseContentPage<StoreNameViewModel>
    {
        /// <summary>
        /// The body is empty, so only the base class constructor does any work.
        /// </summary>
        public StoreNamePageXaml()
        {
        }
    }
}
