/*
 * Modal page whose close button dismisses it and whose save button first calls the view model's
 * SavFilter, then dismisses it.
 */
using System;
using GarmeNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : FilterPageXaml
    {
        public FilterPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void OnCloseClicked(object sender, EventArgs args)
        {
            Navigation.PopModalAsync();
        }
        private void Save_Clicked(object sender, EventArgs e)
        {
            // Called before the pop, so it runs while this page is still on the modal stack.
            ViewModel.SavFilter();
            Navigation.PopModalAsync();
        }
    }
}
