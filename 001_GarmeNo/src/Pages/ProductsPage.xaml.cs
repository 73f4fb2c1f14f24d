using System.Runtime.CompilerServices;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.ViewModels;
using GarmeNo.Common;
using GarmeNo.UserControls;
using GarmeNo.Controls;
using GarmeNo.Resources;
using GarmeNo.Helpers;
using GarmeNo.Model;
using GarmeNo.Helpers.DependencyInterface;
using GarmeNo.Helpers.Animations.AnimationHolder;
using Microsoft.EntityFrameworkCore.Internal;

namespace GarmeNo.Pages
{
    /// <summary>
    /// Page class for the products list. The layout and behaviour come from BaseContentPage bound
    /// to ProductsViewModel.
    /// </summary>
    public class ProductsPageXaml : global::GarmeNo.Pages.BaseContentPage<global::GarmeNo.ViewModels.ProductsViewModel>
    {
        /// <summary>
        /// The constructor is empty, so all setup happens in the base page.
        /// </summary>
        public ProductsPageXaml()
        {
        }
    }
}
