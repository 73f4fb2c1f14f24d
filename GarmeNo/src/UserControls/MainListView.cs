/*
 * A ListView whose parameterless constructor picks its caching strategy by platform, while the
 * other constructor passes the caller's strategy straight through.
 */
using Xamarin.Forms;

namespace GarmeNo.UserControls
{
    public class MainListView : ListView
    {
        public MainListView() : base(GetCachingStrategy())
        {

        }

        public MainListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }

        static ListViewCachingStrategy GetCachingStrategy()
        {
            // Android gets RetainElement, and every other platform gets RecycleElement.
            return Device.RuntimePlatform == Device.Android ? ListViewCachingStrategy.RetainElement : ListViewCachingStrategy.RecycleElement;
        }
    }
}
