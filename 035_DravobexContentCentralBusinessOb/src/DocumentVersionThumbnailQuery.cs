using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Query builder for thumbnail rows; its columns come from the base class.
    /// </summary>
    [Serializable]
    public class DocumentVersionThumbnailQuery : esDocumentVersionThumbnailQuery
    {

        #region Value Constructors

        /// <summary>
        /// Creates a DocumentVersionThumbnailQuery object.
        /// </summary>
        public DocumentVersionThumbnailQuery()
        {
        }

        /// <summary>
        /// Creates a DocumentVersionThumbnailQuery object configured to support aliasing.
        /// </summary>
        /// <param name="joinAlias">Unique alias used to disambiguate data source source objects.</param>
        public DocumentVersionThumbnailQuery(string joinAlias)
        {
            // The alias lets the same table appear more than once in a joined query without name
            // clashes.
            es.JoinAlias = joinAlias;
        }

        #endregion

        #region ReportType Properties

 
        #endregion
    }
}
