/*
 * Defines a page bound through BaseContentPage to StockTakeViewModel, adding nothing itself.
 */
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public class StockTakgePageXaml : BaseContentPage<ViewModels.StockTakeViewModel>
    {
        public StockTakgePageXaml()
        {
        }
    }
}
