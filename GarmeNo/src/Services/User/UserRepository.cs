/*
 * Brings users and roles from the server into the app. Each method first checks connectivity and
 * then calls UserServices. On success it saves to UserDatabaseServices and/or updates Settings
 * with the current user's id, profile picture id and granted permissions. Most failures show a
 * toast and end in null or false. The database service is created once in the constructor and kept
 * for the repository's lifetime. DownloadUsers finds the current user through
 * Settings.CurrentUserEmail, so that email must be set beforehand for Settings to be refreshed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Services.Subscription;

namespace GarmeNo.Services.User
{
    public class UserRepository
    {
        UserDatabaseServices database;
        UserServices service;

        public UserRepository()
        {
            service = new UserServices();
            database = new UserDatabaseServices();
        }
        public async Task<UserListDto> DownloadUserByUsernameOrEmailId(string emailId)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    var response = await service.GetUserByUserNameOrEmail(emailId);
                    if (response != null && response.success)
                    {
                        if (response.result != null)
                        {
                            // Settings are written only for a non-null result; ProfilePictureId is
                            // stored as its string form.
                            Settings.CurrentUserId = response.result.Id;
                            Settings.CurrentUserProfileId = response.result.ProfilePictureId.ToString();
                            // A missing or empty permission list leaves the previously stored
                            // permissions in place rather than clearing them.
                            if (response.result.GrantedPermissionNames != null && response.result.GrantedPermissionNames.Count() > 0)
                            {
                                Settings.GrantedPermissionNames = null;
                                Settings.GrantedPermissionNames = new ObservableCollection<string>(response.result.GrantedPermissionNames);
                            }
                            // If no permissions were ever stored, Settings gives an empty set here.
                            var isStocktake = Settings.GrantedPermissionNames.Contains("Pages.Tenant.Inventories.Stocktake");
                        }
                        // A successful reply with a null result returns null without any toast,
                        // the same value the failure paths give.
                        return response.result;
                    }
                    else if (response != null && response.error != null && response.error.message != null)
                    {
                        App.Instance.Hud.DisplayToast(response.error.message, Interfaces.HUDStatusType.Error);
                    }
                }
                catch (Exception ex)
                {
                    ex.Track();
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }
            // Also reached when the reply is null or unsuccessful with no error message, in which
            // case no toast is shown.
            return null;
        }
        public async Task<bool> DownloadUsers()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    var response = await service.GetAllUsers();
                    if (response != null && response.success)
                    {
                        bool saved = true;
                        // An empty item list skips the save and still returns true. A null items
                        // list throws here and lands in the catch, so the method returns false.
                        if (response.result != null && response.result.items.Count > 0)
                        {
                            saved = database.UpdateUsers(response.result.items);
                        }
                        if (response.result != null && response.result.items.Count > 0)
                        {
                            // Case-insensitive match on the stored login email; a user or setting
                            // with no email matches nothing.
                            var currentUser = response.result.items.FirstOrDefault(x => string.Equals(x.EmailAddress, Settings.CurrentUserEmail, StringComparison.OrdinalIgnoreCase));
                            // Settings are updated from the server list even when the local save
                            // above failed, so a false return does not mean Settings were left
                            // unchanged.
                            if (currentUser != null)
                            {
                                Settings.CurrentUserId = currentUser.Id;
                                // As in DownloadUserByUsernameOrEmailId, an empty permission list
                                // keeps the stored permissions.
                                if (currentUser.GrantedPermissionNames != null && currentUser.GrantedPermissionNames.Count() > 0)
                                {
                                    Settings.GrantedPermissionNames = new ObservableCollection<string>(currentUser.GrantedPermissionNames);
                                }
                            }
                        }
                        // True once the server reports success and the users, if any, were stored.
                        return saved;
                    }
                    else if (response != null && response.error != null && response.error.message != null)
                    {
                        App.Instance.Hud.DisplayToast(response.error.message, Interfaces.HUDStatusType.Error);
                    }
                    else
                        App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
                catch (Exception ex)
                {
                    ex.Track();
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }
            return false;
        }
        public async Task<bool> DownloadRoles()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    var response = await service.GetRoles(new RoleRequestModel());
                    if (response != null && response.success)
                    {
                        if (response.result != null && response.result.items.Count > 0)
                        {
                            // False when the local save fails.
                            return database.UpdateRoles(response.result.items);
                        }
                        // Success with no roles counts as done and returns true without touching
                        // the database.
                        return true;
                    }
                    else if (response != null && response.error != null && response.error.message != null)
                    {
                        App.Instance.Hud.DisplayToast(response.error.message, Interfaces.HUDStatusType.Error);
                    }
                }
                catch (Exception ex)
                {
                    ex.Track();
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }
            // Reached when offline, after a caught exception, or on a failed reply. Unlike
            // DownloadUsers, a failed reply without an error message shows no toast here.
            return false;
        }
    }
}
