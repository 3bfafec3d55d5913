/*
 * Typed EntitySpaces query over UI theme rows; the string constructor gives it an alias for use
 * inside joins.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class UIThemev7Query : esUIThemev7Query
    {
        #region Constructors
        public UIThemev7Query()
        {
        }

        public UIThemev7Query(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
        #endregion
    }
}
