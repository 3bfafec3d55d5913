using System;
using System.Text;

namespace Dravobex.NetExt.Diagnostics
{
	/// <summary>
	/// Static log that writes by appending; every failure is shown in a message box rather than
	/// thrown.
	/// </summary>
	public class AppLog
	{
		private AppLog() { }

		private static string logfile = "";

		///<summary>
		///Get/Set the log file name.
		///
		///By default, the .LogFile will be the same as the process executable name with
		///the extension changed to .LOG. For example, if the executable is c:\prog.exe
		///then the LogFile would be set to c:\prog.LOG
		///</summary>
		public static string LogFile
		{
			get
			{
				// The default path is worked out once and then kept.
				if (logfile.Length > 0) return AppLog.logfile;

				logfile = System.IO.Path.ChangeExtension(System.Windows.Forms.Application.ExecutablePath, ".log");
				return logfile;
			}
			set
			{
				string sPath = value;
				// Relative names are resolved against the startup folder, not the working
				// directory.
				if (!System.IO.Path.IsPathRooted(sPath))
					sPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, sPath);

				logfile = sPath;
			}
		}

		///<summary>
		///Write a log entry at the end of the log file
		///</summary>
		///<param name="s">String to write</param>
		///<param name="logFileSizeLimitKB">size limit for log in KB</param>
		public static void Write(string s, int logFileSizeLimitKB)
		{
			AppLog.Write(s, false, logFileSizeLimitKB);
		}
		///<summary>
		///Write a log entry at the end of the log file. Prepends the log entry with a timestamp.
		///<param name="s">String to write</param>
		///<param name="logFileSizeLimitKB">size limit for log in KB</param>
		///</summary>
		public static void WriteWithTimeStamp(string s, int logFileSizeLimitKB)
		{
			AppLog.Write(s, true, logFileSizeLimitKB);
		}


		///<summary>
		///Write a NewRow log entry at the end of the log file
		///</summary>
		///<param name="s">String to write</param>
		///<param name="logFileSizeLimitKB">size limit for log in KB</param>
		public static void WriteLine(string s, int logFileSizeLimitKB)
		{
			AppLog.Write(s + "\n", false, logFileSizeLimitKB);
		}
		///<summary>
		///Write a NewRow log entry at the end of the log file. Prepends the log entry with a timestamp.
		///<param name="s">String to write</param>
		///<param name="logFileSizeLimitKB">size limit for log in KB</param>
		///</summary>
		public static void WriteLineWithTimeStamp(string s, int logFileSizeLimitKB)
		{
			AppLog.Write(s + "\n", true, logFileSizeLimitKB);
		}

		/// <summary>
		/// Opens and closes the file on each call; the header line is written only while the file
		/// is empty.
		/// </summary>
		private static void Write(string s, bool timestamp, int logFileSizeLimitKB)
		{
			System.IO.StreamWriter sw = null;
			if (timestamp)
			{
				DateTime dt = DateTime.Now;
				string ts = dt.ToShortDateString() + " " + dt.ToLongTimeString();
				s = ts + " - " + s;
			}

			sw = null;
			try
			{
				using (sw = new System.IO.StreamWriter(AppLog.LogFile, true, System.Text.Encoding.Default))
				{
					//if the file is empty, add a first line
					if (sw.BaseStream.Length < 1)
					{
						if (System.Windows.Forms.Application.ProductName.Length > 0)
							sw.WriteLine(System.Windows.Forms.Application.ProductName + " Log File\n");
						else
						{
							string sExe = System.IO.Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
							sw.WriteLine(sExe + " Log File\n");
						}
					}

					// A limit of 0 or less means no limit. The check comes after the header, so a
					// full log drops whole entries instead of truncating them. Example: 10 KB
					// gives 10240 bytes.
					if (logFileSizeLimitKB > 0)
					{
						// The multiplication is done in int before widening, so a very large KB
						// value overflows.
						long limitInBytes = logFileSizeLimitKB * 1024; //1K=1024
						if (sw.BaseStream.Length >= limitInBytes)
						{
							//don't write it...the log is full
							return;
						}
					}

					//output the message(s)
					sw.Write(s);
				}
			}
			catch (Exception eWrite)
			{
				// Reading LogFile here still works, because the path is only a string built
				// without any file access.
				string s2 = "Problem writing to error log \"" + LogFile + "\"\n\n";
				s2 += eWrite.Message;
				if (eWrite.InnerException != null)
				{
					s2 += "\n\n" + eWrite.InnerException.Message;
				}
				System.Windows.Forms.MessageBox.Show(s2, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
		}
	}
}
