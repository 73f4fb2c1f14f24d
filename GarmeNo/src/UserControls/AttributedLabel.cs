/*
 * A Label that also carries a settable action and an integer length.
 */
using System;

using Xamarin.Forms;

namespace GarmeNo.UserControls
{
    public class AttributedLabel : Label
    {
        public Action ShowPage { get; set; }
        public int Length { get; set; }
    }
}
