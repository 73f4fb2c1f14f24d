/*
 * Ties a content page to FilterViewModel through BaseContentPage, adding nothing.
 */
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public class FilterPageXaml : BaseContentPage<FilterViewModel>
    {
    }
}
