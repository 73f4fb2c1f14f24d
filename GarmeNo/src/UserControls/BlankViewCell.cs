/*
 * A ViewCell subclass that adds nothing to the base cell.
 */
using Xamarin.Forms;

namespace GarmeNo.UserControls
{
    public class BlankViewCell : ViewCell
    {
        public BlankViewCell()
        {
        }
    }
}
