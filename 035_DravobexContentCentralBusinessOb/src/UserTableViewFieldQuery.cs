/*
 * Typed query for UserTableViewField rows; LoadCustom uses the string constructor to give the
 * query the join alias [utvf].
 */
using System;
using System.Data.Common;
using System.Linq.Expressions;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class UserTableViewFieldQuery : esUserTableViewFieldQuery
    {
        public UserTableViewFieldQuery()
        {
        }

        public UserTableViewFieldQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
