/*
 * Holds one tenant string, the only input a tenant check carries.
 */
namespace GarmeNo.Models.Account
{
    public class CheckTenantInputModel
    {
        public string Tenant { get; set; }
    }
}
