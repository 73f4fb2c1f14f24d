// Stand-in for Xamarin.FFImageLoading.Svg.Forms (not served by NuGet here): an SVG image view,
// plain here, since no renderer draws it.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
