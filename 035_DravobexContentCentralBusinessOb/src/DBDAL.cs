/*
 * Static helpers that run SQL through SQLHelper against a caller-supplied connection string. They
 * read the schema version, create and configure a database, run embedded table scripts and load
 * scripts from manifest resources. ReadDBSchemaVersion hands its raw result to
 * ReadCanonicalSchemaVersion, which enforces the result's shape. CreateDB runs three statements in
 * order: create the database, apply settings, then align the compatibility level.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Web;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable()]
	public static class DBDAL
	{
		#region Static Constructor
		static DBDAL()
		{

		}
		#endregion

		public static int ReadDBSchemaVersion(string ConnectionString)
		{
			// Returns the Version of row ID 1 only when the table has exactly one row; a table
			// with two rows yields no rows, which the reader below rejects.
			string SQL = string.Format("SELECT [{0}] FROM [dbo].[{1}] WHERE [ID] = 1 AND (SELECT COUNT_BIG(*) FROM [dbo].[{1}]) = 1",
				"Version", "admLOAValidation");
			DataSet dsResult = SQLHelper.ExecuteDataSet(ConnectionString, SQL);

			return ReadCanonicalSchemaVersion(dsResult);
		}

		internal static int ReadCanonicalSchemaVersion(DataSet dataSet)
		{
			// Rejects a null data set, anything but exactly one table with one row, a missing or
			// NULL Version column, and a value whose runtime type is not int; a bigint column, for
			// instance, arrives as long and is rejected.
			if (dataSet == null || dataSet.Tables.Count != 1 || dataSet.Tables[0].Rows.Count != 1
				|| !dataSet.Tables[0].Columns.Contains("Version") || dataSet.Tables[0].Rows[0].IsNull("Version")
				|| dataSet.Tables[0].Rows[0]["Version"].GetType() != typeof(int)) {
				throw new ApplicationException(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_DBDAL_ReadDBSchemaVersion_MissingSchemaVersion);
			}
			return (int)dataSet.Tables[0].Rows[0]["Version"];
		}

		public static void CreateDB(string ConnectionString, string DBName)
		{
			// Doubling ']' keeps the name inside bracket quoting: a name of a]b becomes [a]]b].
			string quotedDatabaseName = DBName.Replace("]", "]]");
			string SQL = "CREATE DATABASE [" + quotedDatabaseName + "]";
			SQLHelper.ExecuteNonQuery(ConnectionString, SQL);

			SQL = string.Format("ALTER DATABASE [{0}] "
				+ "SET "
				+ "AUTO_CLOSE OFF, "
				+ "AUTO_CREATE_STATISTICS ON, "
				+ "AUTO_SHRINK ON, "
				+ "AUTO_UPDATE_STATISTICS ON, "
				+ "AUTO_UPDATE_STATISTICS_ASYNC ON, "
				+ "RECOVERY SIMPLE, "
				+ "TORN_PAGE_DETECTION ON", quotedDatabaseName);
			SQLHelper.ExecuteNonQuery(ConnectionString, SQL);
			// Passes the unquoted name because the called method does its own escaping.
			ConfigureNewDatabaseCompatibility(ConnectionString, DBName);
		}

		public static void ConfigureNewDatabaseCompatibility(string connectionString, string databaseName)
		{
            string quotedDatabaseName = databaseName.Replace("]", "]]");
            // The name is escaped for brackets and then has single quotes doubled, because it is
            // embedded in an N'...' literal run as dynamic SQL. PARSENAME part 4 takes the major
            // number from ProductVersion, and the level is that major times ten, so 15.x gives
            // 150. Unlisted majors give NULL and skip the ALTER, as do engine editions outside 2,
            // 3 and 4.
            string CreatedDatabaseCompatibilityAlignmentSql =
                "\n" +
                "DECLARE @major int = CONVERT(int, PARSENAME(CONVERT(varchar(128), SERVERPROPERTY('ProductVersion')), 4));\n" +
                "DECLARE @level int = CASE @major\n" +
                "    WHEN 11 THEN 110 WHEN 12 THEN 120 WHEN 13 THEN 130\n" +
                "    WHEN 14 THEN 140 WHEN 15 THEN 150 WHEN 16 THEN 160 WHEN 17 THEN 170 END;\n" +
                "IF CONVERT(int, SERVERPROPERTY('EngineEdition')) IN (2, 3, 4) AND @level IS NOT NULL\n" +
                "BEGIN\n" +
                "    DECLARE @sql nvarchar(max) = N'ALTER DATABASE [" + quotedDatabaseName.Replace("'", "''") +
                    "] SET COMPATIBILITY_LEVEL = ' + CONVERT(nvarchar(3), @level);\n" +
                "    EXEC sys.sp_executesql @sql;\n" +
                "END;";
            SQLHelper.ExecuteNonQuery(connectionString, CreatedDatabaseCompatibilityAlignmentSql);
		}

		public static void CreateTables(string ConnectionString)
		{
			string SQL = Dravobex.ContentCentral.BusinessObjects.Properties.Resources.CreateTables;
			SQLHelper.ExecuteBatch(ConnectionString, SQL);
		}

		public static DataSet ReadUserTableDataSet(string ConnectionString)
		{
			string SQL = Dravobex.ContentCentral.BusinessObjects.Properties.Resources.GetUserTables;
			return SQLHelper.ExecuteDataSet(ConnectionString, SQL);
		}

		/// <summary>
		/// Builds the resource name from a fixed namespace prefix and returns an empty string when
		/// no resource matches, rather than throwing.
		/// </summary>
		public static string GetSQLScript(string scriptName)
		{
			string sScript = "";
			string sResourceName = "Dravobex.ContentCentral.BusinessObjects.SQLScripts." + scriptName;

			Stream scriptStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(sResourceName);
			if (scriptStream != null)
			{
				// Disposing the reader also closes the underlying resource stream.
				using (StreamReader OSR = new StreamReader(scriptStream))
				{
					sScript = OSR.ReadToEnd();
				}
			}
			return sScript;
		}
	}
}
