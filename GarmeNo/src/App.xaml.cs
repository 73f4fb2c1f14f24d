/*
 * Builds the application object: the constructor stores the running instance in a static field for
 * global access, loads the XAML resources and shows HomePage as the main page. The HUD provider is
 * resolved from DependencyService on first access to Hud and reused after that.
 */
using GarmeNo.Interfaces;
using GarmeNo.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private static App _instance;
        public static App Instance => _instance;
        public IHUDProvider _hud;

        public IHUDProvider Hud
        {
            get
            {
                return _hud ?? (_hud = DependencyService.Get<IHUDProvider>(DependencyFetchTarget.GlobalInstance));
            }
        }

        public App()
        {
            // This is set before the home page is created, so code run while HomePage is being
            // built already sees a non-null App.Instance.
            _instance = this;

            InitializeComponent();

            MainPage = new HomePage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
