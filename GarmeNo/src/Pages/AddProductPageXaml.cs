/*
 * A page with a parameterless constructor, typed to AddProductViewModel through the generic
 * BaseContentPage base.
 */
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public class AddProductPageXaml : BaseContentPage<AddProductViewModel>
    {
        public AddProductPageXaml()
        {
        }
    }
}
