using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class UserController
    {
        /// <summary>
        /// The document property system fields the React grids offer, in the order they are added
        /// to a queue grid that has no saved choice yet.
        /// </summary>
        private static readonly string[] ReactDocPropSystemFieldKeysInOrder = new[]
        {
            SystemField.TypeOfField.DateCreated,
            SystemField.TypeOfField.DateModified,
            SystemField.TypeOfField.LastModifiedByUser,
            SystemField.TypeOfField.VersionMajor,
            SystemField.TypeOfField.FileSize,
            SystemField.TypeOfField.PagesCaptured
        }.Select(field => GridColumn.ColumnKeySystemFieldPrefix + field).ToArray();

        private static readonly HashSet<string> ReactDocPropSystemFieldKeys =
            new HashSet<string>(ReactDocPropSystemFieldKeysInOrder, StringComparer.InvariantCultureIgnoreCase);

        private static readonly ReactGridConfigKeySet ReactGridConfigFieldKeys = new ReactGridConfigKeySet();

        /// <summary>
        /// The grid columns the React grid settings manage: grid and system columns, not document
        /// type fields and not the hidden fill column.
        /// </summary>
        private sealed class ReactGridConfigKeySet
        {
            public bool Contains(string key)
            {
                return !string.IsNullOrEmpty(key)
                    && !key.StartsWith(GridColumn.ColumnKeyDocTypeFieldPrefix, StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(key, GridColumn.ColumnKeyForHiddenColumn, StringComparison.InvariantCultureIgnoreCase);
            }
        }
    }
}
