using System;
using System.Threading.Tasks;
using GarmeNo.Helpers;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Models.Inventories;
using GarmeNo.Servicies;

namespace GarmeNo.Services
{
    /// <summary>
    /// User and role lookups against the server.
    /// </summary>
    public class UserServices
    {
        public async Task<ListResponseModel<UserListDto>> GetAllUsers()
        {
            using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<UserListDto>>())
            {
                return await client.PostAsync("/api/services/app/user/GetAll", null, "");
            }
        }
        /// <summary>
        /// The role request argument is not sent; the body is always null.
        /// </summary>
        public async Task<ListResponseModel<RoleListDto>> GetRoles(RoleRequestModel roleRequest)
        {
            using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<RoleListDto>>())
            {
                return await client.PostAsync("/api/services/app/role/GetRoles", null, "");
            }
        }
        /// <summary>
        /// The email is encoded into the query string, as typed.
        /// </summary>
        public async Task<ResponseModel<UserListDto>> GetByEmail(string email)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<UserListDto>>())
            {
                return await client.PostAsync("/api/services/app/GetByEmail?Email=" + Uri.EscapeDataString(email), null, "");
            }
        }
        /// <summary>
        /// The name or email is encoded into the query string, so characters such as &amp; or +
        /// reach the server as typed.
        /// </summary>
        public async Task<ResponseModel<UserListDto>> GetUserByUserNameOrEmail(string userNameOrEmail)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<UserListDto>>())
            {
                return await client.PostAsync("/api/services/app/user/GetUserByUserNameOrEmail?name=" + Uri.EscapeDataString(userNameOrEmail), null, "");
            }
        }
    }
}
