/*
 * Keeps settings as XML text in XmlKeyedSection rows. Each SystemFolders property returns its
 * stored folder path. When that path is empty, the property builds a default under
 * TheSystem.CommonAppPath, saves it through a separate SystemFolders instance and caches it.
 * WorkQueueSettings loads the work-queue section by its key, creating and saving a default row if
 * the row is missing, then reads each setting from a child element of the root. SaveSettings
 * writes all four settings back as a new XML document under the same key. ReadHideFromSystem can
 * also read that one flag through a read-only load with a timeout, without keeping an entity.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Newtonsoft.Json;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class XmlKeyedSection : esXmlKeyedSection
	{
		public partial class SystemFolders
		{
			public string DeletedContent
			{
				get
				{
					// A zero-length value means unset. The default, for example a CommonAppPath of
					// X giving X\System\DeletedContent, is saved through a separate instance and
					// then cached here, so later reads on this instance skip the save. The other
					// folder properties follow the same pattern.
					if (this.deletedContent.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, @"System\DeletedContent");
						sysFolders.DeletedContent = path;
						sysFolders.SaveSettings();
						this.deletedContent = path;

					}
					return this.deletedContent;
				}
				set { this.deletedContent = value; }
			}

			public string Indexes
			{
				get
				{
					if (this.indexes.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, @"System\Indexes");
						sysFolders.Indexes = path;
						sysFolders.SaveSettings();
						this.indexes = path;
					}
					return this.indexes;
				}
				set { this.indexes = value; }
			}

			public string Incoming
			{
				get
				{
					if (this.incoming.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						// Here the key constant itself serves as the relative folder name, so the
						// subfolder is named after the XML key; Documents, Reports, Thumbnails,
						// CaptureFormTemplates, WorkflowExport and DocumentSecondary do the same.
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyIncoming);
						sysFolders.Incoming = path;
						sysFolders.SaveSettings();
						this.incoming = path;
					}
					return this.incoming;
				}
				set { this.incoming = value; }
			}

			public string Documents
			{
				get
				{
					if (this.documents.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyDocuments);
						sysFolders.Documents = path;
						sysFolders.SaveSettings();
						this.documents = path;
					}
					return this.documents;
				}
				set { this.documents = value; }
			}

			public string Reports
			{
				get
				{
					if (this.reports.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyReports);
						sysFolders.Reports = path;
						sysFolders.SaveSettings();
						this.reports = path;
					}
					return this.reports;
				}
				set { this.reports = value; }
			}

			public string Thumbnails
			{
				get
				{
					if (this.thumbnails.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyThumbnails);
						sysFolders.Thumbnails = path;
						sysFolders.SaveSettings();
						this.thumbnails = path;
					}
					return this.thumbnails;
				}
				set { this.thumbnails = value; }
			}

			public string CaptureFormTemplates
			{
				get
				{
					if (this.captureFormTemplates.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyCaptureFormTemplates);
						sysFolders.CaptureFormTemplates = path;
						sysFolders.SaveSettings();
						this.captureFormTemplates = path;
					}
					return this.captureFormTemplates;
				}
				set { this.captureFormTemplates = value; }
			}

			public string WorkflowExport
			{
				get
				{
					if (this.workflowExport.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyWorkflowExport);
						sysFolders.WorkflowExport = path;
						sysFolders.SaveSettings();
						this.workflowExport = path;
					}
					return this.workflowExport;
				}
				set { this.workflowExport = value; }
			}

			public string DocumentSecondary
			{
				get
				{
					if (this.documentSecondary.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, XmlKeyedSection.SystemFolders.sXmlKeyDocumentSecondary);
						sysFolders.DocumentSecondary = path;
						sysFolders.SaveSettings();
						this.documentSecondary = path;
					}
					return this.documentSecondary;
				}
				set { this.documentSecondary = value; }
			}

			public string ContentViewerCache
			{
				get
				{
					if (this.contentViewerCache.Length < 1)
					{
						SystemFolders sysFolders = new SystemFolders();
						// Uses the literal System\ViewerCache rather than a key constant.
						string path = System.IO.Path.Combine(TheSystem.CommonAppPath, @"System\ViewerCache");
						sysFolders.ContentViewerCache = path;
						sysFolders.SaveSettings();
						this.contentViewerCache = path;
					}
					return this.contentViewerCache;
				}
				set { this.contentViewerCache = value; }
			}
		}

		[Serializable]
		public class WorkQueueSettings
		{
			const string sXmlKeyHideFromSystem = "HideFromSystem";
			const string sXmlKeyLimitExpiration = "LimitExpiration";
			const string sXmlKeyMaxExpirationInterval = "MaxExpirationInterval";
			const string sXmlKeyMaxExpirationMultiplier = "MaxExpirationMultiplier";

			XmlKeyedSection xks;

			bool hideFromSystem;
			bool limitExpiration;

			public WorkQueueSettings()
			{
				this.xks = new XmlKeyedSection();
				this.Init();
			}
			void Init()
			{
				this.xks = new XmlKeyedSection();
				// If the row is missing, AddNew and SaveSettings store the current field values
				// (false, false, 1, Day), so the LoadXml below parses that freshly written XML.
				if (!this.xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionWorkQueueSettings))
				{
					this.xks.AddNew();
					this.SaveSettings();
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(this.xks.XmlKeyValuePairs);
				// HideFromSystem is required: if its element is missing, the indexer returns null
				// and the read throws. The three settings below are optional and keep their field
				// defaults when absent.
				this.HideFromSystem = ReadHideFromSystem(doc);

				var node = doc.DocumentElement[sXmlKeyLimitExpiration];
				if (node != null)
				{
					// bool.Parse accepts "True" or "False" in any case, which matches what GetXml
					// writes; a non-numeric multiplier below makes int.Parse throw
					// FormatException.
					this.LimitExpiration = bool.Parse(doc.DocumentElement[sXmlKeyLimitExpiration].InnerText);
				}

				node = doc.DocumentElement[sXmlKeyMaxExpirationMultiplier];
				if (node != null)
				{
					this.MaxExpirationMultiplier = int.Parse(doc.DocumentElement[sXmlKeyMaxExpirationMultiplier].InnerText);
				}

				node = doc.DocumentElement[sXmlKeyMaxExpirationInterval];
				if (node != null)
				{
					try
					{
						// An interval name that is not a member of the enum falls back to Day
						// instead of failing the load.
						this.MaxExpirationInterval = (WorkQueueIntervalType)Enum.Parse(typeof(WorkQueueIntervalType), node.InnerText);
					}
					catch
					{ 
						this.MaxExpirationInterval = WorkQueueIntervalType.Day;
					}
				}

			}

			public static bool ReadHideFromSystem(int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
			{
				// A null result gives false, which matches the flag's default.
				string xml = XmlKeyedSection.LoadXmlReadOnly(XmlKeyedSection.sXmlSectionWorkQueueSettings, timeoutSeconds, cancellationToken);
				if (xml == null)
				{
					return false;
				}
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				return ReadHideFromSystem(doc);
			}
			static bool ReadHideFromSystem(XmlDocument document)
			{
				return bool.Parse(document.DocumentElement[sXmlKeyHideFromSystem].InnerText);
			}

			string GetXml()
			{
				XmlDocument doc = new XmlDocument();
				// The root element is named by the section key, and each setting is a child
				// element holding its ToString text. Init and ReadHideFromSystem parse that same
				// layout back.
				XmlNode node = doc.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionWorkQueueSettings, "");
				doc.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyHideFromSystem, "");
				node.InnerText = this.HideFromSystem.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyLimitExpiration, "");
				node.InnerText = this.LimitExpiration.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyMaxExpirationMultiplier, "");
				node.InnerText = this.MaxExpirationMultiplier.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyMaxExpirationInterval, "");
				node.InnerText = this.MaxExpirationInterval.ToString();
				doc.DocumentElement.AppendChild(node);

				return doc.OuterXml;
			}

			public void SaveSettings()
			{
				// Setting Id on every save gives a row created by AddNew its section key before
				// Save.
				this.xks.Id = XmlKeyedSection.sXmlSectionWorkQueueSettings;
				this.xks.XmlKeyValuePairs = this.GetXml();
				this.xks.Save();
			}
			public bool HideFromSystem
			{
				get { return this.hideFromSystem; }
				set { this.hideFromSystem = value; }
			}
			public bool LimitExpiration
			{
				get { return this.limitExpiration; }
				set { this.limitExpiration = value; }
			}

			/// <summary>
			/// These defaults, 1 and Day, apply when the element is absent and when a new row is
			/// written.
			/// </summary>
			int maxExpirationMultiplier = 1;
			public int MaxExpirationMultiplier
			{
				get { return this.maxExpirationMultiplier; }
				set { this.maxExpirationMultiplier = value; }
			}

			WorkQueueIntervalType maxExpirationInterval = WorkQueueIntervalType.Day;
			public WorkQueueIntervalType MaxExpirationInterval
			{
				get { return this.maxExpirationInterval; }
				set { this.maxExpirationInterval = value; }
			}
		}
	}	
}
