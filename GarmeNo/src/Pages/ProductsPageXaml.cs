using System.Runtime.CompilerServices;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.ViewModels;
using GarmeNo.UserControls;
using GarmeNo.Resources;
using GarmeNo.Helpers;
using Microsoft.EntityFrameworkCore.Internal;

namespace GarmeNo.Pages
{
    /// <summary>
    /// Page class for the products list. The layout and behaviour come from BaseContentPage bound
    /// to the plain ViewModel, since the page binds nothing.
    /// </summary>
    public class ProductsPageXaml : global::GarmeNo.Pages.BaseContentPage<global::GarmeNo.ViewModels.ViewModel>
    {
        /// <summary>
        /// The constructor is empty, so all setup happens in the base page.
        /// </summary>
        public ProductsPageXaml()
        {
        }
    }
}
