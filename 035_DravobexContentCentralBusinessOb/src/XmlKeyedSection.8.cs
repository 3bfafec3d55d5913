/*
 * Stores three groups of data as flat XML text in the XmlKeyValuePairs payload of an
 * XmlKeyedSection record, one record per section name: health-monitor statistics, OCR/capture
 * settings and mail settings. OcrSettings and MailSettings load or create their record when
 * constructed and parse the stored XML into fields. Keys that are absent or unparsable leave the
 * field initializer defaults in place. Saving rebuilds the whole document in GetXml and writes it
 * back. OcrSettings caps its three thread counts against a total read from the licence.
 * MailSettings validates before saving, then saves through up to five compare-and-swap attempts
 * that stop a save from silently overwriting OAuth tokens changed by someone else.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.Imaging;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region XmlKeyedSection

	public partial class XmlKeyedSection : esXmlKeyedSection
	{
		#region HealthMonitorStats
		public partial class HealthMonitorStats
		{
			/// <summary>
			/// Builds the document for the health section: a root element with one child per scalar
			/// value and three container elements. The containers are appended before their null
			/// checks, so a null list still produces an empty container element.
			/// </summary>
			private string GetXml()
			{
				System.Xml.XmlDocument doc = new XmlDocument();
				System.Xml.XmlNode node = doc.CreateNode(XmlNodeType.Element, sXmlSectionHealthMonitorStats, "");
				doc.AppendChild(node);

				// LastCollectionDate
				System.Xml.XmlNode nodeLastCollectionDate = doc.CreateNode(XmlNodeType.Element, sXmlKeyLastCollectionDate, "");
				// The round-trip "o" format keeps the DateTimeKind and full precision, and
				// invariant culture keeps the text the same on every server. A null date is
				// written as empty text rather than omitting the element.
				nodeLastCollectionDate.InnerText = LastCollectionDate.HasValue
					? LastCollectionDate.Value.ToString("o", CultureInfo.InvariantCulture)
					: "";
				doc.DocumentElement.AppendChild(nodeLastCollectionDate);

				// CollectionStatus
				System.Xml.XmlNode nodeCollectionStatusValue = doc.CreateNode(XmlNodeType.Element, sXmlKeyCollectionStatus, "");
				// A null status becomes empty text, so the element is still written.
				nodeCollectionStatusValue.InnerText = CollectionStatus ?? "";
				doc.DocumentElement.AppendChild(nodeCollectionStatusValue);

				// SqlVersion
				System.Xml.XmlNode nodeSqlVersionValue = doc.CreateNode(XmlNodeType.Element, sXmlKeySqlVersion, "");
				nodeSqlVersionValue.InnerText = SqlVersion ?? "";
				doc.DocumentElement.AppendChild(nodeSqlVersionValue);

				// CompatibilityLevel
				System.Xml.XmlNode nodeCompatLevelValue = doc.CreateNode(XmlNodeType.Element, sXmlKeyCompatibilityLevel, "");
				// Written as an invariant-culture integer; a null level gives empty text.
				nodeCompatLevelValue.InnerText = CompatibilityLevel.HasValue
					? CompatibilityLevel.Value.ToString(CultureInfo.InvariantCulture)
					: "";
				doc.DocumentElement.AppendChild(nodeCompatLevelValue);

				// TopFragmentedIndexes
				System.Xml.XmlNode nodeTopFragmentedIndexes = doc.CreateNode(XmlNodeType.Element, sXmlKeyTopFragmentedIndexes, "");
				doc.DocumentElement.AppendChild(nodeTopFragmentedIndexes);

				// A null list and an empty list both leave the container with no children.
				if (TopFragmentedIndexes != null)
				{
					foreach (var idx in TopFragmentedIndexes)
					{
						System.Xml.XmlNode nodeIdx = doc.CreateNode(XmlNodeType.Element, sXmlKeyIndex, "");

						System.Xml.XmlNode nodeIdxName = doc.CreateNode(XmlNodeType.Element, sXmlKeyIndexName, "");
						nodeIdxName.InnerText = idx.IndexName ?? "";
						nodeIdx.AppendChild(nodeIdxName);

						System.Xml.XmlNode nodeTableName = doc.CreateNode(XmlNodeType.Element, sXmlKeyTableName, "");
						nodeTableName.InnerText = idx.TableName ?? "";
						nodeIdx.AppendChild(nodeTableName);

						System.Xml.XmlNode nodeFragPct = doc.CreateNode(XmlNodeType.Element, sXmlKeyFragmentationPercent, "");
						// "F1" rounds to one decimal place. For example, 37.46 becomes "37.5" and
						// 5 becomes "5.0". Invariant culture forces '.' as the separator whatever
						// the server culture.
						nodeFragPct.InnerText = idx.FragmentationPercent.ToString("F1", CultureInfo.InvariantCulture);
						nodeIdx.AppendChild(nodeFragPct);

						System.Xml.XmlNode nodePageCount = doc.CreateNode(XmlNodeType.Element, sXmlKeyPageCount, "");
						nodePageCount.InnerText = idx.PageCount.ToString(CultureInfo.InvariantCulture);
						nodeIdx.AppendChild(nodePageCount);

						nodeTopFragmentedIndexes.AppendChild(nodeIdx);
					}
				}

				// RecentAppErrors
				System.Xml.XmlNode nodeRecentAppErrors = doc.CreateNode(XmlNodeType.Element, sXmlKeyRecentAppErrors, "");
				doc.DocumentElement.AppendChild(nodeRecentAppErrors);

				if (RecentAppErrors != null)
				{
					foreach (var entry in RecentAppErrors)
					{
						System.Xml.XmlNode nodeEntry = doc.CreateNode(XmlNodeType.Element, sXmlKeyAppLogEntry, "");

						System.Xml.XmlNode nTimestamp = doc.CreateNode(XmlNodeType.Element, sXmlKeyTimestamp, "");
						// Timestamp is not nullable, so an entry left at its constructor default
						// writes DateTime.MinValue in round-trip form.
						nTimestamp.InnerText = entry.Timestamp.ToString("o", CultureInfo.InvariantCulture);
						nodeEntry.AppendChild(nTimestamp);

						System.Xml.XmlNode nSeverity = doc.CreateNode(XmlNodeType.Element, sXmlKeySeverity, "");
						nSeverity.InnerText = entry.Severity ?? "";
						nodeEntry.AppendChild(nSeverity);

						System.Xml.XmlNode nMessage = doc.CreateNode(XmlNodeType.Element, sXmlKeyMessage, "");
						nMessage.InnerText = entry.Message ?? "";
						nodeEntry.AppendChild(nMessage);

						System.Xml.XmlNode nSource = doc.CreateNode(XmlNodeType.Element, sXmlKeySource, "");
						nSource.InnerText = entry.Source ?? "";
						nodeEntry.AppendChild(nSource);

						System.Xml.XmlNode nStackTrace = doc.CreateNode(XmlNodeType.Element, sXmlKeyStackTrace, "");
						nStackTrace.InnerText = entry.StackTrace ?? "";
						nodeEntry.AppendChild(nStackTrace);

						nodeRecentAppErrors.AppendChild(nodeEntry);
					}
				}

				// RecentEventErrors
				System.Xml.XmlNode nodeRecentEventErrors = doc.CreateNode(XmlNodeType.Element, sXmlKeyRecentEventErrors, "");
				doc.DocumentElement.AppendChild(nodeRecentEventErrors);

				if (RecentEventErrors != null)
				{
					foreach (var entry in RecentEventErrors)
					{
						// Event entries reuse the Timestamp, Source and Message key names from app
						// log entries. They sit under a different entry element and write Source
						// before Message.
						System.Xml.XmlNode nodeEntry = doc.CreateNode(XmlNodeType.Element, sXmlKeyEventLogEntry, "");

						System.Xml.XmlNode nTimestampE = doc.CreateNode(XmlNodeType.Element, sXmlKeyTimestamp, "");
						nTimestampE.InnerText = entry.Timestamp.ToString("o", CultureInfo.InvariantCulture);
						nodeEntry.AppendChild(nTimestampE);

						System.Xml.XmlNode nodeLevel = doc.CreateNode(XmlNodeType.Element, sXmlKeyLevel, "");
						nodeLevel.InnerText = entry.Level ?? "";
						nodeEntry.AppendChild(nodeLevel);

						System.Xml.XmlNode nodeEventId = doc.CreateNode(XmlNodeType.Element, sXmlKeyEventId, "");
						nodeEventId.InnerText = entry.EventId.ToString(CultureInfo.InvariantCulture);
						nodeEntry.AppendChild(nodeEventId);

						System.Xml.XmlNode nSourceE = doc.CreateNode(XmlNodeType.Element, sXmlKeySource, "");
						nSourceE.InnerText = entry.Source ?? "";
						nodeEntry.AppendChild(nSourceE);

						System.Xml.XmlNode nMessageE = doc.CreateNode(XmlNodeType.Element, sXmlKeyMessage, "");
						nMessageE.InnerText = entry.Message ?? "";
						nodeEntry.AppendChild(nMessageE);

						System.Xml.XmlNode nodeLogName = doc.CreateNode(XmlNodeType.Element, sXmlKeyLogName, "");
						nodeLogName.InnerText = entry.LogName ?? "";
						nodeEntry.AppendChild(nodeLogName);

						nodeRecentEventErrors.AppendChild(nodeEntry);
					}
				}

				// No XML declaration node is added, so OuterXml yields just the root element and
				// its children.
				return doc.OuterXml;
			}

			/// <summary>
			/// Overwrites the record's Id with the section name and replaces the entire payload on
			/// every call, so any value not in GetXml's output is dropped from storage.
			/// </summary>
			public void SaveSettings()
			{
				this.xks.Id = sXmlSectionHealthMonitorStats;
				this.xks.XmlKeyValuePairs = GetXml();
				this.xks.Save();
			}

			public bool HasData
			{
				// Depends only on LastCollectionDate. A status without a date still counts as no
				// data.
				get { return LastCollectionDate.HasValue; }
			}

			public bool IsSuccess
			{
				// String == compares ordinally and case-sensitively, so a stored status must match
				// the constant exactly.
				get { return CollectionStatus == StatusSuccess; }
			}

			public bool IsTimeout
			{
				get { return CollectionStatus == StatusTimeout; }
			}

			public bool IsDeadlock
			{
				get { return CollectionStatus == StatusDeadlock; }
			}
		}
		#endregion

		#region IndexFragmentationInfo
		/// <summary>
		/// Plain row type that the health GetXml serializes. The constructor sets empty strings, so
		/// GetXml's null fallbacks only matter when a caller assigns null later.
		/// </summary>
		public class IndexFragmentationInfo
		{
			public string IndexName { get; set; }
			public string TableName { get; set; }
			public double FragmentationPercent { get; set; }
			public long PageCount { get; set; }

			public IndexFragmentationInfo()
			{
				this.IndexName = "";
				this.TableName = "";
				this.FragmentationPercent = 0.0;
				this.PageCount = 0;
			}
		}
		#endregion

		#region AppLogEntry
		/// <summary>
		/// Row type for the RecentAppErrors list. Timestamp starts at DateTime.MinValue until a
		/// caller sets it.
		/// </summary>
		public class AppLogEntry
		{
			public DateTime Timestamp { get; set; }
			public string Severity { get; set; }
			public string Message { get; set; }
			public string Source { get; set; }
			public string StackTrace { get; set; }

			public AppLogEntry()
			{
				this.Timestamp = DateTime.MinValue;
				this.Severity = "";
				this.Message = "";
				this.Source = "";
				this.StackTrace = "";
			}
		}
		#endregion

		#region EventLogEntryInfo
		/// <summary>
		/// Row type for the RecentEventErrors list. EventId starts at 0 and is written as an
		/// invariant-culture integer.
		/// </summary>
		public class EventLogEntryInfo
		{
			public DateTime Timestamp { get; set; }
			public string Level { get; set; }
			public int EventId { get; set; }
			public string Source { get; set; }
			public string Message { get; set; }
			public string LogName { get; set; }

			public EventLogEntryInfo()
			{
				this.Timestamp = DateTime.MinValue;
				this.Level = "";
				this.EventId = 0;
				this.Source = "";
				this.Message = "";
				this.LogName = "";
			}
		}
		#endregion

		/// <summary>
		/// Constructing an instance reads storage, and creates the record with default values if it
		/// does not exist. GetXml writes AdvancedImagePreparationEnabled but never
		/// BitonalReductionAlgorithm. After the first save, the fallback to the older key in Init
		/// therefore stops applying for that record.
		/// </summary>
		public class OcrSettings
		{
			private const string sXmlKeyStoreOcrInDb = "StoreOcrInDb";
			private const string sXmlKeyOcrAndRotateEnabled = "OcrAndRotateEnabled";
			private const string sXmlKeyMaxImageSplitThreads = "MaxImageSplitThreads";
			private const string sXmlKeyMaxOcrThreads = "MaxOcrThreads";
			private const string sXmlKeyMaxQCardThreads = "MaxQCardThreads";
			private const string sXmlKeySplitProcessingEnabled = "SplitProcessing";
			private const string sXmlKeyBitonalReductionAlgorithm = "BitonalReductionAlgorithm";
			private const string sXmlKeyAdvancedImagePreparationEnabled = "AdvancedImagePreparationEnabled";
			private const string sXmlKeyBarcodeEngine = "BarcodeEngine";
			private const string sXmlKeyBarcodeReadingMode = "BarcodeReadingMode";

			// System-wide bounds for the capture pipeline thread counts.
			public const int MinSystemCaptureServiceProcessingThreads = 3;
			public const int MaxSystemCaptureServiceProcessingThreads = 192;

			// Constructor and private methods
			XmlKeyedSection xks;
            private bool _storeOcrInDatabase;
			private bool _ocrAndRotateEnabled = true;
			/// <summary>
			/// Field initializers run before the constructor body, so this licence total is already
			/// set when Init calls the thread-count setters, which clamp against it.
			/// </summary>
			private readonly int _maxCaptureServiceProcessingThreads = new BusinessObjects.Licensing.UserLicense().MaxCaptureServiceProcessingThreads;
			/// <summary>
			/// These defaults of 1 remain whenever a key is absent, fails to parse, or Init returns
			/// early because the XML is unreadable.
			/// </summary>
			private int _maxImageSplitThreads = 1;
			private int _maxOcrThreads = 1;
			private int _maxQCardThreads = 1;
			private bool _splitProcessing;
            private bool _advancedImagePreparationEnabled;
			/// <summary>
			/// Both enum fields start as the enum's zero value until Init reads a defined name.
			/// </summary>
			private Imaging.Barcoding.BarcodeEngineKind _barcodeEngine;
			private Imaging.Barcoding.BarcodeReadingModeKind _barcodeReadingMode;

			/// <summary>
			/// Construction performs storage I/O. Init loads the record, or adds and saves a
			/// default one, before any properties are read.
			/// </summary>
			public OcrSettings()
			{
				xks = new XmlKeyedSection();
				this.Init();
			}

			private void Init()
			{
				this.xks = new XmlKeyedSection();

				// When no record exists, AddNew and SaveSettings store GetXml's output built from
				// the field defaults. The XML parsed next is therefore that default document.
				if (!this.xks.LoadByPrimaryKey(sXmlSectionOcrSettings))
				{
					this.xks.AddNew();
					this.SaveSettings();
				}

				var xDocument = new XmlDocument();

				// A malformed/corrupt stored XML should not blow up anyone constructing OcrSettings:
				// log it and fall back to the defaults above.
				try
				{
					// LoadXml throws on malformed text and also on an empty payload. Both cases
					// reach the catch below and leave every field at its default.
					xDocument.LoadXml(this.xks.XmlKeyValuePairs);
				}
				catch (Exception ex)
				{
					try
					{
						// Any failure while logging is swallowed as well, so a bad payload never
						// makes the constructor throw.
						LogHelper.Log(new Exception("Could not parse the OcrSettings XML; using default OCR/capture settings until it is re-saved.", ex), TraceEventType.Error, "Capture Service");
					}
					catch
					{
						// If even the logging machinery is unavailable, just keep the defaults.
					}

					return;
				}

				// The indexer returns the first child element with this name, or null.
				// bool.TryParse ignores case, so it reads back the "True"/"False" text that GetXml
				// writes.
				XmlElement node = xDocument.DocumentElement[sXmlKeyStoreOcrInDb];

				if (node != null)
				{
					bool bValue;

					if (bool.TryParse(node.InnerText, out bValue))
					{
						this.StoreOcrInDatabase = bValue;
					}
				}

                node = xDocument.DocumentElement[sXmlKeyOcrAndRotateEnabled];

                if (node != null)
                {
                    bool bValue;

                    if (bool.TryParse(node.InnerText, out bValue))
                    {
                        this.OcrAndRotateEnabled = bValue;
                    }
                }

				// The three thread counts go through their setters in this order: split, then OCR,
				// then QCard. Each setter caps against the counts already held. Example with a
				// licence total of 10 and stored values 8, 5, 5: split gets 10-1-1=8, OCR gets
				// 10-8-1=1, and QCard gets 10-8-1=1.
				node = xDocument.DocumentElement[sXmlKeyMaxImageSplitThreads];

				if (node != null)
				{
					int iValue;

					if (int.TryParse(node.InnerText, out iValue))
					{
						this.MaxImageSplitThreads = iValue;
					}
				}

				node = xDocument.DocumentElement[sXmlKeyMaxOcrThreads];

				if (node != null)
				{
					int iValue;

					if (int.TryParse(node.InnerText, out iValue))
					{
						this.MaxOcrThreads = iValue;
					}
				}

				node = xDocument.DocumentElement[sXmlKeyMaxQCardThreads];

				if (node != null)
				{
					int iValue;

					if (int.TryParse(node.InnerText, out iValue))
					{
						this.MaxQCardThreads = iValue;
					}
				}

				node = xDocument.DocumentElement[sXmlKeySplitProcessingEnabled];

				if (node != null)
				{
					bool bValue;

					if (bool.TryParse(node.InnerText, out bValue))
					{
						this.SplitProcessing = bValue;
					}
				}

				// Advanced image preparation replaces the older BitonalReductionAlgorithm setting:
				//  - new key present: use it wholesale.
				//  - old key present, new key absent: map old algorithm 0 to false and >0 to true.
				node = xDocument.DocumentElement[sXmlKeyAdvancedImagePreparationEnabled];

				if (node != null)
				{
					bool bValue;

					if (bool.TryParse(node.InnerText, out bValue))
					{
						this.AdvancedImagePreparationEnabled = bValue;
					}
				}
				else
				{
					// The old key is consulted only when the new element is absent. A present but
					// unparsable new value does not fall back to it. Old algorithm 2 maps to true,
					// while 0 or a negative number maps to false.
					node = xDocument.DocumentElement[sXmlKeyBitonalReductionAlgorithm];

					if (node != null)
					{
						int iValue;

						if (int.TryParse(node.InnerText, out iValue))
						{
							this.AdvancedImagePreparationEnabled = iValue > 0;
						}
					}
				}

				// An unrecognized or out-of-range value never throws; it just keeps the default like an absent key.
				node = xDocument.DocumentElement[sXmlKeyBarcodeEngine];

				Imaging.Barcoding.BarcodeEngineKind barcodeEngineValue;

				// Enum.TryParse also accepts numeric text such as "7" even when no member has that
				// value. The IsDefined check rejects such values and keeps the default. Name
				// matching ignores case.
				if (node != null && Enum.TryParse<Imaging.Barcoding.BarcodeEngineKind>(node.InnerText, true, out barcodeEngineValue) && Enum.IsDefined(typeof(Imaging.Barcoding.BarcodeEngineKind), barcodeEngineValue))
				{
					this.BarcodeEngine = barcodeEngineValue;
				}

				node = xDocument.DocumentElement[sXmlKeyBarcodeReadingMode];

				Imaging.Barcoding.BarcodeReadingModeKind barcodeReadingModeValue;

				if (node != null && Enum.TryParse<Imaging.Barcoding.BarcodeReadingModeKind>(node.InnerText, true, out barcodeReadingModeValue) && Enum.IsDefined(typeof(Imaging.Barcoding.BarcodeReadingModeKind), barcodeReadingModeValue))
				{
					this.BarcodeReadingMode = barcodeReadingModeValue;
				}
			}

			/// <summary>
			/// Writes every key in a fixed order and reads values through the getters, so the
			/// thread counts stored are the clamped ones. Enums are written by name, which Init's
			/// Enum.TryParse reads back.
			/// </summary>
			private string GetXml()
			{
				System.Xml.XmlDocument doc = new XmlDocument();
				System.Xml.XmlNode node = doc.CreateNode(XmlNodeType.Element, sXmlSectionOcrSettings, "");
				doc.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyStoreOcrInDb, "");
				node.InnerText = this.StoreOcrInDatabase.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOcrAndRotateEnabled, "");
				node.InnerText = this.OcrAndRotateEnabled.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyMaxImageSplitThreads, "");
				node.InnerText = this.MaxImageSplitThreads.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyMaxOcrThreads, "");
				node.InnerText = this.MaxOcrThreads.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyMaxQCardThreads, "");
				node.InnerText = this.MaxQCardThreads.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeySplitProcessingEnabled, "");
				node.InnerText = this.SplitProcessing.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyAdvancedImagePreparationEnabled, "");
				node.InnerText = this.AdvancedImagePreparationEnabled.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyBarcodeEngine, "");
				node.InnerText = this.BarcodeEngine.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyBarcodeReadingMode, "");
				node.InnerText = this.BarcodeReadingMode.ToString();
				doc.DocumentElement.AppendChild(node);

				return doc.OuterXml;
			}

			//  Public methods
			public void SaveSettings()
			{
				// Replaces the whole payload, so keys this class does not write are dropped.
				this.xks.Id = sXmlSectionOcrSettings;
				this.xks.XmlKeyValuePairs = GetXml();
				this.xks.Save();
			}

			// Properties
			public bool StoreOcrInDatabase
			{
				get { return this._storeOcrInDatabase; }
				set
				{
					this._storeOcrInDatabase = value;
				}
			}

			public bool OcrAndRotateEnabled
			{
				get { return _ocrAndRotateEnabled; }
				set { _ocrAndRotateEnabled = value; }
			}

			public int MaxImageSplitThreads
			{
				// Reads are capped at the licence total even if a larger value was stored under a
				// higher total.
				get { return Math.Min(this._maxImageSplitThreads, this._maxCaptureServiceProcessingThreads); }
				set
				{
					// The value is capped so that it plus the other two raw counts fits the total.
					// Example: total 12, OCR 4, QCard 3 means a request for 9 is stored as 5.
					// There is no lower bound: if the other two already fill the total, the cap is
					// zero or negative and is stored as is.
					if (value > this._maxCaptureServiceProcessingThreads - this._maxOcrThreads - this._maxQCardThreads)
					{
						value = this._maxCaptureServiceProcessingThreads - this._maxOcrThreads - this._maxQCardThreads;
					}

					this._maxImageSplitThreads = Math.Min(value, this._maxCaptureServiceProcessingThreads);
				}
			}

			public int MaxOcrThreads
			{
				get { return Math.Min(this._maxOcrThreads, this._maxCaptureServiceProcessingThreads); }
				set
				{
					// Same rule as MaxImageSplitThreads, measured against the split and QCard
					// counts held at this moment.
					if (value > this._maxCaptureServiceProcessingThreads - this._maxImageSplitThreads - this._maxQCardThreads)
					{
						value = this._maxCaptureServiceProcessingThreads - this._maxImageSplitThreads - this._maxQCardThreads;
					}

					this._maxOcrThreads = Math.Min(value, this._maxCaptureServiceProcessingThreads);
				}
			}

			public int MaxQCardThreads
			{
				get { return Math.Min(this._maxQCardThreads, this._maxCaptureServiceProcessingThreads); }
				set
				{
					// Same rule again, against the split and OCR counts; whichever setter runs
					// last gets the least room.
					if (value > this._maxCaptureServiceProcessingThreads - this._maxImageSplitThreads - this._maxOcrThreads)
					{
						value = this._maxCaptureServiceProcessingThreads - this._maxImageSplitThreads - this._maxOcrThreads;
					}

					this._maxQCardThreads = Math.Min(value, this._maxCaptureServiceProcessingThreads);
				}
			}

			public bool SplitProcessing
			{
				get { return this._splitProcessing; }
				set { this._splitProcessing = value; }
			}

			public bool AdvancedImagePreparationEnabled
			{
				get { return this._advancedImagePreparationEnabled; }
				set { this._advancedImagePreparationEnabled = value; }
			}

			public Imaging.Barcoding.BarcodeEngineKind BarcodeEngine
			{
				get { return this._barcodeEngine; }
				set { this._barcodeEngine = value; }
			}

			public Imaging.Barcoding.BarcodeReadingModeKind BarcodeReadingMode
			{
				get { return this._barcodeReadingMode; }
				set { this._barcodeReadingMode = value; }
			}
		}

		#region Editable mail settings
		public partial class MailSettings
		{
			private const string passPhrase = "{PASSPHRASE-PLACEHOLDER}";
			private const string initVector = "{IV-PLACEHOLDER}"; //  Must have a length of 16

			private const string sXmlKeyFromName = "FromName";
			private const string sXmlKeyFromAddress = "FromAddress";
			private const string sXmlKeyAlwaysUseServerDefinedFromAddress = "AlwaysUseServerDefinedFromAddress";
			private const string sXmlKeySmtpHost = "SmtpHost";
			private const string sXmlKeyUsername = "Username";
			private const string sXmlKeyPassword = "Password";
			private const string sXmlKeyPort = "Port";
			private const string sXmlKeyUseSSL = "UseSSL";
			private const string sXmlKeyUseTLS = "UseTLS";
			private const string sXmlKeyEmailServerType = "EmailServerType";
			private const string sXmlKeyOAuth2Provider = "OAuth2Provider";
			private const string sXmlKeyOAuth2DirectoryId = "OAuth2DirectoryId";
			private const string sXmlKeyOAuth2ApplicationId = "OAuth2ApplicationId";
			private const string sXmlKeyOAuth2ClientSecret = "OAuth2ClientSecret";
			private const string sXmlKeyOAuth2AccessToken = "OAuth2AccessToken";
			private const string sXmlKeyOAuth2RefreshToken = "OAuth2RefreshToken";

			//  Constructor and private methods
			private XmlKeyedSection xks;

			/// <summary>
			/// These initializers are the values used for any optional key missing from storage;
			/// the port defaults to 25.
			/// </summary>
			private bool alwaysUseServerDefinedFromAddress = false;
			private string fromName = "", fromAddress = "", smtpHost = "";
			private int port = 25;
			private string username = "";
			/// <summary>
			/// The server type is kept as the SMTP member's name until Init reads a stored value.
			/// </summary>
			private string passWordEncrypted = "", emailServerType = OutgoingEmailServerType.SMTP.ToString();
			private string oauth2Provider = "", oauth2DirectoryId = "", oauth2ApplicationId = "";
			private string oauth2ClientSecretEncrypted = "";
			private string oauth2AccessTokenEncrypted = "";
			/// <summary>
			/// The two loaded fields snapshot the token ciphertexts as last read or written. The
			/// atomic save compares the current fields against them to tell whether the caller
			/// changed tokens.
			/// </summary>
			private string loadedOAuth2AccessTokenEncrypted = "";
			private string oauth2RefreshTokenEncrypted = "";
			private string loadedOAuth2RefreshTokenEncrypted = "";

			/// <summary>
			/// When no record exists, Init writes the defaults through PersistSettings. That skips
			/// ValidateForSave and the compare-and-swap path.
			/// </summary>
			public MailSettings()
			{
				xks = new XmlKeyedSection();
				this.Init();
			}

			private void Init()
			{
				this.xks = new XmlKeyedSection();

				if (!this.xks.LoadByPrimaryKey(sXmlSectionMailSettings))
				{
					this.xks.AddNew();
					this.PersistSettings();
				}

				var xDocument = new XmlDocument();
				// Unlike OcrSettings, there is no catch here, so a malformed or empty payload
				// throws out of the constructor.
				xDocument.LoadXml(this.xks.XmlKeyValuePairs);

				//  The element names in this document map directly to the properties
				//  in this class...
				this.FromName = xDocument.DocumentElement[sXmlKeyFromName].InnerText;
				this.FromAddress = xDocument.DocumentElement[sXmlKeyFromAddress].InnerText;
				this.SmtpHost = xDocument.DocumentElement[sXmlKeySmtpHost].InnerText;
				this.Username = xDocument.DocumentElement[sXmlKeyUsername].InnerText;
				this.PassWordEncrypted = xDocument.DocumentElement[sXmlKeyPassword].InnerText;
				// A missing Port gives 25. Text that is present but not numeric makes int.Parse
				// throw out of the constructor.
				this.Port = xDocument.DocumentElement[sXmlKeyPort] != null ? int.Parse(xDocument.DocumentElement[sXmlKeyPort].InnerText) : 25;

				//  Some additions later needed these elements to be created...
				try { this.UseSSL = bool.Parse(xDocument.DocumentElement[sXmlKeyUseSSL].InnerText); }
				catch (Exception) { this.UseSSL = false; }

				// Each try/catch turns a missing element (null dereference) or unparsable text
				// into false.
				try { this.UseTLS = bool.Parse(xDocument.DocumentElement[sXmlKeyUseTLS].InnerText); }
				catch (Exception) { this.UseTLS = false; }

				try { this.AlwaysUseServerDefinedFromAddress = bool.Parse(xDocument.DocumentElement[sXmlKeyAlwaysUseServerDefinedFromAddress].InnerText); }
				catch (Exception) { this.AlwaysUseServerDefinedFromAddress = false; }

				// The remaining keys are optional. Each is applied only when its element exists;
				// otherwise the field initializer value stands.
				XmlElement emailServerTypeNode = xDocument.DocumentElement[sXmlKeyEmailServerType];

				if (emailServerTypeNode != null)
				{
					this.EmailServerType = emailServerTypeNode.InnerText;
				}

				XmlElement oauth2ProviderNode = xDocument.DocumentElement[sXmlKeyOAuth2Provider];

				if (oauth2ProviderNode != null)
				{
					this.OAuth2Provider = oauth2ProviderNode.InnerText;
				}

				XmlElement oauth2DirectoryIdNode = xDocument.DocumentElement[sXmlKeyOAuth2DirectoryId];

				if (oauth2DirectoryIdNode != null)
				{
					this.OAuth2DirectoryId = oauth2DirectoryIdNode.InnerText;
				}

				XmlElement oauth2ApplicationIdNode = xDocument.DocumentElement[sXmlKeyOAuth2ApplicationId];

				if (oauth2ApplicationIdNode != null)
				{
					this.OAuth2ApplicationId = oauth2ApplicationIdNode.InnerText;
				}

				// The client secret and tokens are copied verbatim into the ciphertext fields;
				// this code does not decrypt them.
				XmlElement oauth2ClientSecretNode = xDocument.DocumentElement[sXmlKeyOAuth2ClientSecret];

				if (oauth2ClientSecretNode != null)
				{
					this.oauth2ClientSecretEncrypted = oauth2ClientSecretNode.InnerText;
				}

				XmlElement oauth2AccessTokenNode = xDocument.DocumentElement[sXmlKeyOAuth2AccessToken];

				if (oauth2AccessTokenNode != null)
				{
					this.oauth2AccessTokenEncrypted = oauth2AccessTokenNode.InnerText;
				}

				XmlElement oauth2RefreshTokenNode = xDocument.DocumentElement[sXmlKeyOAuth2RefreshToken];

				if (oauth2RefreshTokenNode != null)
				{
					this.oauth2RefreshTokenEncrypted = oauth2RefreshTokenNode.InnerText;
				}

				// Taken after all parsing, so the snapshot matches exactly what storage held when
				// this instance was loaded.
				this.loadedOAuth2AccessTokenEncrypted = this.oauth2AccessTokenEncrypted;
				this.loadedOAuth2RefreshTokenEncrypted = this.oauth2RefreshTokenEncrypted;
			}

			/// <summary>
			/// Writes every mail key, including the three ciphertext fields, in a fixed order.
			/// </summary>
			private string GetXml()
			{
				System.Xml.XmlDocument doc = new XmlDocument();
				System.Xml.XmlNode node = doc.CreateNode(XmlNodeType.Element, sXmlSectionMailSettings, "");
				doc.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyFromName, "");
				node.InnerText = this.FromName;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyFromAddress, "");
				node.InnerText = this.FromAddress;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeySmtpHost, "");
				node.InnerText = this.SmtpHost;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUsername, "");
				node.InnerText = this.Username;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyPassword, "");
				node.InnerText = this.PassWordEncrypted;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyPort, "");
				node.InnerText = this.Port.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUseSSL, "");
				node.InnerText = this.UseSSL.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUseTLS, "");
				node.InnerText = this.UseTLS.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyAlwaysUseServerDefinedFromAddress, "");
				node.InnerText = this.AlwaysUseServerDefinedFromAddress.ToString();
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyEmailServerType, "");
				node.InnerText = this.EmailServerType;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2Provider, "");
				node.InnerText = this.OAuth2Provider;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2DirectoryId, "");
				node.InnerText = this.OAuth2DirectoryId;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2ApplicationId, "");
				node.InnerText = this.OAuth2ApplicationId;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2ClientSecret, "");
				node.InnerText = this.oauth2ClientSecretEncrypted;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2AccessToken, "");
				node.InnerText = this.oauth2AccessTokenEncrypted;
				doc.DocumentElement.AppendChild(node);

				node = doc.CreateNode(XmlNodeType.Element, sXmlKeyOAuth2RefreshToken, "");
				node.InnerText = this.oauth2RefreshTokenEncrypted;
				doc.DocumentElement.AppendChild(node);

				return doc.OuterXml;
			}

			//  Public methods
			public void SaveSettings()
			{
				// Passing null means the caller supplies no expected token generation. One is
				// still derived if this instance changed its tokens.
				this.SaveSettings(null);
			}

			public void SaveSettings(string expectedOAuthTokenGeneration)
			{
				// Validation throws before anything is written. It returns null for OAuth2 or a
				// blank host, and otherwise the port from the endpoint parse.
				int? endpointPort = ValidateForSave(
					this.EmailServerType,
					this.OAuth2Provider,
					this.SmtpHost,
					this.Port);

				OutgoingEmailServerType serverType;

				// The result is ignored because ValidateForSave has already thrown if this parse
				// would fail.
				TryParseNamedEnum(this.EmailServerType, out serverType);

				// ConnectionSecurity is recomputed only for SMTP with a parsed endpoint and both
				// SSL and TLS set. In every other case it keeps its current value.
				if (serverType == OutgoingEmailServerType.SMTP &&
					endpointPort.HasValue &&
					this.UseSSL &&
					this.UseTLS)
				{
					this.ConnectionSecurity = SmtpConnectionSecurityMap.FromFlags(this.UseSSL, this.UseTLS, endpointPort.Value);
				}

				this.PersistSettingsAtomically(expectedOAuthTokenGeneration);
			}

			/// <summary>
			/// Static, so the same rules can be checked without loading a record. The order is:
			/// server type must parse; OAuth2 then requires only a parsable provider; SMTP with a
			/// blank host passes without any port check; otherwise the port range and then the
			/// endpoint must pass.
			/// </summary>
			internal static int? ValidateForSave(
				string emailServerType,
				string oauth2Provider,
				string smtpHost,
				int port)
			{
				if (!TryParseNamedEnum(emailServerType, out OutgoingEmailServerType outboundMode))
				{
					throw new InvalidOperationException("Outgoing email server type must be SMTP or OAuth2.");
				}

				if (outboundMode == OutgoingEmailServerType.OAuth2)
				{
					if (!TryParseNamedEnum(oauth2Provider, out OAuth2ProviderType provider))
					{
						throw new InvalidOperationException("OAuth2 provider must be Azure or Gmail.");
					}

					return null;
				}

				if (string.IsNullOrWhiteSpace(smtpHost))
				{
					return null;
				}

				if (!SmtpConnectionSecurityMap.IsValidPort(port))
				{
					throw new InvalidOperationException("SMTP port must be between 1 and 65535.");
				}

				if (!SmtpConnectionSecurityMap.TryParseEndpoint(
					smtpHost,
					port,
					out _,
					out int endpointPort,
					out string error))
				{
					throw new InvalidOperationException(error);
				}

				return endpointPort;
			}

			/// <summary>
			/// This is a plain overwrite with no concurrency check. Only Init calls it, when the
			/// record is first created.
			/// </summary>
			private void PersistSettings()
			{
				this.xks.Id = sXmlSectionMailSettings;
				this.xks.XmlKeyValuePairs = GetXml();
				this.xks.Save();
			}

			/// <summary>
			/// Tokens count as changed if either ciphertext differs ordinally from the loaded
			/// snapshot. An explicit expected generation always applies. Without one, the loaded
			/// generation is required only when tokens changed, so saving other settings never
			/// fails because of a concurrent token refresh.
			/// </summary>
			private void PersistSettingsAtomically(string expectedOAuthTokenGeneration)
			{
				bool intentionalTokenChange =
					!string.Equals(
						this.oauth2AccessTokenEncrypted,
						this.loadedOAuth2AccessTokenEncrypted,
						StringComparison.Ordinal) ||
					!string.Equals(
						this.oauth2RefreshTokenEncrypted,
						this.loadedOAuth2RefreshTokenEncrypted,
						StringComparison.Ordinal);
				string loadedTokenGeneration = ComputeOAuthTokenGeneration(
					this.loadedOAuth2AccessTokenEncrypted,
					this.loadedOAuth2RefreshTokenEncrypted);

				// Each attempt rereads the stored record, so a retry sees whatever the competing
				// writer stored.
				for (int attempt = 0; attempt < 5; attempt++)
				{
					XmlKeyedSection current = new XmlKeyedSection();

					if (!current.LoadByPrimaryKey(sXmlSectionMailSettings))
					{
						// A record deleted since loading makes the save fail instead of recreating
						// it.
						throw new InvalidOperationException("Mail settings no longer exist.");
					}

					string existingXml = current.XmlKeyValuePairs;
					ReadOAuthTokenCiphertext(
						existingXml,
						out string storedAccessTokenReference,
						out string storedRefreshTokenReference);
					string storedTokenGeneration = ComputeOAuthTokenGeneration(
						storedAccessTokenReference,
						storedRefreshTokenReference);
					string requiredTokenGeneration = expectedOAuthTokenGeneration ??
						(intentionalTokenChange ? loadedTokenGeneration : null);

					if (requiredTokenGeneration != null &&
						!FixedTimeEquals(requiredTokenGeneration, storedTokenGeneration))
					{
						throw new InvalidOperationException(
							"OAuth tokens changed while these settings were open. Reload the settings and try again.");
					}

					// Example: this instance loaded token A and only edited SmtpHost, while
					// another writer stored B. No token change is detected, so B is kept. If this
					// instance had set C instead, the stored generation (from B) would not match
					// the loaded one (from A), and the check above throws.
					string accessTokenReference = intentionalTokenChange
						? this.oauth2AccessTokenEncrypted
						: storedAccessTokenReference;
					string refreshTokenReference = intentionalTokenChange
						? this.oauth2RefreshTokenEncrypted
						: storedRefreshTokenReference;
					string desiredXml = MergeOAuthTokenCiphertext(
						this.GetXml(),
						accessTokenReference,
						refreshTokenReference);
					// What gets written is the merge of the XML read in this attempt with the
					// desired document.
					string mergedXml = MergeKnownSettings(existingXml, desiredXml);

					// The XML read at the start of this attempt is passed as the expected current
					// value. A false result starts the next attempt with a fresh read.
					if (TryCompareAndSwap(existingXml, mergedXml))
					{
						// After a successful write, the token fields and snapshots hold what was
						// stored. A later save from this instance then sees no token change, and
						// xks mirrors the stored payload without a reload.
						this.oauth2AccessTokenEncrypted = accessTokenReference;
						this.oauth2RefreshTokenEncrypted = refreshTokenReference;
						this.loadedOAuth2AccessTokenEncrypted = accessTokenReference;
						this.loadedOAuth2RefreshTokenEncrypted = refreshTokenReference;
						this.xks.XmlKeyValuePairs = mergedXml;

						return;
					}
				}

				// Reached only after five consecutive compare-and-swap attempts have all reported
				// false.
				throw new InvalidOperationException(
					"Mail settings changed repeatedly while they were being saved. Reload and try again.");
			}
		}
		#endregion mail settings
	}
	#endregion
}
