using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace GarmeNo.Droid
{
    [Activity(Label = "GarmeNo", Icon = "@drawable/logo", Theme = "@style/MainTheme", MainLauncher = true, Exported = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// The running activity. The DependencyServices use it as their Context and Activity.
        /// </summary>
        public static MainActivity GetMainActivity { get; private set; }

        /// <summary>
        /// Set by Share.ShowShareSheet so the chooser's result can reach DismissShareAction.
        /// Qualified because Xamarin.Essentials also has a Share type.
        /// </summary>
        public GarmeNo.Droid.DependencyServices.Share Share { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            GetMainActivity = this;
            base.OnCreate(bundle);

            global::Xamarin.Essentials.Platform.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            global::FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            // Keeps the SVG assembly that the XAML names from being linked away.
            var svgImage = typeof(global::FFImageLoading.Svg.Forms.SvgCachedImage);
            global::ZXing.Net.Mobile.Forms.Android.Platform.Init();

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            global::Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            global::ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request code 1 is the share chooser that Share.ShowShareSheet starts.
            if (requestCode == 1)
            {
                Share?.DismissShareAction(null, resultCode == Result.Ok);
            }
        }
    }
}
