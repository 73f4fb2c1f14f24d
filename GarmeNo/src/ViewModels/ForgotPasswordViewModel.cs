/*
 * Collects a store address and an email and, through SendLinkCommand, asks the server for a
 * password reset link. The modal page closes when the server reports success. SendLink checks the
 * email first, then selects the server for the entered store before calling AccountRepository, so
 * the request goes where sign-in for that store would go. A failed reply shows the server's
 * message, and exceptions go to Track.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GarmeNo.Helpers;
using GarmeNo.Models.Account;
using GarmeNo.Servicies;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// Sends a password reset link for the store and email shown, to the server that sign-in
    /// uses for the same store name.
    /// </summary>
    public class ForgotPasswordViewModel : ViewModel
    {
        string _storeWebAddress;
        public string StoreWebAddress
        {
            get { return _storeWebAddress; }
            set
            {
                _storeWebAddress = value;
                OnPropertyChanged("StoreWebAddress");
            }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        public ICommand CloseCommand { get; }
        public ICommand SendLinkCommand { get; }

        public ForgotPasswordViewModel()
        {
            CloseCommand = new Command(async () =>
            {
                await App.Instance.MainPage.Navigation.PopModalAsync();
            });
            SendLinkCommand = new Command(async () => await SendLink());
        }

        async Task SendLink()
        {
            // Whitespace-only counts as empty, so no request is made and the page stays open.
            if (string.IsNullOrWhiteSpace(Email))
            {
                await Application.Current.MainPage.DisplayAlert("Warning_Title".Localize(), "Email_EmptyMessage".Localize(), "Ok_Text".Localize());
                return;
            }
            try
            {
                // A null StoreWebAddress passes this call but throws at Trim below; that exception
                // reaches the catch and Track, and no alert is shown.
                SignInViewModel.SelectServer(StoreWebAddress);
                using (new Busy(this, true))
                {
                    // Only the store name is trimmed; the email is sent exactly as typed.
                    var response = await new AccountRepository().SendPasswordResetLink(new SendPasswordResetLinkModel
                    {
                        TenancyName = StoreWebAddress.Trim(),
                        EmailAddress = Email
                    });
                    // A null response has already been reported by the repository.
                    if (response == null)
                    {
                        return;
                    }
                    if (response.success)
                    {
                        await App.Instance.MainPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        // When the reply carries no error object, the alert is shown with a null
                        // message.
                        await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), response.error?.message, "Ok_Text".Localize());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }
    }
}
