/*
 * Declares a sign-in page whose generic base page is typed with SignInViewModel; the class adds no
 * behaviour of its own.
 */
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public class SignInPageXaml : BaseContentPage<SignInViewModel>
    {
        /// <summary>
        /// Does nothing itself; the base class's parameterless constructor still runs implicitly
        /// first.
        /// </summary>
        public SignInPageXaml()
        {
        }
    }
}
