/*
 * Typed EntitySpaces query over subscription accounts; the string constructor sets the alias this
 * query uses when joined into another query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class SubscriptionAccountQuery : esSubscriptionAccountQuery
    {
        #region Constructors
        public SubscriptionAccountQuery()
        {
        }

        public SubscriptionAccountQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
        #endregion
    }
}
