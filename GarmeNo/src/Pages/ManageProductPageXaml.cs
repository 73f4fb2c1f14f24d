/*
 * Defines a page typed to ManageProductViewModel through its generic base, adding no members
 * beyond a constructor that only calls the base.
 */
using FFImageLoading.Svg.Forms;
using GarmeNo.Models;
using GarmeNo.ViewModels;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
	public class ManageProductPageXaml : BaseContentPage<ManageProductViewModel>
	{
		public ManageProductPageXaml() : base()
		{
		}
	}
}
