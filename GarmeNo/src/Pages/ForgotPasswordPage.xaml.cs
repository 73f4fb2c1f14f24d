/*
 * Builds the forgot-password page after loading its layout, then stores the given store name as
 * the view model's web address.
 */
namespace GarmeNo.Pages {
    
    
    public partial class ForgotPasswordPage : global::GarmeNo.Pages.ForgotPasswordPageXaml {
        
        public ForgotPasswordPage(string storeName)  {
            this.InitializeComponent();
            ViewModel.StoreWebAddress = storeName;
        }
    }
}
