/*
 * Settings groups that each store themselves as one small XML document in the XmlKeyValuePairs
 * text of an XmlKeyedSection row, keyed by the group's section name. A group's constructor loads
 * that row, or adds one and for most groups saves it from the field defaults, then reads child
 * elements of the root back into fields. Defaults stay in place where a key is absent or, for some
 * keys, unparsable. The GetXml-based SaveSettings methods rebuild the whole XML from the current
 * property values, so an element they do not write is dropped from the row on the next save.
 * FolderSettings and GridSettings can also be read through LoadXmlReadOnly with a timeout and
 * cancellation token, and keep defaults when it returns null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;


using System.Web;
using System.Diagnostics;
using System.Threading;
using Dravobex;
using System.Linq;
using EpicorRestAPI;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;








namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class XmlKeyedSection : esXmlKeyedSection
	{




		public partial class FaxSettings
		{
			public bool SendConfirmationToEmail
			{
				get
				{
					return sendConfirmationToEmail;
				}
				set
				{
					sendConfirmationToEmail = value;
				}
			}

			public bool EnableFaxNumberInSubject
			{
				get
				{
					return enableFaxNumberInSubject;
				}
				set
				{
					enableFaxNumberInSubject = value;
				}
			}
		}


		/// <summary>
		/// Folder and catalog-browser options stored under sXmlSectionFolderSettings. Construction
		/// reaches the data store through Init, and changes made through the properties stay in
		/// memory until SaveSettings is called.
		/// </summary>
		[Serializable]
		public class FolderSettings
		{
			#region key constants
			/// <summary>
			/// Element names inside the stored XML. Renaming one orphans values already saved under
			/// the old name: they then load as defaults or, for DeleteEmpty, fail to load.
			/// </summary>
			private const string sXmlKeyDeleteEmpty = "DeleteEmpty";
			private const string sXmlKeyTestFilesCreatedBy = "TestFilesCreatedBy";
            private const string sXmlKeyCheckCreatedByWhenLoadingCatalogList = "CheckCreatedByWhenLoadingCatalogList";
            private const string sXmlKeyEnablePagingInCatalogBrowser = "EnablePagingInCatalogBrowser";
            private const string sXmlKeyPageSizeInCatalogBrowser = "PageSizeInCatalogBrowser";
			private const string sXmlKeyOpenDocPropertiesInCodingQueue = "OpenDocumentPropertiesInCodingQueue";
			private const string sXmlKeyCatalogBrowserNameOverride = "CatalogBrowserNameOverride";
			private const string sXmlKeyEnableDocumentSecondary = "EnableDocumentSecondary";
			#endregion

			/// <summary>
			/// Row that Init loads or creates and that SaveSettings writes back.
			/// </summary>
			XmlKeyedSection xks;

			/// <summary>
			/// Initializer values are the defaults: a newly created row is saved with them, and
			/// most of them stay in place when their key is missing.
			/// </summary>
			private bool deleteEmpty = true;
			private bool testFilesCreatedBy = false;
			private bool checkCreatedByWhenLoadingCatalogList = true;
			private bool enablePagingInCatalogBrowser = true;
			private int pageSizeInCatalogBrowser = 25;
			private bool openDocumentPropertiesInCodingQueue = true;
			private string catalogBrowserNameOverride = "";
			private bool enableDocumentSecondary = false;


			public FolderSettings()
			{
				xks = new XmlKeyedSection();
				this.Init();
			}


			/// <summary>
			/// Loads the section row. When LoadByPrimaryKey finds none, it adds a row and saves it
			/// from the current field defaults, so the parse below always has XML to read. Because
			/// the defaults were just serialized, a new row reads back the same values; for
			/// example, PageSizeInCatalogBrowser stays 25.
			/// </summary>
			private void Init()
			{
				xks = new XmlKeyedSection();
				if (!xks.LoadByPrimaryKey(sXmlSectionFolderSettings))
				{
					xks.AddNew();
					this.SaveSettings();
				}

				XmlDocument d = new XmlDocument();
				d.LoadXml(xks.XmlKeyValuePairs);

				// DeleteEmpty is required. If the element is missing, the indexer returns null and
				// reading InnerText throws out of the constructor. bool.Parse ignores case, so the
				// saved "True"/"False" text round-trips.
				this.DeleteEmpty = bool.Parse(d.DocumentElement[sXmlKeyDeleteEmpty].InnerText);
				// A missing element (null reference) and non-boolean text both land in the catch
				// and give false.
				try
				{
					this.TestFilesCreatedBy = bool.Parse(d.DocumentElement[sXmlKeyTestFilesCreatedBy].InnerText);
				}
				catch (Exception)
				{
					this.testFilesCreatedBy = false;
				}
				// Missing or unparsable text yields true here; only a stored false turns the check
				// off.
				this.CheckCreatedByWhenLoadingCatalogList = ReadCheckCreatedByWhenLoadingCatalogList(d);
                try
                {
                    this.EnablePagingInCatalogBrowser = bool.Parse(d.DocumentElement[sXmlKeyEnablePagingInCatalogBrowser].InnerText);
                }
                catch (Exception)
                {
                    this.enablePagingInCatalogBrowser = true;
                }
				// A missing element keeps the current value, 25 from the initializer. Text that
				// int.Parse rejects, such as "abc" or a number beyond the int range, resets the
				// value to 25.
				try
				{
                    XmlElement pageSizeElement = d.DocumentElement[sXmlKeyPageSizeInCatalogBrowser];
					if (pageSizeElement != null)
					{
						this.pageSizeInCatalogBrowser = int.Parse(pageSizeElement.InnerText);
					}
				}
				catch
				{
					this.pageSizeInCatalogBrowser = 25;
				}
				try
				{
					this.OpenDocumentPropertiesInCodingQueue = bool.Parse(d.DocumentElement[sXmlKeyOpenDocPropertiesInCodingQueue].InnerText);
				}
				catch (Exception)
				{
					this.openDocumentPropertiesInCodingQueue = true;
				}
				// The override is taken as stored, including an empty string; if the element is
				// absent, the empty default stays.
				XmlElement nameOverrideElement = d.DocumentElement[sXmlKeyCatalogBrowserNameOverride];
				if (nameOverrideElement != null)
				{
					this.catalogBrowserNameOverride = nameOverrideElement.InnerText;
				}
				// Unlike the flags above, a present but non-boolean value here is not caught, and
				// bool.Parse throws FormatException out of Init.
				XmlElement enableDocSecElement = d.DocumentElement[sXmlKeyEnableDocumentSecondary];
				if (enableDocSecElement != null)
				{
					this.enableDocumentSecondary = bool.Parse(enableDocSecElement.InnerText);
				}
			}


            /// <summary>
            /// Defaults to true. Traces: a missing element makes ?. return null, TryParse fails,
            /// and the result is true; "False" parses to false, giving !true || false = false;
            /// "yes" fails to parse and gives true.
            /// </summary>
            private static bool ReadCheckCreatedByWhenLoadingCatalogList(XmlDocument document)
            {
                return (!bool.TryParse(document.DocumentElement[sXmlKeyCheckCreatedByWhenLoadingCatalogList]?.InnerText, out var value) || value);
            }

            /// <summary>
            /// Reads just this one flag through LoadXmlReadOnly with the given timeout and
            /// cancellation token, without building a FolderSettings instance. A null result is
            /// treated like a missing key and gives true; XML that LoadXml cannot parse still
            /// throws.
            /// </summary>
            public static bool ReadCheckCreatedByWhenLoadingCatalogList(int timeoutSeconds, CancellationToken cancellationToken)
            {
                string xml = LoadXmlReadOnly(sXmlSectionFolderSettings, timeoutSeconds, cancellationToken);
                if (xml == null)
                {
                    return true;
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                return ReadCheckCreatedByWhenLoadingCatalogList(document);
            }

            /// <summary>
            /// Writes every property as a child of a root named after the section, using ToString,
            /// so flags come out as "True"/"False". Element order carries no meaning because Init
            /// looks keys up by name.
            /// </summary>
            private string GetXml()
			{
				XmlDocument d = new XmlDocument();
				XmlNode node;

				node = d.CreateNode(XmlNodeType.Element, sXmlSectionFolderSettings, "");
				d.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyDeleteEmpty, "");
				node.InnerText = this.DeleteEmpty.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyTestFilesCreatedBy, "");
				node.InnerText = this.TestFilesCreatedBy.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyCheckCreatedByWhenLoadingCatalogList, "");
				node.InnerText = this.CheckCreatedByWhenLoadingCatalogList.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyEnablePagingInCatalogBrowser, "");
				node.InnerText = this.EnablePagingInCatalogBrowser.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyPageSizeInCatalogBrowser, "");
				node.InnerText = this.PageSizeInCatalogBrowser.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyOpenDocPropertiesInCodingQueue, "");
				node.InnerText = this.OpenDocumentPropertiesInCodingQueue.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyCatalogBrowserNameOverride, "");
				node.InnerText = this.CatalogBrowserNameOverride.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyEnableDocumentSecondary, "");
				node.InnerText = this.EnableDocumentSecondary.ToString();
				d.DocumentElement.AppendChild(node);

				return d.OuterXml;
			}


			/// <summary>
			/// Setting Id here keys the row by the section name on every save, including the first
			/// save that Init makes right after AddNew. The full XML is rewritten, replacing
			/// whatever was stored.
			/// </summary>
			public void SaveSettings()
			{
				xks.Id = sXmlSectionFolderSettings;
				xks.XmlKeyValuePairs = this.GetXml();
				xks.Save();
			}


			public bool DeleteEmpty
			{
				get
				{
					return deleteEmpty;
				}
				set
				{
					deleteEmpty = value;
				}
			}

			public bool TestFilesCreatedBy
			{
				get
				{
					return testFilesCreatedBy;
				}
				set
				{
					testFilesCreatedBy = value;
				}
			}

			public bool CheckCreatedByWhenLoadingCatalogList
			{
				get
				{
					return checkCreatedByWhenLoadingCatalogList;
				}
				set
				{
					checkCreatedByWhenLoadingCatalogList = value;
				}

			}

            public bool EnablePagingInCatalogBrowser
            {
                get
                {
                    return enablePagingInCatalogBrowser;
                }
                set
                {
                    enablePagingInCatalogBrowser = value;
                }
            }

            public int PageSizeInCatalogBrowser
			{
				get
				{
					return pageSizeInCatalogBrowser;
				}
				set
				{
					pageSizeInCatalogBrowser = value;
				}
			}

			public bool OpenDocumentPropertiesInCodingQueue
			{
				get
				{
					return openDocumentPropertiesInCodingQueue;
				}
				set
				{
					openDocumentPropertiesInCodingQueue = value;
				}
			}

			public string CatalogBrowserNameOverride
			{
				get
				{
					return catalogBrowserNameOverride;
				}
				set
				{
					catalogBrowserNameOverride = value;
				}
			}

			public bool EnableDocumentSecondary
			{
				get
				{
					return enableDocumentSecondary;
				}
				set
				{
					enableDocumentSecondary = value;
				}
			}
		}


		/// <summary>
		/// Cross-application grid display settings.
		/// </summary>
		[Serializable]
		public class GridSettings
		{
			#region key constants
			private const string sXmlKeyMaxFilesToRetrieve = "MaxFilesToRetrieve";
			private const string sXmlKeyGridPageSize = "GridPageSize";
			private const string sXmlKeyMaxPagesForNumericPager = "MaxPagesForNumericPager";
			private const string sXmlKeySizeColumnsToFitOnAll = "SizeColumnsToFitOnAll";
			private const string sXmlKeyUseComboBoxForPaging = "UseComboBoxForPaging";
			private const string sXmlKeyEnableThumbnails = "EnableThumbnails";
			private const string sXmlKeyThumbnailWidth = "ThumbnailWidth";
			private const string sXmlKeyEnableTextWrapping = "EnableTextWrapping";
			private const string sXmlKeyMinimumColumnWidth = "MinimumColumnWidth";
			private const string sXmlKeyUseTableViewInsteadOfCardView = "UseTableViewInsteadOfCardView";
			private const string sXmlKeyTableViewColumnWidth = "TableViewColumnWidth";
			#endregion

			/// <summary>
			/// Null in a read-only snapshot, since the private constructor never assigns it.
			/// </summary>
			private XmlKeyedSection xks;
			/// <summary>
			/// True only for instances built through LoadReadOnly.
			/// </summary>
			private readonly bool readOnly;

			/// <summary>
			/// Initializer values are the defaults: they are saved into a new row, kept for any
			/// optional key the stored XML lacks, and fill a snapshot when LoadReadOnly gets null.
			/// </summary>
			private int gridPageSize = 50;
			private int maxPagesForNumericPager = 35;
			private int maxFilesToRetrieve = 200;
			private bool sizeColumnsToFitOnAll = false;
			private bool useComboBoxForPaging = false;
			private bool enableThumbnails = true;
			private int thumbnailWidth = 150;
			private bool enableTextWrapping = true;
			private int minimumColumnWidth = 0;
			private bool useTableViewInsteadOfCardView = false;
			private int tableViewColumnWidth = 260;


			/// <summary>
			/// Loads a read-only snapshot of the settings; defaults are kept when no XML is returned.
			/// </summary>
			public static GridSettings LoadReadOnly(int timeoutSeconds, CancellationToken cancellationToken)
			{
				return new GridSettings(LoadXmlReadOnly(sXmlSectionGridSettings, timeoutSeconds, cancellationToken));
			}

			/// <summary>
			/// Parses the given XML without touching xks, so a snapshot never loads or creates a
			/// row itself.
			/// </summary>
			private GridSettings(string xml)
			{
				this.readOnly = true;
				if (xml != null)
				{
					this.ReadSettings(xml);
				}
				// If xml is null, all fields keep their initializer defaults
			}

			/// <summary>
			/// Loads or creates the stored row through Init, so construction makes data-store calls
			/// and may save a new row.
			/// </summary>
			public GridSettings()
			{
				this.xks = new XmlKeyedSection();
				this.Init();
			}


			/// <summary>
			/// A missing row is first saved from the field defaults, so ReadSettings parses those
			/// defaults straight back.
			/// </summary>
			private void Init()
			{
				this.xks = new XmlKeyedSection();
				if (!this.xks.LoadByPrimaryKey(sXmlSectionGridSettings))
				{
					this.xks.AddNew();
					this.SaveSettings();
				}

				this.ReadSettings(this.xks.XmlKeyValuePairs);
			}


			/// <summary>
			/// GridPageSize and MaxFilesToRetrieve must be present and numeric; a missing element
			/// or bad text throws out of both constructors. Every other key is optional: if it is
			/// absent the default stays, but if it is present and malformed, int.Parse or
			/// bool.Parse still throws. No ranges are checked, so a stored 0 or negative size is
			/// taken as it is.
			/// </summary>
			private void ReadSettings(string xml)
			{
				XmlDocument d = new XmlDocument();
				d.LoadXml(xml);

				this.GridPageSize = int.Parse(d.DocumentElement[sXmlKeyGridPageSize].InnerText);
				this.MaxFilesToRetrieve = int.Parse(d.DocumentElement[sXmlKeyMaxFilesToRetrieve].InnerText);

				XmlElement element;

				element = d.DocumentElement[sXmlKeyMaxPagesForNumericPager];
				if (element != null) this.MaxPagesForNumericPager = int.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeySizeColumnsToFitOnAll];
				if (element != null) this.SizeColumnsToFitOnAll = bool.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyUseComboBoxForPaging];
				if (element != null) this.UseComboBoxForPaging = bool.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyEnableThumbnails];
				if (element != null) this.EnableThumbnails = bool.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyThumbnailWidth];
				if (element != null) this.ThumbnailWidth = int.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyEnableTextWrapping];
				if (element != null) this.EnableTextWrapping = bool.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyMinimumColumnWidth];
				if (element != null) this.MinimumColumnWidth = int.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyUseTableViewInsteadOfCardView];
				if (element != null) this.UseTableViewInsteadOfCardView = bool.Parse(element.InnerText);

				element = d.DocumentElement[sXmlKeyTableViewColumnWidth];
				if (element != null) this.TableViewColumnWidth = int.Parse(element.InnerText);
			}


			/// <summary>
			/// Writes all eleven keys, including the optional ones, so after one save every key
			/// that ReadSettings looks for is present.
			/// </summary>
			private string GetXml()
			{
				XmlDocument d = new XmlDocument();
				XmlNode node;

				node = d.CreateNode(XmlNodeType.Element, sXmlSectionGridSettings, "");
				d.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyGridPageSize, "");
				node.InnerText = this.GridPageSize.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyMaxPagesForNumericPager, "");
				node.InnerText = this.MaxPagesForNumericPager.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyMaxFilesToRetrieve, "");
				node.InnerText = this.MaxFilesToRetrieve.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeySizeColumnsToFitOnAll, "");
				node.InnerText = this.SizeColumnsToFitOnAll.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyUseComboBoxForPaging, "");
				node.InnerText = this.UseComboBoxForPaging.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyEnableThumbnails, "");
				node.InnerText = this.EnableThumbnails.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyThumbnailWidth, "");
				node.InnerText = this.ThumbnailWidth.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyEnableTextWrapping, "");
				node.InnerText = this.EnableTextWrapping.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyMinimumColumnWidth, "");
				node.InnerText = this.MinimumColumnWidth.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyUseTableViewInsteadOfCardView, "");
				node.InnerText = this.UseTableViewInsteadOfCardView.ToString();
				d.DocumentElement.AppendChild(node);

				node = d.CreateNode(XmlNodeType.Element, sXmlKeyTableViewColumnWidth, "");
				node.InnerText = this.TableViewColumnWidth.ToString();
				d.DocumentElement.AppendChild(node);

				return d.OuterXml;
			}


			/// <summary>
			/// Rejects a LoadReadOnly snapshot before touching xks, which is null there.
			/// </summary>
			public void SaveSettings()
			{
				if (readOnly)
					throw new InvalidOperationException("Cannot save a read-only settings snapshot.");
				this.xks.Id = sXmlSectionGridSettings;
				this.xks.XmlKeyValuePairs = this.GetXml();
				this.xks.Save();
			}


			public int GridPageSize
			{
				get { return this.gridPageSize; }
				set { this.gridPageSize = value; }
			}

			public int MaxPagesForNumericPager
			{
				get { return this.maxPagesForNumericPager; }
				set { this.maxPagesForNumericPager = value; }
			}

			public int MaxFilesToRetrieve
			{
				get { return this.maxFilesToRetrieve; }
				set { this.maxFilesToRetrieve = value; }
			}

			public bool SizeColumnsToFitOnAll
			{
				get { return this.sizeColumnsToFitOnAll; }
				set { this.sizeColumnsToFitOnAll = value; }
			}

			public bool UseComboBoxForPaging
			{
				get { return this.useComboBoxForPaging; }
				set { this.useComboBoxForPaging = value; }
			}

			public bool EnableThumbnails
			{
				get { return this.enableThumbnails; }
				set { this.enableThumbnails = value; }
			}

			public int ThumbnailWidth
			{
				get { return this.thumbnailWidth; }
				set { this.thumbnailWidth = value; }
			}

			public bool EnableTextWrapping
			{
				get { return this.enableTextWrapping; }
				set { this.enableTextWrapping = value; }
			}

			public int MinimumColumnWidth
			{
				get { return this.minimumColumnWidth; }
				set { this.minimumColumnWidth = value; }
			}

			public bool UseTableViewInsteadOfCardView
			{
				get { return this.useTableViewInsteadOfCardView; }
				set { this.useTableViewInsteadOfCardView = value; }
			}

			public int TableViewColumnWidth
			{
				get { return this.tableViewColumnWidth; }
				set { this.tableViewColumnWidth = value; }
			}
		}

		/// <summary>
		/// Keeps a comma-separated list of service names to ignore, stored as one IgnoredServices
		/// element under sXmlSectionHealthMonitor.
		/// </summary>
		public class HealthMonitorSettings
		{
			#region key constants
			private const string sXmlKeyIgnoredServices = "IgnoredServices";
			#endregion

			XmlKeyedSection xks;

			/// <summary>
			/// Never null, because the property setter turns null into an empty string.
			/// </summary>
			private string ignoredServicesRaw = "";


			public HealthMonitorSettings()
			{
				this.Init();
			}


			/// <summary>
			/// A missing row is created, keyed and saved with an empty list. For an existing row,
			/// XML that fails to parse is caught and read as an empty list, so construction does
			/// not fail.
			/// </summary>
			private void Init()
			{
				xks = new XmlKeyedSection();
				if (!xks.LoadByPrimaryKey(sXmlSectionHealthMonitor))
				{
					xks.AddNew();
					xks.Id = sXmlSectionHealthMonitor;
					IgnoredServicesRaw = "";
					this.SaveSettings();
				}
				else
				{
					try
					{
						XmlDocument d = new XmlDocument();
						d.LoadXml(xks.XmlKeyValuePairs);
						XmlNode node = d.DocumentElement[sXmlKeyIgnoredServices];
						IgnoredServicesRaw = node != null ? node.InnerText : "";
					}
					catch (Exception)
					{
						IgnoredServicesRaw = "";
					}
				}
			}


			private string GetXml()
			{
				XmlDocument d = new XmlDocument();
				XmlNode node;

				node = d.CreateNode(XmlNodeType.Element, sXmlSectionHealthMonitor, "");
				d.AppendChild(node);

				XmlNode serviceNode = d.CreateNode(XmlNodeType.Element, sXmlKeyIgnoredServices, "");
				serviceNode.InnerText = IgnoredServicesRaw ?? "";
				d.DocumentElement.AppendChild(serviceNode);

				return d.OuterXml;
			}


			public void SaveSettings()
			{
				xks.Id = sXmlSectionHealthMonitor;
				xks.XmlKeyValuePairs = this.GetXml();
				xks.Save();
			}


			public string IgnoredServicesRaw
			{
				get { return ignoredServicesRaw; }
				set { ignoredServicesRaw = value ?? ""; }
			}

			/// <summary>
			/// Parsed again from the raw string on every get, so edits to the returned list are not
			/// kept; use SetIgnoredServices. Example: " SvcA, ,svcB," splits into " SvcA", " ",
			/// "svcB"; trimming gives "SvcA", "", "svcB"; the empty entry is then dropped, leaving
			/// [SvcA, svcB].
			/// </summary>
			public List<string> IgnoredServices
			{
				get
				{
					if (string.IsNullOrWhiteSpace(IgnoredServicesRaw))
						return new List<string>();
					return IgnoredServicesRaw
						.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
						.Select(s => s.Trim())
						.Where(s => !string.IsNullOrEmpty(s))
						.ToList();
				}
			}

			/// <summary>
			/// Blank names are never reported as ignored. Matching is ordinal and case-insensitive,
			/// so "svca" matches a stored "SvcA".
			/// </summary>
			public bool IsServiceIgnored(string serviceName)
			{
				if (string.IsNullOrWhiteSpace(serviceName))
					return false;
				return IgnoredServices.Contains(serviceName, StringComparer.OrdinalIgnoreCase);
			}

			/// <summary>
			/// Null or empty input clears the list. Blank entries are dropped, and the rest are
			/// joined untrimmed because trimming happens on read. A name that contains a comma
			/// reads back as two names. Nothing is stored until SaveSettings.
			/// </summary>
			public void SetIgnoredServices(List<string> services)
			{
				if (services == null || services.Count == 0)
				{
					IgnoredServicesRaw = "";
				}
				else
				{
					IgnoredServicesRaw = string.Join(",", services.Where(s => !string.IsNullOrWhiteSpace(s)));
				}
			}
		}


		/// <summary>
		/// Holds a single Enabled flag under the section name "DiagnosticsSettings"; Enabled is
		/// true unless the stored XML says otherwise.
		/// </summary>
		public sealed class DiagnosticsSettings
		{
			private const string Section = "DiagnosticsSettings";
			private readonly XmlKeyedSection section = new XmlKeyedSection();

			public DiagnosticsSettings()
			{
				this.Enabled = true;

				// A missing row is only added and keyed here; nothing is written until
				// SaveSettings is called.
				if (!this.section.LoadByPrimaryKey(Section))
				{
					this.section.AddNew();
					this.section.Id = Section;
				}
				else
				{
					// A null XmlResolver stops the parser from resolving external resources named
					// in the stored XML.
					var doc = new XmlDocument { XmlResolver = null };
					doc.LoadXml(this.section.XmlKeyValuePairs);

					// A missing root or element leaves Enabled true. Present text must be in
					// XmlConvert boolean form (true, false, 1 or 0); otherwise ToBoolean throws
					// out of the constructor.
					string value = doc.DocumentElement?["Enabled"]?.InnerText;
					if (value != null)
						this.Enabled = XmlConvert.ToBoolean(value);
				}
			}

			public bool Enabled { get; set; }

			public void SaveSettings()
			{
				// Concatenation is enough here because XmlConvert.ToString(bool) yields only
				// "true" or "false", which the constructor reads back.
				this.section.XmlKeyValuePairs = "<DiagnosticsSettings><Enabled>" + XmlConvert.ToString(this.Enabled) + "</Enabled></DiagnosticsSettings>";
				this.section.Save();
			}
		}

		public partial class HealthMonitorStats
		{
			/// <summary>
			/// Element names of the stored document. List entries are nested as Index, AppLogEntry
			/// and EventLogEntry children under their wrapper elements.
			/// </summary>
			private const string sXmlKeyLastCollectionDate = "LastCollectionDate";
			private const string sXmlKeyCollectionStatus = "CollectionStatus";
			private const string sXmlKeyTopFragmentedIndexes = "TopFragmentedIndexes";
			private const string sXmlKeyIndex = "Index";
			private const string sXmlKeyIndexName = "IndexName";
			private const string sXmlKeyTableName = "TableName";
			private const string sXmlKeyFragmentationPercent = "FragmentationPercent";
			private const string sXmlKeyPageCount = "PageCount";
			private const string sXmlKeySqlVersion = "SqlVersion";
			private const string sXmlKeyCompatibilityLevel = "CompatibilityLevel";
			private const string sXmlKeyRecentAppErrors = "RecentAppErrors";
			private const string sXmlKeyRecentEventErrors = "RecentEventErrors";
			private const string sXmlKeyAppLogEntry = "AppLogEntry";
			private const string sXmlKeyEventLogEntry = "EventLogEntry";
			private const string sXmlKeyTimestamp = "Timestamp";
			private const string sXmlKeySeverity = "Severity";
			private const string sXmlKeyLevel = "Level";
			private const string sXmlKeyMessage = "Message";
			private const string sXmlKeySource = "Source";
			private const string sXmlKeyStackTrace = "StackTrace";
			private const string sXmlKeyEventId = "EventId";
			private const string sXmlKeyLogName = "LogName";

			public const string StatusSuccess = "success";
			public const string StatusTimeout = "timeout";
			public const string StatusDeadlock = "deadlock";

			/// <summary>
			/// Row loaded or created by Init, keyed by sXmlSectionHealthMonitorStats.
			/// </summary>
			XmlKeyedSection xks;

			/// <summary>
			/// Null values mean nothing was stored. Most of them also stay null when the stored
			/// text is missing or fails to parse.
			/// </summary>
			public DateTime? LastCollectionDate { get; set; }
			public string CollectionStatus { get; set; }
			public List<IndexFragmentationInfo> TopFragmentedIndexes { get; set; }
			public string SqlVersion { get; set; }
			public int? CompatibilityLevel { get; set; }
			public List<AppLogEntry> RecentAppErrors { get; set; }
			public List<EventLogEntryInfo> RecentEventErrors { get; set; }

			public HealthMonitorStats()
			{
				TopFragmentedIndexes = new List<IndexFragmentationInfo>();
				RecentAppErrors = new List<AppLogEntry>();
				RecentEventErrors = new List<EventLogEntryInfo>();
				this.Init();
			}

			/// <summary>
			/// A missing row is created, given its key, and saved with every value empty. Otherwise
			/// the whole document is parsed inside one try block, and any exception resets every
			/// value to empty, so a failure partway through discards everything read before it.
			/// </summary>
			private void Init()
			{
				xks = new XmlKeyedSection();
				if (!xks.LoadByPrimaryKey(sXmlSectionHealthMonitorStats))
				{
					xks.AddNew();
					xks.Id = sXmlSectionHealthMonitorStats;
					LastCollectionDate = null;
					CollectionStatus = null;
					TopFragmentedIndexes = new List<IndexFragmentationInfo>();
					SqlVersion = null;
					CompatibilityLevel = null;
					RecentAppErrors = new List<AppLogEntry>();
					RecentEventErrors = new List<EventLogEntryInfo>();
					this.SaveSettings();
					return;
				}

				try
				{
					XmlDocument d = new XmlDocument();
					d.LoadXml(xks.XmlKeyValuePairs);

					XmlNode node = d.DocumentElement[sXmlKeyLastCollectionDate];
					if (node != null && !string.IsNullOrEmpty(node.InnerText))
					{
						DateTime parsedDate;
						// Invariant culture with RoundtripKind reads round-trip timestamps back
						// with their DateTimeKind, so a value stored with "Z" stays UTC.
						// Unparsable text leaves the date null.
						if (DateTime.TryParse(node.InnerText, System.Globalization.CultureInfo.InvariantCulture,
							System.Globalization.DateTimeStyles.RoundtripKind, out parsedDate))
							LastCollectionDate = parsedDate;
					}

					node = d.DocumentElement[sXmlKeyCollectionStatus];
					// An empty element gives an empty string here, not null, unlike SqlVersion
					// below.
					CollectionStatus = node != null ? node.InnerText : null;

					node = d.DocumentElement[sXmlKeySqlVersion];
					SqlVersion = (node != null && !string.IsNullOrEmpty(node.InnerText)) ? node.InnerText : null;

					node = d.DocumentElement[sXmlKeyCompatibilityLevel];
					if (node != null && !string.IsNullOrEmpty(node.InnerText))
					{
						int parsedCompat;
						if (int.TryParse(node.InnerText, out parsedCompat))
							CompatibilityLevel = parsedCompat;
					}

					// Each list is rebuilt from the direct children of its wrapper element that
					// carry the matching name. Missing text fields become "", and missing numbers
					// or dates are left as a new instance has them, so an incomplete entry is
					// still added.
					TopFragmentedIndexes = new List<IndexFragmentationInfo>();
					XmlNode fragNode = d.DocumentElement[sXmlKeyTopFragmentedIndexes];
					if (fragNode != null)
					{
						foreach (XmlNode entry in fragNode.SelectNodes(sXmlKeyIndex))
						{
							IndexFragmentationInfo info = new IndexFragmentationInfo();

							XmlNode n;
							n = entry[sXmlKeyIndexName];
							info.IndexName = n != null ? n.InnerText : "";
							n = entry[sXmlKeyTableName];
							info.TableName = n != null ? n.InnerText : "";
							n = entry[sXmlKeyFragmentationPercent];
							double parsedDouble;
							// The Float style with invariant culture accepts "12.5" and exponent
							// forms whatever the server culture. Unparsable text leaves
							// FragmentationPercent as a new instance has it.
							if (n != null && double.TryParse(n.InnerText,
								System.Globalization.NumberStyles.Float,
								System.Globalization.CultureInfo.InvariantCulture, out parsedDouble))
								info.FragmentationPercent = parsedDouble;
							n = entry[sXmlKeyPageCount];
							long parsedLong;
							if (n != null && long.TryParse(n.InnerText, out parsedLong))
								info.PageCount = parsedLong;

							TopFragmentedIndexes.Add(info);
						}
					}

					RecentAppErrors = new List<AppLogEntry>();
					XmlNode appErrNode = d.DocumentElement[sXmlKeyRecentAppErrors];
					if (appErrNode != null)
					{
						// Severity, Message, Source and StackTrace become "" when their element is
						// absent, so callers get empty text rather than null.
						foreach (XmlNode entry in appErrNode.SelectNodes(sXmlKeyAppLogEntry))
						{
							AppLogEntry el = new AppLogEntry();

							XmlNode n;
							n = entry[sXmlKeyTimestamp];
							DateTime parsedEntryDate;
							if (n != null && DateTime.TryParse(n.InnerText, System.Globalization.CultureInfo.InvariantCulture,
								System.Globalization.DateTimeStyles.RoundtripKind, out parsedEntryDate))
								el.Timestamp = parsedEntryDate;
							n = entry[sXmlKeySeverity];
							el.Severity = n != null ? n.InnerText : "";
							n = entry[sXmlKeyMessage];
							el.Message = n != null ? n.InnerText : "";
							n = entry[sXmlKeySource];
							el.Source = n != null ? n.InnerText : "";
							n = entry[sXmlKeyStackTrace];
							el.StackTrace = n != null ? n.InnerText : "";

							RecentAppErrors.Add(el);
						}
					}

					RecentEventErrors = new List<EventLogEntryInfo>();
					XmlNode evtNode = d.DocumentElement[sXmlKeyRecentEventErrors];
					if (evtNode != null)
					{
						// Follows the same per-entry rules as the application errors. EventId is
						// read with int.TryParse and stays as a new instance has it when absent or
						// non-numeric.
						foreach (XmlNode entry in evtNode.SelectNodes(sXmlKeyEventLogEntry))
						{
							EventLogEntryInfo el = new EventLogEntryInfo();

							XmlNode n;
							n = entry[sXmlKeyTimestamp];
							DateTime parsedEntryDate;
							if (n != null && DateTime.TryParse(n.InnerText, System.Globalization.CultureInfo.InvariantCulture,
								System.Globalization.DateTimeStyles.RoundtripKind, out parsedEntryDate))
								el.Timestamp = parsedEntryDate;
							n = entry[sXmlKeyLevel];
							el.Level = n != null ? n.InnerText : "";
							n = entry[sXmlKeyEventId];
							int parsedEventId;
							if (n != null && int.TryParse(n.InnerText, out parsedEventId))
								el.EventId = parsedEventId;
							n = entry[sXmlKeySource];
							el.Source = n != null ? n.InnerText : "";
							n = entry[sXmlKeyMessage];
							el.Message = n != null ? n.InnerText : "";
							n = entry[sXmlKeyLogName];
							el.LogName = n != null ? n.InnerText : "";

							RecentEventErrors.Add(el);
						}
					}
				}
				catch (Exception)
				{
					// Any failure above, including XML that fails to parse or a missing root, ends
					// here, and every value returns to the empty state a new row would have.
					LastCollectionDate = null;
					CollectionStatus = null;
					TopFragmentedIndexes = new List<IndexFragmentationInfo>();
					SqlVersion = null;
					CompatibilityLevel = null;
					RecentAppErrors = new List<AppLogEntry>();
					RecentEventErrors = new List<EventLogEntryInfo>();
				}
			}

		}
	}
}
