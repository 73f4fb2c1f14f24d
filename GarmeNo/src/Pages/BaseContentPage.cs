using Xamarin.Forms;

namespace GarmeNo.Pages
{
    /// <summary>
    /// Binds a page to a new view model of type T and hands the page's appearing and disappearing
    /// on to it. OnLoaded runs once, on the first appearing.
    /// </summary>
    public class BaseContentPage<T> : ContentPage where T : GarmeNo.ViewModels.ViewModel, new()
    {
        bool loaded;

        protected T ViewModel { get; }

        public BaseContentPage()
        {
            ViewModel = new T();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!loaded)
            {
                loaded = true;
                OnLoaded();
            }
            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDisappearing();
        }

        protected virtual void OnLoaded()
        {
        }
    }
}
