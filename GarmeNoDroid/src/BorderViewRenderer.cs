/*
 * Gives the Android view of each BorderView a fixed background drawable, loaded by numeric
 * resource id whenever its element changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using GarmeNo.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GarmeNo.UserControls.BorderView), typeof(GarmeNo.Droid.BorderViewRenderer))]
namespace GarmeNo.Droid
{
    public class BorderViewRenderer : VisualElementRenderer<StackLayout>
    {
        public BorderViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.StackLayout> e)
        {
            // The background is set without checking e, so it runs whether an element is attached
            // or detached.
            base.OnElementChanged(e);
            // values/public.xml pins border_view at this id, so regenerated resources keep it.
            SetBackgroundDrawable(this.Resources.GetDrawable(2131492870));
        }
    }
}
