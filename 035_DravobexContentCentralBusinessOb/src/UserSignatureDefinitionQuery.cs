/*
 * Typed query for UserSignatureDefinition rows; the string constructor sets a join alias so this
 * query can be told apart from others in a join.
 */
using System;
using System.Data.Common;
using System.Linq.Expressions;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class UserSignatureDefinitionQuery : esUserSignatureDefinitionQuery
    {
        public UserSignatureDefinitionQuery()
        {
        }

        public UserSignatureDefinitionQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
