/*
 * Declares a Xamarin.Forms page bound by type to PODetailViewModel, adding no members.
 */
using GarmeNo.ViewModels;

using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public class PODetailPageXaml : BaseContentPage<PODetailViewModel>
    {
        /// <summary>
        /// Only the implicit base constructor runs here.
        /// </summary>
        public PODetailPageXaml()
        {
        }
    }
}
