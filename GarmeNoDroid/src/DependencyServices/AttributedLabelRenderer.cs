/*
 * Android renderer for AttributedLabel that restyles the label's current text with spans. With a
 * zero Length the whole text is underlined; otherwise only the last Length characters are
 * underlined and the whole text turns blue. A tap on the native control calls ShowPage on the
 * element.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using GarmeNo.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GarmeNo.UserControls.AttributedLabel), typeof(GarmeNo.Droid.DependencyServices.AttributedLabelRenderer))]
namespace GarmeNo.Droid.DependencyServices
{
    public class AttributedLabelRenderer : LabelRenderer
    {
        public AttributedLabelRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            var newElement = e.NewElement as AttributedLabel;

            if (newElement == null)
                return;

            // The spans are built from the text the base renderer has already placed on the
            // control.
            SpannableString text = new SpannableString(Control.Text);
            // Example: text "Read terms" (10 characters) with Length 5 underlines indices 5 to 10,
            // the word "terms". Length must not exceed the text length, or the start index goes
            // negative.
            if (newElement.Length == 0)
            {
                text.SetSpan(new UnderlineSpan(), 0, Control.Text.Length, 0);
            }
            else
            {
                text.SetSpan(new UnderlineSpan(), Control.Text.Length - newElement.Length, Control.Text.Length, 0);
                text.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Rgb(13, 102, 163)), 0, Control.Text.Length, 0);
            }
            Control.SetText(text, TextView.BufferType.Spannable);
            // The control stays with the renderer, so its Click handler is added once and opens the
            // page of the element shown now.
            if (e.OldElement == null)
            {
                Control.Click += (sender, ent) =>
                {
                    (Element as AttributedLabel).ShowPage();
                };
            }
        }
    }
}
