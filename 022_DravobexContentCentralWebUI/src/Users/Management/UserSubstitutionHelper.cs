/*
 * Provides the users who can be chosen as substitutes by loading every user and removing those
 * whose IDs are excluded. It also declares a serializable member record with two orderings, plus a
 * predicate that matches a member by ID.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    internal static class UserSubstitutionHelper
    {
        /// <summary>
        /// A null array returns every user; an ID with no matching user is skipped, and each match
        /// is detached from the returned collection.
        /// </summary>
        public static UserCollection GetSubstituteMembersAvailable(Guid[] userIdsToExclude)
        {
            UserCollection result = new UserCollection();
            result.LoadAll();

            if (userIdsToExclude != null)
            {
                foreach (Guid userIdToExclude in userIdsToExclude)
                {
                    User userToExclude = result.FirstOrDefault(x => x.Id.Value == userIdToExclude);
                    if (userToExclude != null)
                    {
                        result.DetachEntity(userToExclude);
                    }
                }
            }
            return result;
        }

        [Serializable]
        private class SubstituteMember : IComparable<SubstituteMember>
        {
            /// <summary>
            /// Defaults are empty rather than null; the constructor overwrites every one of them.
            /// </summary>
            private Guid _Id = Guid.Empty;
            private string _DomainUserName = "";
            private string _FirstName = "";
            private string _LastName = "";
            private string _Email = "";

            public SubstituteMember(Guid Id, string domainUserName, string firstName, string lastName, string email)
            {
                this.Id = Id;
                _DomainUserName = domainUserName;
                this.FirstName = firstName;
                this.LastName = lastName;
                this.Email = email;
            }

            public Guid Id { get { return _Id; } set { _Id = value; } }

            public string DomainUserName { get { return _DomainUserName; } set { _DomainUserName = value; } }

            public string FirstName { get { return _FirstName; } set { _FirstName = value; } }

            public string LastName { get { return _LastName; } set { _LastName = value; } }

            public string Email { get { return _Email; } set { _Email = value; } }

            // IComparable Interface
            public int CompareTo(SubstituteMember other)
            {
                // Orders by a key made of the name followed by its lowercase form, e.g. Bob gives
                // Bobbob; string.CompareTo compares these keys using the current culture.
                string arg1 = DomainUserName.ToString() + DomainUserName.ToLower();
                string arg2 = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
                return arg1.CompareTo(arg2);
            }
        }

        private class SubstituteMemberByDomainUserNameComparer : IComparer<SubstituteMember>
        {
            // IComparer Interface
            public int Compare(SubstituteMember x, SubstituteMember y)
            {
                // Orders by DomainUserName alone, with the same culture-sensitive string
                // comparison.
                return x.DomainUserName.CompareTo(y.DomainUserName);
            }
        }

        private static Predicate<SubstituteMember> FindByIdPredicate(Guid id)
        {
            // The returned delegate captures id, so each call yields a matcher for one user,
            // usable with List<T>.Find.
            return delegate (SubstituteMember member)
            {
                return member.Id == id;
            };
        }
    }
}
