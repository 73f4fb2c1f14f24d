/*
 * Holds a store web address and exposes two commands. Login only shows a localized warning when
 * the address is null or empty. Back pops the top modal page from the main page's navigation. Both
 * handlers swallow any exception.
 */
using System;
using System.Windows.Input;
using GarmeNo.Helpers;
using GarmeNo.ViewModels;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    public class StoreNameViewModel : ViewModel
    {
        private string _storeWebAddress { get; set; }
        public string StoreWebAddress
        {
            get { return _storeWebAddress; }
            set
            {
                _storeWebAddress = value;
                OnPropertyChanged("StoreWebAddress");
            }
        }

        /// <summary>
        /// Both commands are created once in the constructor and run async void handlers, so
        /// callers cannot await their completion.
        /// </summary>
        public ICommand BackCommand { get; }
        public ICommand LoginCommand { get; }
        public StoreNameViewModel()
        {
            BackCommand = new Command(Back);
            LoginCommand = new Command(Login);
        }

        async void Login()
        {
            try
            {
                if (string.IsNullOrEmpty(StoreWebAddress))
                {
                    await Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("StoreName_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }

    
        async void Back()
        {
            try
            {
                await App.Instance.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                return;
            }
        }
    }
}
