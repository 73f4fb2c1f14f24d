/*
 * A Xamarin.Forms page tied to ReceiveViewModel through its generic base, adding no behaviour
 * itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.Services;
using GarmeNo.ViewModels;
using GarmeNo.Models;
using FFImageLoading.Svg.Forms;

namespace GarmeNo.Pages
{
    public class ReceivePageXaml: BaseContentPage<ReceiveViewModel>
    {
        /// <summary>
        /// The empty body leaves all setup to the BaseContentPage constructor, which runs first.
        /// </summary>
        public ReceivePageXaml ()
		{

        }
    }
}
