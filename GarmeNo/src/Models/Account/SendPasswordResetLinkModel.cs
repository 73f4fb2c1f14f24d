/*
 * Pairs a tenancy name with an email address for one reset-link request.
 */
namespace GarmeNo.Models.Account
{
    public class SendPasswordResetLinkModel
    {
        public string TenancyName { get; set; }
        public string EmailAddress { get; set; }
    }
}
