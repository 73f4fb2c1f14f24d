/*
 * Holds shared Xamarin.Forms colors as static readonly fields, each parsed once from a hex string
 * during static initialization, so views can reference one palette by name.
 */
using Xamarin.Forms;

namespace GarmeNo.Resources
{
    public static class Colors
    {
        public static readonly Color RedColor = Color.FromHex("#FF0000");

        public static readonly Color HeaderColor = Color.FromHex("#141e29");
        public static readonly Color CharcoalColor = Color.FromHex("#36454f");
        public static readonly Color HikeColor = Color.FromHex("#32bdb9");
        public static readonly Color WhiteColor = Color.FromHex("#FFFFFF");
        public static readonly Color BlackColor = Color.FromHex("#000000");
        public static readonly Color LightBordersColor = Color.FromHex("#d8dde2");
        public static readonly Color BarBackgroundColor = Color.FromHex("#3b4954");
        /// <summary>
        /// Same hex value as BarBackgroundColor, so editing the value here leaves that field
        /// unchanged.
        /// </summary>
        public static readonly Color PrimaryTextColor = Color.FromHex("#3b4954");

        public static readonly Color Blue = Color.FromHex("#628ca5");
        public static readonly Color LightBlue = Color.FromHex("#f0f4f5");
        public static readonly Color LightBlueText = Color.FromHex("#708d9d");

        public static readonly Color PlaceHolderText = Color.FromHex("#A9A9A9");

        public static readonly Color Gray = Color.FromHex("#e5e5e5");

        /// <summary>
        /// Shares its hex value with PlaceHolderText.
        /// </summary>
        public static readonly Color DarkGray = Color.FromHex("#A9A9A9");

        public static readonly Color Green = Color.FromHex("#41af4c");

        /// <summary>
        /// FromRgba takes channels in the 0 to 1 range, so this yields black at 50% opacity rather
        /// than a fully clear color.
        /// </summary>
        public static readonly Color Transparent = Color.FromRgba(0, 0, 0, 0.5);
    }
}
