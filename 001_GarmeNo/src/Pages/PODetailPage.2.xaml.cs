using FFImageLoading.Forms;
using GarmeNo.Resources;
using GarmeNo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GarmeNo.Pages
{
    public partial class PODetailPage : PODetailPageXaml
    {
    }
}
