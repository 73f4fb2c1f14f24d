/*
 * Collects sign-up contact details. When the page appears, it loads the store-count, business-type
 * and country choices from CommonLookupServices. SendInfo validates the fields through IsValid,
 * then posts them through AccountRepository. Validation stops at the first failing field and shows
 * one localized warning. SendInfo returns true only when the response reports success and the user
 * has dismissed the confirmation alert; invalid input, a null or failed response, or any exception
 * all yield false.
 */
using GarmeNo.Helpers;
using GarmeNo.Models.Account;
using GarmeNo.Models.Common;
using GarmeNo.Models.Outlet;
using GarmeNo.Servicies;
using GarmeNo.Servicies.CommonLookup;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    public class SignupViewModel : ViewModel
    {
        public int SelectedPicker { get; set; }

        CommonLookupDatabaseServices commonLookupDatabaseServices;

        /// <summary>
        /// Each bound property below keeps its value in a private auto-property and raises
        /// PropertyChanged with its own name on every set, even when the new value equals the old
        /// one.
        /// </summary>
        List<CountriesDto> _CountryList { get; set; }
        public List<CountriesDto> CountryList
        {
            get { return _CountryList; }
            set
            {
                _CountryList = value;
                OnPropertyChanged("CountryList");
            }
        }
        List<string> _StoreType { get; set; }
        public List<string> StoreType
        {
            get { return _StoreType; }
            set
            {
                _StoreType = value;
                OnPropertyChanged("StoreType");
            }
        }
        List<int> _NoOfStore { get; set; }
        public List<int> NoOfStore
        {
            get { return _NoOfStore; }
            set
            {
                _NoOfStore = value;
                OnPropertyChanged("NoOfStore");
            }
        }
        CountriesDto _SelectedCountry { get; set; }
        public CountriesDto SelectedCountry
        {
            get { return _SelectedCountry; }
            set
            {
                _SelectedCountry = value;
                OnPropertyChanged("SelectedCountry");
            }
        }
        string _SelectedStoreType { get; set; }
        public string SelectedStoreType
        {
            get { return _SelectedStoreType; }
            set
            {
                _SelectedStoreType = value;
                OnPropertyChanged("SelectedStoreType");
            }
        }
        /// <summary>
        /// Stays 0 until a store count is chosen; IsValid does not check it, so SendInfo would then
        /// send the text "0".
        /// </summary>
        int _SelectedStoreNumber { get; set; }
        public int SelectedStoreNumber
        {
            get { return _SelectedStoreNumber; }
            set
            {
                _SelectedStoreNumber = value;
                OnPropertyChanged("SelectedStoreNumber");
            }
        }

        string _name { get; set; }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        string _phone { get; set; }
        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                OnPropertyChanged("Phone");
            }
        }

        string _email { get; set; }
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        string _company { get; set; }
        public string Company
        {
            get { return _company; }
            set
            {
                _company = value;
                OnPropertyChanged("Company");
            }
        }
        public SignupViewModel()
        {
        }

        /// <summary>
        /// Rebuilds all three picker lists each time the page appears, replacing any earlier lists;
        /// the fill calls run synchronously before this method returns.
        /// </summary>
        public async override void OnAppearing()
        {
            base.OnAppearing();
            FillNoOfstores();
            FillStoretype();
            FillCountry();
        }
        /// <summary>
        /// Returns false without any network call when IsValid fails, because IsValid has already
        /// shown the warning.
        /// </summary>
        public async Task<bool> SendInfo()
        {
            if (IsValid() == false)
            {
                return false;
            }
            try
            {
                // The stored environment and server address are replaced before the repository is
                // created, and they keep these values after this method returns.
                Settings.AppEnvironment = 2;
                Settings.ServerUrl = "https://my.vendor.example:82/";
                // The Busy object is disposed on every exit from this block, whether by a return
                // or by an exception heading to the catch below.
                using (new Busy(this, true))
                {
                    // SelectedCountry cannot be null here because IsValid rejects null; the store
                    // count is sent as text, so 12 becomes "12".
                    GetInTouchRequest model = new GetInTouchRequest()
                    {
                        name = Name,
                        email = Email,
                        phone = Phone,
                        company = Company,
                        businessType = SelectedStoreType,
                        country = SelectedCountry.DisplayText,
                        numberOfStore = SelectedStoreNumber.ToString()
                    };

                    AccountRepository accountRepository = new AccountRepository();
                    ResponseModel<object> response = await accountRepository.SendInfotoSupport(model);
                    // A null response counts as failure and shows no alert.
                    if (response == null)
                    {
                        return false;

                    }
                    // The awaited alert finishes only after the user dismisses it, so true is
                    // returned after that.
                    if (response.success)
                    {
                        await Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("InfoSend"), LanguageExtension.Localize("SupportTeamContactText"), LanguageExtension.Localize("Ok_Text"));
                        return true;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("SomethingWrong"), LanguageExtension.Localize("Ok_Text"));
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from building the request, the repository call or an alert ends as
                // false, with no message shown.
                return false;
            }
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one warning shows at
        /// a time. The alerts are not awaited, so false comes back while the dialog is still open.
        /// </summary>
        bool IsValid()
        {
            // Name and Company use IsNullOrEmpty alone, so a value of only spaces passes here,
            // unlike Email and Phone.
            if (string.IsNullOrEmpty(Name))
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Name_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            // A whitespace-only email, such as three spaces, fails here with the empty message
            // before the format check is reached.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrWhiteSpace(Email))
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Email_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            if (string.IsNullOrEmpty(Phone) || string.IsNullOrWhiteSpace(Phone))
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Phone_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            if (!string.IsNullOrEmpty(Email) && Regex.IsMatch(Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase) == false)
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Email_InValidMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            if (string.IsNullOrEmpty(Company))
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Company_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            if (SelectedCountry == null)
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Country_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            if (string.IsNullOrEmpty(SelectedStoreType))
            {
                Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("BusinessType_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each fill method sets an empty list and then the lookup result, so PropertyChanged fires
        /// twice and the bound picker ends with the lookup list.
        /// </summary>
        void FillNoOfstores()
        {
            NoOfStore = new List<int>();
            NoOfStore = CommonLookupServices.GetNumberOfstores();
        }
        void FillStoretype()
        {
            StoreType = new List<string>();
            StoreType = CommonLookupServices.GetBusinessType();
        }
        void FillCountry()
        {
            CountryList = new List<CountriesDto>();
            CountryList = CommonLookupServices.GetCountryFromXml();
        }
    }
}
