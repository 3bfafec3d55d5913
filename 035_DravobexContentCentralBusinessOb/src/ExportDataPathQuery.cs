using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Query builder for export path rows; its columns come from the base class.
    /// </summary>
    [Serializable]
    public class ExportDataPathQuery : esExportDataPathQuery
    {

        #region Value Constructors

        /// <summary>
        /// Creates a ExportDataPathQuery object.
        /// </summary>
        public ExportDataPathQuery()
        {
        }

        /// <summary>
        /// Creates a ExportDataPathQuery object configured to support aliasing.
        /// </summary>
        /// <param name="joinAlias">Unique alias used to disambiguate data source source objects.</param>
        public ExportDataPathQuery(string joinAlias)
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
