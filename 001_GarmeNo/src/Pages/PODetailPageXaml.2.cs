using GarmeNo.Resources;
using GarmeNo.ViewModels;
using GarmeNo.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    /// <summary>
    /// The XAML page's root element names this type, so PODetailPage derives from it.
    /// </summary>
    public class PODetailPageXaml: BasePage
    {
    }
}
