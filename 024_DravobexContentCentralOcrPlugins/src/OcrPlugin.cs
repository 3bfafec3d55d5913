/*
 * Loads OCR engine implementations from the DLLs in this assembly's folder and routes OCR and PDF
 * calls to a selected one. The constructor runs discovery, which fills the plugin list and the
 * name array and makes the first plugin found the current one. SetPlugin can then switch to
 * another by name. Each forwarding method checks for a current plugin before delegating to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.OcrPlugins
{
	public class OcrPlugin
	{
		private IOcrPluginInterface CurrentPlugin;
		private List<IOcrPluginInterface> Plugins = new List<IOcrPluginInterface>();
		private string[] plugNames;

		public class AbortAfterMaxAttemptsException : Exception
		{
			public AbortAfterMaxAttemptsException()
			{
			}

			public AbortAfterMaxAttemptsException(string message) : base(message)
			{
			}

			public AbortAfterMaxAttemptsException(string message, Exception inner) : base(message, inner)
			{
			}
		}

		#region public properties
		public string[] PlugNames
		{ get { return plugNames; } }
		/// <summary>
		/// Asks the current plugin for its name on every read rather than caching it.
		/// </summary>
		public string CurrentPluginName
		{ get { return CurrentPlugin.OcrName(); } }
		#endregion public properties

		#region public methods
		public OcrPlugin()
		{
			FindPlugins();
		}
		/// <summary>
		/// Compares names with case-sensitive string Equals and takes the first match in load
		/// order, so of two plugins reporting the same name the earlier one wins; an unknown or
		/// null name throws and leaves the current plugin unchanged.
		/// </summary>
		public void SetPlugin(string name)
		{
			foreach (var entry in Plugins)
			{
				if (entry.OcrName().Equals(name))
				{
					CurrentPlugin = entry;
					return;
				}
			}
			throw new FileNotFoundException("OCR Plugin DLL for " + name + " was not found");
		}

		public void PerformZonalOcr(string singlePageImagePath, List<OcrZone> zones, string ocrXml)
		{
			if (CurrentPlugin == null)
				throw new FileNotFoundException("No OCR Plugin DLLs found");

			CurrentPlugin.PerformZonalOcr(singlePageImagePath, zones, ocrXml);
		}

		public XElement PerformPageOcr(Stream bitonalImageStream, Stream originalImageStream, bool zonalOcrRequired)
		{
			if (CurrentPlugin == null)
				throw new FileNotFoundException("No OCR Plugin DLLs found");

			return CurrentPlugin.PerformPageOcr(bitonalImageStream, originalImageStream, zonalOcrRequired);
		}

		public void BuildPdf(CaptureJobSinglePageImageItemCollection pages, string workingFolder, string outputFilePath, bool generatePDFA)
		{
			if (CurrentPlugin == null)
				throw new FileNotFoundException("No OCR Plugin DLLs found");

			CurrentPlugin.BuildPdf(pages, workingFolder, outputFilePath, generatePDFA);
		}

		public XElement GetEmptyOcrData()
		{
			if (CurrentPlugin == null)
				throw new FileNotFoundException("No OCR Plugin DLLs found");

			return CurrentPlugin.GetEmptyOcrData();
		}
		#endregion public methods

		#region private methods
		/// <summary>
		/// Resets all state, then tries every .dll in the folder; any exception while loading or
		/// instantiating from a file is swallowed, which skips the rest of that file.
		/// </summary>
		private void FindPlugins()
		{
			var availablePlugIns = new List<string>();
			Plugins = new List<IOcrPluginInterface>();
			CurrentPlugin = null;
			// CodeBase is a file URI; its LocalPath is the local path of the DLL.
			DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath));
			FileInfo[] Files = d.GetFiles("*.dll");

			foreach (FileInfo file in Files)
			{
				try
				{
					// Turns separators into backslashes so the prefix checks below match whatever
					// separator the platform uses.
					string fullName = file.FullName.Replace(Path.DirectorySeparatorChar, '\\');
					// These checks run on the whole path, so a folder name containing one of these
					// prefixes also matches.
					if (fullName.Contains(@"\Azure") || fullName.Contains(@"\EntitySpaces") || fullName.Contains(@"\GdPicture") || fullName.Contains(@"\Infragistics") || fullName.Contains(@"\Intuit") || fullName.Contains(@"\IronOcr") || fullName.Contains(@"\Microsoft") || fullName.Contains(@"\Newtonsoft") || fullName.Contains(@"\Sage") || fullName.Contains(@"\SixLabors"))
						continue;

					var dll = Assembly.LoadFile(file.FullName);
					foreach (Type type in dll.GetTypes())
					{
						// Finds the interface by its simple name only; if it is a different type,
						// the cast below throws and the catch skips the file.
						if (type.GetInterface("IOcrPluginInterface") != null)
						{
							// The matching type needs a public parameterless constructor, or this
							// throws and the file is skipped.
							IOcrPluginInterface instance = (IOcrPluginInterface)Activator.CreateInstance(type);
							Plugins.Add(instance);
							availablePlugIns.Add(instance.OcrName());
							if (CurrentPlugin == null)
								CurrentPlugin = instance;
						}
					}
				}
				catch (Exception)
				{
					// not a plugin
				}
			}
			// Finding no plugins makes the constructor throw, so any constructed OcrPlugin has a
			// current plugin and a non-empty name list.
			if (availablePlugIns.Count == 0)
				throw new FileNotFoundException("No OCR Plugin DLLs found");
			plugNames = availablePlugIns.ToArray();
		} 
		#endregion private methods
	}
}
