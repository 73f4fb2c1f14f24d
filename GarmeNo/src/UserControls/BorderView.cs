/*
 * A StackLayout subclass that adds nothing to the base layout.
 */
using Xamarin.Forms;

namespace GarmeNo.UserControls
{
    public class BorderView : StackLayout
    {
        public BorderView()
        {
        }
    }
}
