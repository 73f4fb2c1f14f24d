/*
 * Holds three sign-in fields: tenancy name, username or email, and password.
 */
namespace GarmeNo.Models.Account
{
    public class LoginModel
    {
        public string TenancyName { get; set; }
        public string UsernameOrEmailAddress { get; set; }
        public string Password { get; set; }
    }
}
