/*
 * Shows the summary screen after a stock count: the number of items counted, a CSV export of the
 * counted products through the platform share sheet, and a sign-in prompt when no access token is
 * stored. One constructor takes product stock items and keeps them for export. The other takes
 * purchase order line items and hides the share layout. When the IShare service raises
 * DismissShared, the skip overlay fades in, and the close handlers fade it out again.
 */
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using GarmeNo.Models.PO;
using GarmeNo.Models.Product;
using GarmeNo.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishCountPage : FinishCountPageXaml
    {
        ObservableCollection<ProductStockDto> productList;
        private FinishCountViewModel viewModel;

        public FinishCountPage()
        {
            InitializeComponent();
            // The cast needs BindingContext to hold a FinishCountViewModel once
            // InitializeComponent has run, so it must follow that call.
            viewModel = (FinishCountViewModel)BindingContext;
        }

        public FinishCountPage(ObservableCollection<ProductStockDto> productList)
        {
            InitializeComponent();
            viewModel = (FinishCountViewModel)BindingContext;

            this.productList = productList;
            lblCount.Text = $"{productList.Count} items counted";
            // The skip overlay stays hidden until the IShare service reports that sharing was
            // dismissed.
            skipView.IsVisible = false;

            DependencyService.Get<IShare>().DismissShared += async () =>
            {
                // Opacity is reset to 0 before the overlay is made visible, so the fade runs from
                // transparent to opaque over 100 ms.
                skipView.Opacity = 0;
                skipView.IsVisible = true;
                await skipView.FadeTo(1, 100);
            };

        }

        public FinishCountPage(ObservableCollection<PurchaseOrderLineItem> productList)
        {
            InitializeComponent();
            viewModel = (FinishCountViewModel)BindingContext;

            lblCount.Text = $"{productList.Count} items counted";
            skipView.IsVisible = false;
            ShareCountLayout.IsVisible = false;

            DependencyService.Get<IShare>().DismissShared += async () =>
            {
                skipView.Opacity = 0;
                skipView.IsVisible = true;
                await skipView.FadeTo(1, 100);
            };
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The sign-in prompt's visibility is worked out again each time the page loads.
            IsUserLogin();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new StoreNamePage());
        }

        private void IsUserLogin()
        {
            string Accesstoken = Settings.AccessToken.ToString();
            // An empty token counts as signed out, so the sign-in prompt is shown.
            if (string.IsNullOrEmpty(Accesstoken))
            {
                SigninStackLayout.IsVisible = true;
            }
            else
            {  
                SigninStackLayout.IsVisible = false;
            }
        }

        async void OnDoneClicked(object sender, EventArgs args)
        {
            // Both branches close the modal page the same way.
            if (viewModel.IsAuthenticated)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopModalAsync();
            }
        }

        void OnTellMoreClicked(object sender, EventArgs args)
        {
            Navigation.PushAsync(new SignupPage());
        }

        async void OnSharedClicked(object sender, EventArgs args)
        {
            // The name is made of the day, month abbreviation, year, hour, minute and first letter
            // of the AM/PM designator, so two shares in the same minute give the same path.
            string dt = DateTime.Now.ToString("dd-MMM-yyy-h-mm-t");
            var path = Path.Combine(FileSystem.CacheDirectory, $"{dt}.csv");

            var data = "barcode, quantity, name\n";
            foreach (var item in productList)
            {
                // The name is quoted (quotes doubled), so a comma or newline in it stays in its column.
                data += $"{item.Barcode},{item.ActualCounted},\"{item.ProductName?.Replace("\"", "\"\"")}\"\n";
            }

            // Any file left at that path by an earlier share is removed before the new contents
            // are written.
            File.Delete(path);
            File.WriteAllText(path, data);

            await Share.RequestAsync(new ShareFileRequest
            {
                Title = $"Share file with",
                File = new ShareFile(path)
            });
        }

        private async Task OnCloseClicked(object sender, EventArgs args)
        {
            // This reverses the fade-in; hiding the overlay after the fade keeps it from taking
            // taps.
            skipView.Opacity = 1;
            await skipView.FadeTo(0, 100);
            skipView.IsVisible = false;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // This does the same fade-out as OnCloseClicked.
            skipView.Opacity = 1;
            await skipView.FadeTo(0, 100);
            skipView.IsVisible = false;
        }
    }
}
