/*
 * Creates the login accounts and groups the application needs, and runs demo data generation
 * inside a database transaction. Security setup is idempotent: a user or group is created only
 * when its lookup fails. Demo users are added only when requested. Demo generation commits only
 * when the core step reports no error. Otherwise, including on an exception, it returns the
 * failure as the error message.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.ContentCentral.ConfigurationManager
{
   public partial class DbGenerator
   {
      private static void EnsureApplicationSecurityPrincipals(bool includeDemoUsers)
      {
         var defs = new List<Tuple<string, string, string, string>>()    // domain + username, firstname, lastname, password
         {
            Tuple.Create(userAdmin, "", "", "AdminPassword"),
         };
         if (includeDemoUsers)
         {
            defs.Add(Tuple.Create(userDemo, "Demo", userUser, userDemo));
            defs.Add(Tuple.Create(userUser, "Normal", userUser, "user"));
         }

         foreach (var def in defs)
         {
            var user = new User();
            // Looks up by username with no domain; when a user already exists, its fields are left
            // unchanged rather than updated.
            if (!user.LoadByOptionalDomainAndUsername(null, def.Item1))
            {
               user.AddNew();
               user.AllowChangePassword = true;
               user.AllowUpdateProfile = true;
               user.Disabled = false;
               user.FirstName = def.Item2;
               user.LastName = def.Item3;
               user.PassWordClearText = def.Item4;
               user.UserName = def.Item1;
               user.Save();
            }
         }

         Group group;

         group = new Group();
         if (!group.LoadCustom("Administrators"))
         {
            group.AddNew();
            group.Description = LocalizedResources.SR_DB_AdminGroupDesc;
            group.Name = "Administrators";
            group.Save();
         }

         group = new Group();
         if (!group.LoadCustom(groupUsers))
         {
            group.AddNew();
            group.Description = ResourceFiles.LocalizedResources.SR_DB_UsersGroupDesc;
            group.Name = groupUsers;
            group.Save();
         }

         // Membership is assigned after both creation passes, so the id lookups find the users and
         // groups that were ensured above.
         GroupMembership.AddUserToGroup(User.GetId(null, userAdmin).Value, Group.GetId("Administrators").Value);

         if (includeDemoUsers)
         {
            // The demo account joins Administrators, while the normal user joins only the users
            // group.
            GroupMembership.AddUserToGroup(User.GetId(null, userDemo).Value, Group.GetId("Administrators").Value);
            GroupMembership.AddUserToGroup(User.GetId(null, userUser).Value, Group.GetId(groupUsers).Value);
         }
      }      

      public void GenerateDemoData(string docsPath, out string errorMessage)
      {
         errorMessage = "";
         try
         {
            using (var scope = new DatabaseTransactionScope())
            {
               GenerateDemoDataCore(docsPath, out errorMessage);
               // Skipping Complete when the core step returns a message leaves the scope
               // uncommitted, discarding partial demo data; an exception likewise leaves it
               // uncompleted.
               if (string.IsNullOrEmpty(errorMessage))
               {
                  scope.Complete();
               }
            }
         }
         catch (Exception ex)
         {
            errorMessage = ex.Message;
         }
      }
   }
}
