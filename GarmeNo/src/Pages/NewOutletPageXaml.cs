/*
 * Gives NewOutletPage a non-generic base type that closes BaseContentPage over NewOutletViewModel.
 * XAML compilation is skipped for this class.
 */
using Xamarin.Forms;
using GarmeNo.Resources;
using GarmeNo.ViewModels;
using Xamarin.Forms.Xaml;
using GarmeNo.UserControls;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public class NewOutletPageXaml : BaseContentPage<NewOutletViewModel>
    {
		public NewOutletPageXaml()
        {   
        }
    }
}
