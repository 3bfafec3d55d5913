using System;
using System.Web;
using System.Web.SessionState;
using System.Net.Sockets;
using System.Xml.XPath;
using System.IO.Compression;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Signature for the application's event-log writer; a message plus an event log entry type.
	/// </summary>
	public delegate void WriteEventLogEntryDelegate(string message, System.Diagnostics.EventLogEntryType eventType);
	
	/// <summary>
	/// TheSystem is used to store application-wide information.
	/// </summary>
	public class TheSystem
	{
		/// <summary>
		/// TheSystem constructor
		/// </summary>
		private TheSystem()
		{
		}
		
		#region Constants
		
		public class Constants
		{
			public const string DocumentType = "Document Type";
			
			/// <summary>
			/// Default number of items shown per page.
			/// </summary>
			public const int DefaultPageSize = 48;
		}
		
		#endregion
		
		#region AssemblyVersions
		
		/// <summary>
		/// Section counts for <see cref="GetVersion"/> that each program shows, e.g. in its title bar.
		/// </summary>
		public class AssemblyVersions
		{
			/// <summary>Major, minor and build, e.g. 2.5.9170.</summary>
			public const int CatalogManager = 3;
		}
		
		#endregion
		
		#region GetVersion
		
		#region Public
		
		///<summary>
		/// returns the CC version, truncated to the specified number of sections (between 1 and 4) 
		///</summary>
		///<param name="numberOfSections">a number 1, 2, 3, or 4</param>
		///<returns>the truncated cc version</returns> 
		public static string GetVersion(int numberOfSections)
		{
		    System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly();
		    var attrFileVersion = (System.Reflection.AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assy, typeof(System.Reflection.AssemblyFileVersionAttribute));
		    string sVerString = attrFileVersion == null ? null : attrFileVersion.Version;
		    
		    Version fileVer;
		    // TryParse also fails for null, so a missing AssemblyFileVersion attribute falls back
		    // to the assembly version.
		    if (!Version.TryParse(sVerString, out fileVer))
		    {
		        // On this fallback path, a section count above what the version defines, or below
		        // 1 and out of range, makes ToString throw.
		        return assy.GetName().Version.ToString(numberOfSections);
		    }

		    // Components that are not set are -1. For example, "2.5" has Build of -1, so
		    // maxSections is 2.
		    int maxSections = fileVer.Revision >= 0 ? 4 : fileVer.Build >= 0 ? 3 : fileVer.Minor >= 0 ? 2 : 1;
		    // Clamps the request into range, so GetVersion(0) returns one section and
		    // GetVersion(9) on 2.5.9170.5073 returns all four.
		    int numSections =   Math.Max(
		                            1, 
		                            Math.Min(
		                                    numberOfSections,
		                                    maxSections)
		                            );

            // the 'subset' versions of the build method are inclusive of earlier segments. eg: (2, 9170) is 2.5.9170.5073
            // all this condition does is return what we're actually looking for from that build method.
            return fileVer.ToString(numSections);
		}
		
		#endregion
		
		#endregion
		
		#region Common Application Data Folders
		
		///<summary>
		/// returns a path for the common application data directory with specialization for current 
		/// application version c:\ProgramData\[...]
		///</summary>
		///<returns>a specialized path</returns> 
		public static string CommonAppPath
		{
			get
			{
				//common directory for all users
                string commonDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				// Each segment is combined separately so Path.Combine inserts the separators
				// correctly.
				commonDir = Path.Combine(commonDir, "Dravobex");
				commonDir = Path.Combine(commonDir, "Content Central");


				//try to create the directory if it does not exist
				try
				{
					// Creation failures, such as denied access, are ignored, so callers always get
					// the path even when the folder does not exist.
					if (!System.IO.Directory.Exists(commonDir))
					{
						System.IO.Directory.CreateDirectory(commonDir);
					}
				}
				catch
				{
					//just swallow exceptions here
				}

				return commonDir;
			}
		}

		///<summary>
		/// returns the path to the logs folder for the common app data folder
		///</summary>
		///<returns>the full path to the logs folder</returns> 
		public static string LogsPath
		{
			get
			{
				// Going through CommonAppPath also tries to create the parent folder first.
				string logsDir = CommonAppPath;
				logsDir = Path.Combine(logsDir, "Logs");

				//try to create the directory if it does not exist
				try
				{
					if (!System.IO.Directory.Exists(logsDir))
					{
						System.IO.Directory.CreateDirectory(logsDir);
					}
				}
				catch
				{
					//just swallow exceptions here
				}

				return logsDir;
			}
		}

		///<summary>
		/// returns the path to the db connection settings file
		///</summary>
		///<returns>the path to the db connection settings file</returns> 
		public static string ConnectionInfoFilePath
		{
			get
			{
				// Only the path is built; this getter never checks that the file exists.
				string connInfoPath = CommonAppPath;

				connInfoPath = Path.Combine(connInfoPath, "ConnectionInfo.xml");

				return connInfoPath;
			}
		}

		///<summary>
		/// returns the path to the ocr license settings file
		///</summary>
		///<returns>the path to the ocr license settings file</returns> 
		public static string OcrLicenseFilePath
		{
			get
			{
				string ocrLicPath = CommonAppPath;

				ocrLicPath = Path.Combine(ocrLicPath, "OcrLicense.xml");

				return ocrLicPath;
			}
		}

		#endregion

		#region DB Connection

		///<summary>
		/// loads the db connection settings info and sets the running app up to use the db connection
		///</summary>
		public static void SetupSqlConnection()
		{
            // The lock and the null check make setup run once; later calls return without
            // re-reading the file.
            lock (_connectionSetupLock)
            {
                if (_connectionFileWatcher != null)
                {
                    return;
                }

                // Only ConnectionInfo.xml in the common folder is watched, so edits to other files
                // never trigger a reload.
                FileSystemWatcher watcher = new FileSystemWatcher(CommonAppPath, Path.GetFileName(ConnectionInfoFilePath));
                watcher.IncludeSubdirectories = false;
                watcher.NotifyFilter = NotifyFilters.CreationTime | NotifyFilters.LastWrite | NotifyFilters.FileName;
                // Changed, Created and Renamed all reload. Deleted is not handled, so removing the
                // file keeps the last connection.
                watcher.Changed += ReloadEntitySpacesConnection;
                watcher.Created += ReloadEntitySpacesConnection;
                watcher.Renamed += ReloadEntitySpacesConnection;
                // The watcher is stored before setup so a concurrent caller sees setup in
                // progress; it is cleared again if setup fails.
                _connectionFileWatcher = watcher;
                try
                {
                    // Events are enabled before the first read so an edit made during setup still
                    // triggers a reload.
                    watcher.EnableRaisingEvents = true;

                    SetupEntitySpacesConnection();
                }
                catch
                {
                    // Resetting the field lets a later call retry setup after a failure, and the
                    // exception still reaches the caller.
                    _connectionFileWatcher = null;
                    watcher.EnableRaisingEvents = false;
                    watcher.Dispose();

                    throw;
                }
            }
		}

        private static FileSystemWatcher _connectionFileWatcher = null;
        private static readonly object _connectionSetupLock = new object();

        /// <summary>
        /// called by the FileSystemWatcher event handler in order to reload entityspaces connection
        /// after the underlying connection setup file has been changed/removed/added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ReloadEntitySpacesConnection(object sender, FileSystemEventArgs e)
        {
            // Shares the setup lock so a reload never runs at the same time as the initial setup.
            // The watcher can raise several events for one save.
            lock (_connectionSetupLock)
            {
                try
                {
                    SetupEntitySpacesConnection();
                }
                catch
                {
                }
            }
        }

        private static void SetupEntitySpacesConnection()
        {
            ///// 1. Map from the SQLDB Connection Info XML to the EntitySpaces.Interfaces.esConnectionElement
            ///// 2. Add the CtnConnectionInfo to the EntitySpaces.Interfaces.esConnectionElement_Collection Collection
            ConnectionInfo ctnCxn = ConnectionInfo.ReadRuntimeSettings(ConnectionInfoFilePath);

            var entConElem = new EntitySpaces.Interfaces.esConnectionElement();

            entConElem.CommandTimeout = ctnCxn.EsCommandTimeout;
            // The connection string is taken from the file's login info; the true argument is
            // passed to GetUserLoginInfo as it stands.
            entConElem.ConnectionString = ctnCxn.GetUserLoginInfo(true).ConnectionString
                // SMO writes these two keywords as Microsoft.Data.SqlClient does; System.Data.SqlClient knows them unspaced.
                .Replace("Multiple Active Result Sets=", "MultipleActiveResultSets=").Replace("Trust Server Certificate=", "TrustServerCertificate=");
            entConElem.DatabaseVersion = ctnCxn.EsDatabaseVersion;
            // Suffixing the current connection count gives every reload a new, unique name. For
            // example, with two existing connections the name ends in "2". Old entries are never
            // removed, so the collection grows with each reload.
            entConElem.Name = ctnCxn.EsName + EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Connections.Count.ToString();
            entConElem.Provider = ctnCxn.EsProvider;
            entConElem.ProviderClass = ctnCxn.EsProviderClass;
            entConElem.ProviderMetadataKey = ctnCxn.EsProviderMetadataKey;
            EntitySpaces.Interfaces.esSqlAccessType sqlAcessType = EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL;

            try
            {
                // Parsing ignores case. An unknown or null value keeps DynamicSQL.
                sqlAcessType = (EntitySpaces.Interfaces.esSqlAccessType)Enum.Parse(typeof(EntitySpaces.Interfaces.esSqlAccessType), ctnCxn.EsSqlAccessType, true);
            }
            catch
            {
            }
            entConElem.SqlAccessType = sqlAcessType;

            EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Connections.Add(entConElem);
            // Switching Default to the newly added element is what makes a reload take effect.
            EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Default = entConElem.Name;
        }

		#endregion

		public static WriteEventLogEntryDelegate WriteEventLogEntryHandler;

		///<summary>
		/// The copyright with the text "© 2006-[current year] Dravobex, Inc."
		///</summary>
		public static string CopyrightText
		{
			get
			{
				// The current year is read on every call, so the range extends automatically.
				return String.Format("Copyright © 2006-{0} Dravobex, Inc.", DateTime.Now.Year);
			}
		}

		///<summary>
		/// The copyright with the html escape sequence for the copyright symbol for use in html "&copy; 2006-[current year] Dravobex, Inc."
		///</summary>
        public static string CopyrightHtml
        {
            get
            {
                return String.Format("&copy; 2006-{0} Dravobex, Inc.", DateTime.Now.Year);
            }
        }
	}
}
