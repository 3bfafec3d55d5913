using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Query builder for DocumentVersionFileCB rows. Its columns come from the base class; this
    /// class adds only the alias constructor and one report-type field name.
    /// </summary>
    [Serializable]
    public class DocumentVersionFileCBQuery : esDocumentVersionFileCBQuery
    {

        #region Value Constructors

        /// <summary>
        /// Creates a DocumentVersionFileCBQuery object.
        /// </summary>
        public DocumentVersionFileCBQuery()
        {
        }

        /// <summary>
        /// Creates a DocumentVersionFileCBQuery object configured to support aliasing.
        /// </summary>
        /// <param name="joinAlias">Unique alias used to disambiguate data source source objects.</param>
        public DocumentVersionFileCBQuery(string joinAlias)
        {
            es.JoinAlias = joinAlias;
        }

        #endregion

        #region ReportType Properties

        #region Field Name Constants

        /// <summary>
        /// Field name under which the report-type document name is read, kept as a constant so
        /// callers share one spelling.
        /// </summary>
        public static readonly string
            colReportType_DocumentName = "rptDocumentName";
        #endregion
        #endregion
    }
}
