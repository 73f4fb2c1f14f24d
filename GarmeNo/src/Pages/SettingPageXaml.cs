/*
 * A page deriving from BaseContentPage with SettingViewModel as its type argument, adding no
 * behavior itself.
 */
using GarmeNo.ViewModels;
using GarmeNo.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    public class SettingPageXaml : BaseContentPage<SettingViewModel>
    {       
        public SettingPageXaml()
        {
            
        }
    }
}
