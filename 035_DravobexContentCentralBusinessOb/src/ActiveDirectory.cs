/*
 * Reads user accounts of a configured directory domain into User objects. Both methods first load
 * the ActiveDirectoryDomain record by its primary key: GetUser then binds one entry by its GUID,
 * while GetUsers searches under the domain's root entry for person/user objects, optionally
 * narrowed to one escaped account name and sorted by it. Each entry is mapped the same way:
 * disabled comes from isaccountlocked or the useraccountcontrol disable bit, plus mail, given
 * name, surname and account name. Errors are swallowed, so GetUser returns null and GetUsers
 * returns an empty list.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.Linq;
    using System.Web;
    /// <summary>
    /// Active Directory helper functions
    /// </summary>
    public class ActiveDirectory
    {
        /// <summary>
        /// Returns null when loading the domain, binding the entry or reading any property throws;
        /// an attribute the entry lacks leaves the matching User field at its default.
        /// </summary>
        public static User GetUser(Guid activeDirectoryDomainId, Guid activeDirectoryUserGuid)
        {
            try
            {
                User dto = new User();

                ActiveDirectoryDomain domain = new ActiveDirectoryDomain();

                domain.LoadByPrimaryKey(activeDirectoryDomainId);

                using (DirectoryEntry entry = domain.GetGuidBoundEntry(true, activeDirectoryUserGuid))
                {
                    bool disabled = false;

                    // isaccountlocked is read through InvokeGet rather than the property cache;
                    // the flags check below is OR-ed in, so either source alone marks the user
                    // disabled.
                    if (entry.Properties.Contains("isaccountlocked"))
                    {
                        disabled = (bool)entry.InvokeGet("isaccountlocked");
                    }

                    // Example: useraccountcontrol 514 (0x202) & 0x2 gives 2, so the user is
                    // disabled; 512 (0x200) & 0x2 gives 0, so the lock result stands.
                    if (entry.Properties.Contains("useraccountcontrol"))
                    {
                        // useraccountcontrol 0x2 (= ADS_UF_ACCOUNTDISABLE Bitmap)
                        disabled |= ((int)entry.Properties["useraccountcontrol"][0] & 0x0002) == 0x0002;
                    }

                    // This is the object GUID, the same kind of value GetUser binds by, so a
                    // listed user can be fetched again with it.
                    dto.ActiveDirectoryId = entry.Guid;

                    dto.Disabled = disabled;

                    if (entry.Properties.Contains("mail"))
                    {
                        // Only the first value is kept, and "as string" yields null if that value
                        // is not a string.
                        dto.Email = entry.Properties["mail"][0] as string;
                    }

                    if (entry.Properties.Contains("givenname"))
                    {
                        dto.FirstName = entry.Properties["givenname"][0] as string;
                    }

                    if (entry.Properties.Contains("sn"))
                    {
                        dto.LastName = entry.Properties["sn"][0] as string;
                    }

                    if (entry.Properties.Contains("samaccountname"))
                    {
                        dto.UserName = entry.Properties["samaccountname"][0] as string;
                    }
                }

                return dto;
            }
            catch
            {
                // ignore errors, just return null
            }

            return null;
        }

        private const int ADS_UF_ACCOUNTDISABLE = 0x0002;

        /// <summary>
        /// Escapes backslash, parentheses and NUL for use inside an LDAP search filter.
        /// </summary>
        internal static string EscapeUserSearchFilter(string value)
        {
            // Null becomes an empty string; an empty string is returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value ?? string.Empty;
            }

            // Each escaped character grows by two, so the extra capacity covers a few escapes.
            // Example: "a(b" becomes "a\28b".
            var sb = new System.Text.StringBuilder(value.Length + 8);
            foreach (var ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        sb.Append(@"\5c");
                        break;
                    case '(':
                        sb.Append(@"\28");
                        break;
                    case ')':
                        sb.Append(@"\29");
                        break;
                    case '\0':
                        sb.Append(@"\00");
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets all the users
        /// </summary>
        /// <param name="activeDirectoryDomainId"></param>
        /// <param name="filter">optional, results are filtered by userName</param>
        /// <param name="maxItems">max number of items to return (0 for all)</param>
        /// <returns></returns>
        public static List<User> GetUsers(Guid activeDirectoryDomainId, string filter, int maxItems)
        {
            try
            {
                List<User> results = new List<User>();

                ActiveDirectoryDomain domain = new ActiveDirectoryDomain();

                domain.LoadByPrimaryKey(activeDirectoryDomainId);

                using (DirectoryEntry root = domain.GetRootEntry(true))
                {
                    string[] attributesToLoad = new string[]
                        {
                            "samaccountname",
                            "givenname",
                            "sn",
                            "mail",
                            "useraccountcontrol"
                        };

                    // The AND clause is left open so the optional account-name clause can go
                    // inside it. With filter "abc":
                    // "(&(objectCategory=person)(objectClass=user)(samaccountname=abc))"; without
                    // it the name clause is absent.
                    string queryFilter = "(&(objectCategory=person)(objectClass=user)";

                    if (!string.IsNullOrEmpty(filter))
                    {
                        queryFilter += "(samaccountname=" + EscapeUserSearchFilter(filter) + ")";
                    }

                    queryFilter += ")";

                    using (DirectorySearcher searcher = new DirectorySearcher(root, queryFilter, attributesToLoad))
                    {
                        // maxItems 0 means all results: a page size of 1000 makes the search page
                        // through results past the server's per-query limit. Otherwise paging is
                        // off and SizeLimit caps the count; a negative maxItems makes the
                        // SizeLimit setter throw, which ends in an empty list.
                        if (maxItems == 0)
                        {
                            searcher.PageSize = 1000;

                            searcher.SizeLimit = 0;
                        }
                        else
                        {
                            searcher.PageSize = 0;

                            searcher.SizeLimit = maxItems;
                        }

                        // The server sorts by account name, ascending, before results come back.
                        searcher.Sort = new SortOption("samaccountname", System.DirectoryServices.SortDirection.Ascending);

                        using (SearchResultCollection items = searcher.FindAll())
                        {
                            foreach (SearchResult item in items)
                            {
                                // Each result is bound as a full DirectoryEntry so the mapping
                                // matches GetUser's; it is disposed once mapped.
                                using (DirectoryEntry entry = item.GetDirectoryEntry())
                                {
                                    User dto = new User();

                                    // The User is added before its fields are set; if a later read
                                    // throws, the catch discards this list and an empty one is
                                    // returned.
                                    results.Add(dto);

                                    bool disabled = false;

                                    if (entry.Properties.Contains("isaccountlocked"))
                                    {
                                        disabled = (bool)entry.InvokeGet("isaccountlocked");
                                    }

                                    if (entry.Properties.Contains("useraccountcontrol"))
                                    {
                                        // useraccountcontrol 0x2 (= ADS_UF_ACCOUNTDISABLE Bitmap)
                                        disabled |= ((int)entry.Properties["useraccountcontrol"][0] & 0x0002) == 0x0002;
                                    }

                                    dto.ActiveDirectoryId = entry.Guid;

                                    dto.Disabled = disabled;

                                    if (entry.Properties.Contains("mail"))
                                    {
                                        dto.Email = entry.Properties["mail"][0] as string;
                                    }

                                    if (entry.Properties.Contains("givenname"))
                                    {
                                        dto.FirstName = entry.Properties["givenname"][0] as string;
                                    }

                                    if (entry.Properties.Contains("sn"))
                                    {
                                        dto.LastName = entry.Properties["sn"][0] as string;
                                    }

                                    if (entry.Properties.Contains("samaccountname"))
                                    {
                                        dto.UserName = entry.Properties["samaccountname"][0] as string;
                                    }
                                }
                            }
                        }
                    }
                }

                return results;
            }
            catch
            {
                // ignore errors, just return empty
            }

            // Reached only after an exception.
            return new List<User>();
        }
    }
}
