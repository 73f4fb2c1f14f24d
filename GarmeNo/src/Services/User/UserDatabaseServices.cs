/*
 * Stores and reads users and roles in the local EF Core DatabaseContext, which each instance owns
 * until Dispose. Updates replace rows by id in two steps: matching rows are deleted and saved,
 * then the incoming objects are added and saved. The two saves are separate, so a failure in the
 * second leaves the deletions in place. Every method catches exceptions, tracks them, and returns
 * false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using GarmeNo.DataAccess;
using GarmeNo.Helpers;
using GarmeNo.Models;

namespace GarmeNo.Services.User
{
    public class UserDatabaseServices : IDisposable
    {
        private DatabaseContext dbContext;
        public UserDatabaseServices()
        {
            dbContext = new DatabaseContext();
        }
        public bool UpdateUsers(List<UserListDto> users)
        {
            try
            {
                // Only rows whose Id appears in the incoming list are replaced; all others stay.
                // For example, stored ids 1, 2, 3 with incoming 2, 4 delete 2, then add 2 and 4,
                // leaving 1, 2, 3, 4. Two incoming items with the same Id make the add fail after
                // the delete has already been saved.
                var existItems = dbContext.UserLists.Where(x => users.Select(s => s.Id).Contains(x.Id));
                if (existItems != null)
                {
                    dbContext.UserLists.RemoveRange(existItems);
                    dbContext.SaveChanges();
                }
                dbContext.UserLists.AddRange(users);
                dbContext.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return false;
        }
        public IEnumerable<UserListDto> GetUsers()
        {
            try
            {
                // The query runs only when the caller enumerates it. Errors at that point are not
                // caught here, and the context must still be undisposed.
                return dbContext.UserLists.AsEnumerable();
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return null;
        }
        public UserListDto GetUserById(int id)
        {
            try
            {
                // Find checks entities the context already tracks before querying the database; it
                // returns null when the id is absent.
                return dbContext.UserLists.Find(id);
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return null;
        }
        public bool UpdateUser(UserListDto user)
        {
            try
            {
                // Same replace-by-key pattern as UpdateUsers, for one user; committing the delete
                // first keeps the new object from clashing with the tracked old one.
                var existItem = dbContext.UserLists.Find(user.Id);
                if (existItem != null)
                {
                    dbContext.UserLists.Remove(existItem);
                    dbContext.SaveChanges();
                }
                dbContext.UserLists.Add(user);
                dbContext.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return false;
        }
        public UserListDto GetUserByEmailId(string emailAddress)
        {
            try
            {
                return dbContext.UserLists.FirstOrDefault(x => x.EmailAddress == emailAddress);
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return null;
        }
        public bool UpdateRoles(List<RoleListDto> roles)
        {
            try
            {
                // Same partial replace as UpdateUsers: roles missing from the incoming list are
                // kept.
                var existItems = dbContext.RoleLists.Where(x => roles.Select(s => s.Id).Contains(x.Id));
                if (existItems != null)
                {
                    dbContext.RoleLists.RemoveRange(existItems);
                    dbContext.SaveChanges();
                }
                dbContext.RoleLists.AddRange(roles);
                dbContext.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return false;
        }


        public void Dispose()
        {
            dbContext.Dispose();
        }
    }
}
