/*
 * Abstract dynamic query over UIThemev7. Each property returns a new esQueryItem for one column,
 * with the column name and system type from UIThemev7Metadata. esUIThemev7 uses Id to build its
 * key condition.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    using System;
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esUIThemev7Query : esDynamicQuery {
        /// <summary>
        /// Gives the framework the shared metadata instance.
        /// </summary>
        override protected IMetadata Meta {
            get {
                return UIThemev7Metadata.Meta();
            }
        }

        #region Query Logic
        public esQueryItem Id {
            get {
                return new esQueryItem(this, UIThemev7Metadata.ColumnNames.Id, esSystemType.Guid);
            }
        }

        public esQueryItem Name {
            get {
                return new esQueryItem(this, UIThemev7Metadata.ColumnNames.Name, esSystemType.String);
            }
        }

        public esQueryItem Xml {
            get {
                return new esQueryItem(this, UIThemev7Metadata.ColumnNames.Xml, esSystemType.String);
            }
        }
        #endregion
    }
}
