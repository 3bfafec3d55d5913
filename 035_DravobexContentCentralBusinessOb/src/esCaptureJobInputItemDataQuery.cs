/*
===============================================================================
This is a strongly-typed Query class for CaptureJobInputItemData.
===============================================================================
*/
using System;
using DbEntity = EntitySpaces.Core.esDataProvider;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Abstract query over the CaptureJobInputItemData table. Each column is exposed as an
    /// esQueryItem, which lets callers build conditions such as query.CaptureJobInputItemId == id.
    /// The query is tied to the table's shared metadata.
    /// </summary>
    [Serializable]
    abstract public class esCaptureJobInputItemDataQuery : esDynamicQuery
    {

        public esQueryItem CaptureJobInputItemId
        {
            // A new esQueryItem is created on each access, bound to this query and to the column's
            // name and type.
            get { return new esQueryItem(this, CaptureJobInputItemDataMetadata.ColumnNames.CaptureJobInputItemId, esSystemType.Guid); }
        }

        public esQueryItem ItemData
        {
            get { return new esQueryItem(this, CaptureJobInputItemDataMetadata.ColumnNames.ItemData, esSystemType.ByteArray); }
        }

        #region IMetadata Members

        override protected IMetadata Meta
        {
            // Calling Meta() runs the metadata class's one-time static setup if it has not run
            // yet.
            get { return CaptureJobInputItemDataMetadata.Meta(); }
        }

        #endregion
    }
}
