/*
 * Page type that specializes BaseContentPage with ForgotPasswordViewModel, adding no behavior of
 * its own.
 */
using GarmeNo.ViewModels;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public class ForgotPasswordPageXaml : BaseContentPage<ForgotPasswordViewModel>
    {
        public ForgotPasswordPageXaml() : base()
        {

        }
    }
}
