/*
 * Typed query for UserSignatureDefinitionSignature rows; the string constructor stores a join
 * alias that names this query when it is joined with others.
 */
using System;
using System.Data.Common;
using System.Linq.Expressions;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class UserSignatureDefinitionSignatureQuery : esUserSignatureDefinitionSignatureQuery
    {
        public UserSignatureDefinitionSignatureQuery()
        {
        }

        public UserSignatureDefinitionSignatureQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
