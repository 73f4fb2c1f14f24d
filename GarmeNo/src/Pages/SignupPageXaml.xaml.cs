/*
 * Declares a page type whose generic base is typed to SignupViewModel.
 */
using GarmeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
	public class SignupPageXaml : BaseContentPage<SignupViewModel>
	{
		public SignupPageXaml ()
		{
		}
	}
}
