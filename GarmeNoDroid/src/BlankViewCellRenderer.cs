/*
 * Android renderer for BlankViewCell: it builds the cell as the standard view-cell renderer does,
 * then makes the hosting ListView's selection highlight and scrolling cache color transparent, so
 * tapped or scrolled rows show no platform tint.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using GarmeNo.Droid;
using GarmeNo.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GarmeNo.UserControls.BlankViewCell), typeof(GarmeNo.Droid.BlankViewCellRenderer))]
namespace GarmeNo.Droid
{
    public class BlankViewCellRenderer : ViewCellRenderer
    {
        public BlankViewCellRenderer()
        {

        }

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);
            // The parent is a ListView only when the cell sits in one; in any other container the
            // cell is returned unchanged.
            if (parent is Android.Widget.ListView listView)
            {
                listView.SetSelector(global::Android.Resource.Color.Transparent);
                listView.CacheColorHint = Android.Graphics.Color.Transparent;
            }
            return cell;
        }
    }
}
