/*
 * Sets up a capture. OnInit reads query-string and posted values to pick the capture type, coding
 * time and queue type. OnLoad's BuildPage then fills the catalog, document type, packet and form
 * dropdowns and rebuilds the field and approval-group controls on every request, so the click
 * handlers can read their posted values. The handlers check those controls with IsAllFieldsValid
 * and AreAllAPGroupSelectionsValid. They then create a QCard, a direct scan, a capture form
 * session, a searchable-document request or a post-scan queue entry, and send the right frame to
 * the next page. Session carries auto-increment counters, overrides, the last posted document type
 * and multi-result lookup choices between requests.
 */
using System; 
using System.Data;
using System.Web; 
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;
using Brettle.Web.NeatUpload;
using Dravobex.NetExt;
using Dravobex.NetExt.IO;
using Dravobex.ContentCentral.WebUI.AppCode;
using EntitySpaces.Interfaces;
using System.Threading; 
using System.Data.Odbc;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public partial class CaptureInput : CaptureBasePage
	{
		public CaptureInput() {}

		#region References

		/// <summary>
		/// One entry per document type field loaded in this request, filled by CreateTemplateFields
		/// or CreateCommonFieldsByPacket inside BuildPage. Its order is the render order in
		/// OutputFields, and IsAllFieldsValid, the auto-increment methods and OnPreRender all walk
		/// it, so it must be filled before any of them run.
		/// </summary>
		private List<CaptureFieldItem> _captureFields = new List<CaptureFieldItem>();
		/// <summary>
		/// Approval process groups for the selected document type, filled by CreateAPGroupFields.
		/// AreAllAPGroupSelectionsValid reads it to turn the posted dropdown choices into process
		/// and user assignments.
		/// </summary>
		private List<APGroupItem> _APGroups = new List<APGroupItem>();
		/// <summary>
		/// Values posted back through the hidden inputs written by CreatePreviousValueHiddenInput,
		/// keyed by field id. When a duplicate-value error is raised and the user resubmits the
		/// same value (plus dependent value), the matching entry here lets the second submit pass.
		/// </summary>
		private Dictionary<Guid, string> previousFieldValues = new Dictionary<Guid, string>();
		/// <summary>
		/// Proposed next auto-increment numbers, keyed by field id, or by global field id when the
		/// field comes from a global field. The dictionary is stored in session and reloaded on
		/// every request, so a number stays shown until a capture consumes it.
		/// </summary>
		private Dictionary<Guid, long> autoIncrementFieldValues = new Dictionary<Guid, long>();
		/// <summary>
		/// Numbers the user typed into auto-increment fields that hit the duplicate check. They are
		/// restored from session only on postback; a first page load removes the session entry, so
		/// an old override never survives a fresh visit.
		/// </summary>
		private Dictionary<Guid, long> autoIncrementOverrideFieldValues = new Dictionary<Guid, long>();
		/// <summary>
		/// Raw posted values of the dynamic field controls, keyed by field id.
		/// MatchFieldsForPriorValues fills it in OnInit, before the controls are rebuilt, so the
		/// values of the previous document type's fields can later be copied into like-named
		/// fields.
		/// </summary>
		private Dictionary<Guid, string> postBackFieldValuesByDocTypeFieldId = new Dictionary<Guid, string>();
		/// <summary>
		/// Document type id posted in this request. OnUnload writes it to session so the next
		/// postback can tell whether the user switched document types.
		/// </summary>
		private Guid? postBackDocTypeId = null;

		/// <summary>
		/// AllowEmptyValues decides whether an empty lookup result may overwrite a field's text,
		/// both for multi-result selections in OnPreRender and for single results in
		/// lbKeyFieldLookup_Click.
		/// </summary>
		private FieldLookupSettings FieldLookupSettings = new FieldLookupSettings();
		private DocPropsSettings DocPropsSettings = new DocPropsSettings();

		private const string sessionPriorDocTypeId = "sessionPriorDocTypeId";
		/// <summary>
		/// Session key holding the view state key that OnInit hands to the base page on postback
		/// before base.OnInit runs.
		/// </summary>
		private const string session_CaptureInputViewStateKey = "session_CaptureInputViewStateKey";

		/// <summary>
		/// True when the posted document type differs from the one saved in session; it is passed
		/// to each field's CreateControl call in OutputFields.
		/// </summary>
		private bool docTypeChanged = false;
		/// <summary>
		/// Field values preset through f1/v1, f2/v2 query pairs, keyed by lower-cased field name so
		/// OutputFields can match them against DocTypeField.Name in any case.
		/// </summary>
		private Dictionary<string, string> qlFields = new Dictionary<string, string>();
		/// <summary>
		/// Set by the clear handler so OnPreRender does not copy prior posted values back into the
		/// fields it has just reset.
		/// </summary>
		private bool isClearEvent = false;

		/// <summary>
		/// Loaded early in OnInit; themes, BuildPage and every fill method dereference it, so
		/// nothing may use it before OnInit has run.
		/// </summary>
		private User currentUser;

		//Custom Attirbutes
		private const string loaCustomAttributeDocType = "loaAttDT";
		/// <summary>
		/// Custom attributes written on the dynamic controls. Handlers that scan tblFields and
		/// tblAPGroups use them to recover which document type, field, group or group member a
		/// control belongs to.
		/// </summary>
		private const string loaCustomAttributeField = "loaAttFld";
		private const string loaCustomAttributeAPGroup = "loaAttApg";
		private const string loaCustomAttributeAPGroupMember = "loaAttApgMember";

		//Dynamic Controls
		private const string loaFldControlPrefix = "loaFldx";
		/// <summary>
		/// Dynamic control IDs are a prefix followed by a GUID in "N" format, 32 hex digits.
		/// MatchFieldsForPriorValues relies on exactly that length when it cuts the field id out of
		/// a posted form key.
		/// </summary>
		private const string loaApgControlPrefix = "loaApgx";
		private const string loaApgMemberControlPrefix = "loaApgMemberx";

		/// <summary>
		/// Validation label IDs are a prefix plus the "N" form of the field or group id;
		/// IsAllFieldsValid and AreAllAPGroupSelectionsValid find the labels again through
		/// FindControl with the same IDs.
		/// </summary>
		private const string loaFldErrorLabelPrefix = "loaErr_";
		private const string loaAgpMemberErrorLabelPrefix = "loaAgpMemberErr_";
		private const string loaUserFldErrorLabelPrefix = "loaUserErr_";

		/// <summary>
		/// Prefix of the hidden inputs that echo a value which failed the duplicate check.
		/// CreatePreviousValueHiddenInput writes them and DoDuplicateValueCheck reads them back
		/// from Request.Form.
		/// </summary>
		private const string loaPreviousFieldValuePrefix = "loaPreviousFieldValue_";

		/// <summary>
		/// Values chosen in the multi-result lookup window, keyed by field id. They arrive once
		/// through session in OnInit and are written into the field controls in OnPreRender.
		/// </summary>
		private Dictionary<Guid, string> _multipleOdbcSelection = new Dictionary<Guid, string>();
		/// <summary>
		/// Starts as direct scan. The ct query value may replace it, then the posted
		/// dropCaptureType value, and BuildPage falls back to the dropdown's selection when the
		/// chosen type is not offered to this user.
		/// </summary>
		private string _captureType = _captureTypeDirectScanKey;
		/// <summary>
		/// Member names are the tokens accepted in the ct query value. Enum.Parse is called without
		/// ignoreCase, so "qcard" parses but "QCard" throws and falls back to directscan. A numeric
		/// string such as "2" also parses, and an undefined number matches no case, leaving the
		/// default.
		/// </summary>
		private enum qlCaptureTypeEnum
		{
			directscan,
			qcard,
			qcardpacket,
			electronic,
			form,
			zonal
		}

		/// <summary>
		/// _codingTime can be changed again by the posted dropdown. _codingTimeOriginal keeps the
		/// value after parsing so IsAllFieldsValid can still see that the page was in post-capture
		/// coding after a handler converts its local coding time.
		/// </summary>
		private QCardCodingTime _codingTime;
		private QCardCodingTime _codingTimeOriginal;
		/// <summary>
		/// Tokens accepted in the cm query value, parsed case-sensitively like the capture type
		/// tokens.
		/// </summary>
		private enum qlCodingMethodEnum
		{
			pre,
			post,
			versatile,
			ocronly,
			captureonly
		}

		private QCardQueueType _queueType;
		/// <summary>
		/// Tokens accepted in the dq query value: personal maps to a user queue and shared to a
		/// catalog queue.
		/// </summary>
		private enum qlQueueTypeEnum
		{
			personal,
			shared
		}

		/// <summary>
		/// These keys are both the dropCaptureType item values and the labels of every capture-type
		/// switch and comparison, so changing one changes the posted value as well as all the
		/// matching logic.
		/// </summary>
		private const string _captureTypeDirectScanKey = "DirectScan";
		private const string _captureTypeDirectScanZonalKey = "Zonal";
		private const string _captureTypeElectronicKey = "Electronic";
		private const string _captureTypeQCardKey = "QCard";
		private const string _captureTypeQCardPacketKey = "QCard Packet";
		private const string _captureTypeQCardChangeDocTypeKey = "Document-Type QCard";
		private const string _captureTypeFormKey = "Form";

		/// <summary>
		/// Pairs a document type field with the IDs of its generated control and error label.
		/// ShowField is true for template fields that are not auto-capture dates, and for every
		/// field of a packet; hidden fields stay in the list so auto-increment and lookups still
		/// see them.
		/// </summary>
		private class CaptureFieldItem
		{
			public DocTypeField DocTypeField;

			public bool ShowField;
			public string WebControlId = "";
			public string labelSmall = "";
			public string ErrorLabelId = "";
		}

		/// <summary>
		/// One approval process group shown as a dropdown of its members, plus the optional user
		/// dropdowns of members whose process starts with a group that routes to a single user.
		/// </summary>
		private class APGroupItem
		{
			public APGroupItem(ApprovalProcessGroup approvalProcessGroup)
			{
				APGroup = approvalProcessGroup;
			}

			public ApprovalProcessGroup APGroup;
			public DropDownList UIList;
			public string ControlId = "";
			public string ErrorControlId = "";
			public List<GroupMember> Members = new List<GroupMember>();

			/// <summary>
			/// UIList and ControlId are only filled when the member's process starts with a group
			/// member using single routing; otherwise UIList stays null and no user choice is
			/// offered.
			/// </summary>
			public class GroupMember
			{
				public GroupMember(ApprovalProcessGroupMember member)
				{
					Member = member;
				}

				public ApprovalProcessGroupMember Member;
				public DropDownList UIList;
				public string ControlId = "";
				public string ErrorControlId = "";
			}

			/// <summary>
			/// Builds a List.Find predicate that matches a member by id; Member.Id must have a
			/// value or the comparison throws.
			/// </summary>
			public static Predicate<GroupMember> FindMemberByIdPredicate(Guid id)
			{
				return delegate(GroupMember groupMember) { return groupMember.Member.Id.Value == id; };
			}
		}

		/// <summary>
		/// The first enabled packet template found in CreateTemplateFields that contains the
		/// selected document type as a non-primary type with LookupFieldValues set;
		/// lbKeyFieldLookup_Click uses it to pull values from the packet's primary document.
		/// </summary>
		private PacketTemplate _packetTemplateForLookup;
		/// <summary>
		/// Set by OutputFields when a visible field gets a key lookup button; BuildPage shows
		/// divKeyFieldLookup only when this is true and the fields table is visible.
		/// </summary>
		private bool _keyFieldShowing = false;
		/// <summary>
		/// Set at the start of the key lookup handler so OnPreRender does not replace looked-up
		/// values with prior posted values.
		/// </summary>
		private bool _lbKeyFieldLookup_Click = false;
		#endregion

		#region Page Events

		/// <summary>
		/// Runs before any control is built. It restores page state, loads the user and theme, then
		/// reads session hand-offs, query-string settings and the posted dropdowns. Form values are
		/// read last, so a postback's dropdown choices win over the query string. BuildPage in
		/// OnLoad depends on the _captureType, _codingTime and _queueType set here.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//NU-2162 Otherwise ControlState will not get restored by the base.OnInit()
			if (IsPostBack && Session[session_CaptureInputViewStateKey] != null)
			{
				this.SetViewStateKeyReservedForLoad((String)Session[session_CaptureInputViewStateKey]);
			}

			base.OnInit(e);

			// Registers the page with the callback manager so asynchronous callbacks can reach it.
			Anthem.Manager.Register(this);

			// Exposes the localized "please wait" text to page script as a global variable,
			// wrapped in single quotes.
			ClientScript.RegisterStartupScript(this.GetType(), "resource_pleaseWait", "var resource_pleaseWait = '" + Resources.LocalizedResources.SR_PleaseWait + "';", true);

			if (IsPostBack)
			{
				// Must run before BuildPage rebuilds the field controls: it reads the raw
				// Request.Form keys of the previous document type's fields.
				MatchFieldsForPriorValues();
			}

			currentUser = myUtil.GetCurrentUser(this);

			#region Themes

			Guid globalTheme = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
			Header.Controls.Add(UITheme.CreateCssLink(globalTheme));

			body.Attributes.Add("onload", "loadTemplates();");
			// Puts the client call that posts the whole page back into a literal, so page script
			// can trigger a full postback.
			this.literalPagePostBack.Text = ClientScript.GetPostBackEventReference(this, "");
			#endregion Themes

			#region QueryString Parameters
			// A one-time hand-off from the multi-result lookup window; removing the session entry
			// right after reading it stops later requests from applying the same selection again.
			if (Session["parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString"] != null)
			{
				_multipleOdbcSelection = (Dictionary<Guid, string>)Session["parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString"];
				Session.Remove("parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString");
			}

			// Unlike the override dictionary, the counters are kept in session for every request,
			// including a first load.
			if (Session["parmCapture_AutoIncrementValues_dict"] != null)
			{
				autoIncrementFieldValues = (Dictionary<Guid, long>)Session["parmCapture_AutoIncrementValues_dict"];
			}

			// Overrides apply only while the user stays on the page through postbacks; a fresh GET
			// discards them.
			if (IsPostBack)
			{
				if (Session["parmCapture_AutoIncrementOverrideValues_dict"] != null)
				{
					autoIncrementOverrideFieldValues = (Dictionary<Guid, long>)Session["parmCapture_AutoIncrementOverrideValues_dict"];
				}
			}
			else
			{
				Session.Remove("parmCapture_AutoIncrementOverrideValues_dict");
			}

			// Maps the ct token to a capture type key. A parse failure falls back to direct scan,
			// while an empty or missing ct leaves _captureType unchanged.
			if (!String.IsNullOrEmpty(Request.QueryString["ct"]))
			{
				qlCaptureTypeEnum qlCaptureType;
				try
				{
					qlCaptureType = (qlCaptureTypeEnum)Enum.Parse(typeof(qlCaptureTypeEnum), Request.QueryString["ct"]);
				}
				catch
				{
					qlCaptureType = qlCaptureTypeEnum.directscan;
				}
				switch (qlCaptureType)
				{
					case qlCaptureTypeEnum.directscan:
						_captureType = _captureTypeDirectScanKey;
						break;
					case qlCaptureTypeEnum.zonal:
						_captureType = _captureTypeDirectScanZonalKey;
						break;
					case qlCaptureTypeEnum.qcard:
						_captureType = _captureTypeQCardKey;
						break;
					case qlCaptureTypeEnum.qcardpacket:
						_captureType = _captureTypeQCardPacketKey;
						break;
					case qlCaptureTypeEnum.electronic:
						_captureType = _captureTypeElectronicKey;
						break;
					case qlCaptureTypeEnum.form:
						_captureType = _captureTypeFormKey;
						break;
				}
			}

			if (!String.IsNullOrEmpty(Request.QueryString["cm"]))
			{
				qlCodingMethodEnum qlCodingMethod;
				try
				{
					qlCodingMethod = (qlCodingMethodEnum)Enum.Parse(typeof(qlCodingMethodEnum), Request.QueryString["cm"]);
				}
				catch
				{
					qlCodingMethod = qlCodingMethodEnum.pre;
				}
				// The post token depends on the capture type already parsed, so ct must be handled
				// before cm. For example ct=directscan&cm=post gives PostCaptureDS, while
				// ct=qcard&cm=post gives PostCapture. Both ocronly and captureonly map to OcrOnly,
				// which the electronic capture type labels as capture only.
				switch (qlCodingMethod)
				{
					case qlCodingMethodEnum.pre:
						_codingTime = QCardCodingTime.PreCapture;
						break;
					case qlCodingMethodEnum.post:
						if (_captureType == _captureTypeDirectScanKey)
						{
							_codingTime = QCardCodingTime.PostCaptureDS;
						}
						else
						{
							_codingTime = QCardCodingTime.PostCapture;
						}
						break;
					case qlCodingMethodEnum.versatile:
						_codingTime = QCardCodingTime.Versatile;
						break;
					case qlCodingMethodEnum.ocronly:
						_codingTime = QCardCodingTime.OcrOnly;
						break;
					case qlCodingMethodEnum.captureonly:
						_codingTime = QCardCodingTime.OcrOnly;
						break;
				}
				// Keeps the query-string coding time; a posted dropdown value below can replace
				// both fields again.
				_codingTimeOriginal = _codingTime;
			}

			if (!String.IsNullOrEmpty(Request.QueryString["dq"]))
			{
				qlQueueTypeEnum qlQueueType;
				try
				{
					qlQueueType = (qlQueueTypeEnum)Enum.Parse(typeof(qlQueueTypeEnum), Request.QueryString["dq"]);
				}
				catch
				{
					qlQueueType = qlQueueTypeEnum.personal;
				}
				switch (qlQueueType)
				{
					case qlQueueTypeEnum.personal:
						_queueType = QCardQueueType.User;
						break;
					case qlQueueTypeEnum.shared:
						_queueType = QCardQueueType.Catalog;
						break;
				}
			}

			// Reads f1/v1, f2/v2, ... until the first missing fN. A pair with an empty vN is
			// skipped, but the loop goes on, so f1=Invoice&v1=42&f2=Name&v2=&f3=Ref&v3=7 presets
			// invoice=42 and ref=7. Two pairs naming the same field make Dictionary.Add throw.
			int queryCount = 1;
			while (Request.QueryString["f" + queryCount.ToString()] != null)
			{
				if (string.IsNullOrEmpty(Request.QueryString["v" + queryCount.ToString()]))
				{
					queryCount++;
					continue;
				}
				qlFields.Add(Server.UrlDecode(Request.QueryString["f" + queryCount.ToString()]).ToLower(), Server.UrlDecode(Request.QueryString["v" + queryCount.ToString()]));
				queryCount++;
			}

			// Only eod=1 checks the end-of-document box; any other value leaves it as it is.
			if (!String.IsNullOrEmpty(Request.QueryString["eod"]))
			{
				if (Request.QueryString["eod"] == "1")
				{
					this.checkEndOfDoc.Checked = true;
				}
			}

			// A positive fpc turns on the fixed page count and sets the count, for example fpc=3
			// gives 3 pages per document. Zero, negative or non-numeric values are ignored.
			if (!String.IsNullOrEmpty(Request.QueryString["fpc"]))
			{
				int fixedPageCount = 0;
				if (int.TryParse(Request.QueryString["fpc"], out fixedPageCount))
				{
					if (fixedPageCount > 0)
					{
						this.checkFixedPageCount.Checked = true;
						this.ignumPagesPerDoc.ValueInt = fixedPageCount;
					}
				}
			}

			// On a first load with execute=1, defines a client function that clicks Continue for
			// direct scan, zonal and form, or Create QCard for QCard and packet capture. It also
			// sets submitCapture for page script.
			if(!IsPostBack && Request.QueryString["execute"] != null && Request.QueryString["execute"] == "1")
			{
				String ctrlClick = 
					"var submitCapture = true; function executeCapture() { ";

				switch(_captureType)
				{
					case _captureTypeDirectScanKey:
					case _captureTypeDirectScanZonalKey:
					case _captureTypeFormKey:
						ctrlClick += 
							"var continueBtn = ig_getWebControlById('" + igwibContinue.ID + "'); continueBtn.click(); } "; 
						break;
					case _captureTypeQCardKey:
					case _captureTypeQCardPacketKey:
						ctrlClick +=
							"var createBtn = ig_getWebControlById('" + igwibCreateQCard.ID + "'); createBtn.click(); } ";
						break;
				}

				ClientScript.RegisterStartupScript(this.GetType(), "executeCapture", ctrlClick, true);
			}

			#endregion QueryString Parameters

			#region Controls

			// Posted dropdown values override the query string because they are applied
			// afterwards.
			if (Request.Form["dropCaptureType"] != null)
			{
				_captureType = Request.Form["dropCaptureType"];
			}

			if (Request.Form["dropCodingTime"] != null)
			{
				// Parsed case-insensitively without a fallback, so a value that is not a
				// QCardCodingTime name throws. The corrections below keep the coding time
				// consistent with the capture type after the user switches types: a QCard gets
				// PostCapture instead of PostCaptureDS, a direct scan gets PostCaptureDS instead
				// of PostCapture, and zonal is forced to PreCapture.
				_codingTime = (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), Request.Form["dropCodingTime"], true);

				if (_captureType == _captureTypeQCardKey && _codingTime == QCardCodingTime.PostCaptureDS)
				{
					_codingTime = QCardCodingTime.PostCapture;
				}
				else if (_captureType == _captureTypeDirectScanKey && _codingTime == QCardCodingTime.PostCapture)
				{
					_codingTime = QCardCodingTime.PostCaptureDS;
				}
				else if (_captureType == _captureTypeDirectScanZonalKey) 
				{
					_codingTime = QCardCodingTime.PreCapture;
				}
				_codingTimeOriginal = _codingTime;
			}

			if (Request.Form["dropQueueType"] != null)
			{
				// Parsed case-insensitively with no fallback, like the coding time.
				_queueType = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), Request.Form["dropQueueType"], true);
			}
			#endregion Controls
        } //OnInit()   

		/// <summary>
		/// Rebuilds the whole page on every request, postbacks included. The field, approval-group
		/// and dropdown controls therefore exist with their posted values before the button and
		/// link handlers run after Load.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			BuildPage();

			// PreCapture is selected first because a form capture's dropdown holds only that item.
			// The real coding time is applied only for other types, where it is among the listed
			// items.
			dropCodingTime.SelectedValue = QCardCodingTime.PreCapture.ToString();

			if (_captureType != _captureTypeFormKey)
			{
				dropCodingTime.SelectedValue = _codingTime.ToString();
			}

			SetHelpButton();

			spanUploadInProgressLabel.Style["display"] = "none";
			// Wires the upload button's client click to a function registered below that reveals
			// the in-progress span while the file uploads.
			igwibUploadDoc.ClientSideEvents.Click = "igwibUploadDoc_Click";

			String igwibUploadDocScript = "";
			igwibUploadDocScript += "function igwibUploadDoc_Click(oButton, oEvent) {\r\n";
				igwibUploadDocScript += "\tvar lblProgress = document.getElementById('" + spanUploadInProgressLabel.ClientID + "');\r\n";
				igwibUploadDocScript += "\tlblProgress.style.display = 'block';\r\n";
			igwibUploadDocScript += "}\r\n";
			this.ClientScript.RegisterClientScriptBlock(this.GetType(), "igwibUploadDoc_Click", igwibUploadDocScript, true);

			// Proposes fresh auto-increment numbers only on a first load with no counters in
			// session; later requests reuse the session numbers through
			// GetAutoIncrementFieldValues in OnPreRender.
			if (!IsPostBack && autoIncrementFieldValues.Count == 0)
			{
				IncrementAutoIncrementFields();
			}

		}//OnLoad()
 
		/// <summary>
		/// Runs after the click handlers. It writes multi-result lookup choices into the fields,
		/// then copies prior posted values into like-named fields, then sets auto-increment fields.
		/// Because that step comes last, it overwrites any copied value in an auto-increment field.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			foreach (CaptureFieldItem captureFieldItem in _captureFields)
			{
				// An empty choice is written only when AllowEmptyValues is set; a non-empty choice
				// always replaces the field text.
				if (_multipleOdbcSelection.ContainsKey(captureFieldItem.DocTypeField.Id.Value))
				{
					if (String.IsNullOrEmpty(_multipleOdbcSelection[captureFieldItem.DocTypeField.Id.Value]))
					{
						if (FieldLookupSettings.AllowEmptyValues)
						{
							captureFieldItem.DocTypeField.WebControl.Text = _multipleOdbcSelection[captureFieldItem.DocTypeField.Id.Value];
						}
					}
					else
					{
						captureFieldItem.DocTypeField.WebControl.Text = _multipleOdbcSelection[captureFieldItem.DocTypeField.Id.Value];
					}
				}
			}

			// Prior values are carried over only when no lookup ran, no lookup choices arrived and
			// the fields were not just cleared, so those actions keep the values they set.
			if (!_lbKeyFieldLookup_Click && _multipleOdbcSelection.Count == 0 && !isClearEvent)
			{
				DisplayPriorValuesForLikeNamedFields();
			}

			GetAutoIncrementFieldValues(); 
		}

		/// <summary>
		/// Stores the posted document type after the response so the next postback can compare
		/// against it. Session.Add replaces an existing entry, and a request that posted no
		/// document type leaves the stored value alone.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);
			if (postBackDocTypeId != null)
			{
				Session.Add(sessionPriorDocTypeId, postBackDocTypeId.Value.ToString("N"));
			}
		}

		/// <summary>
		/// Reads the previous document type from session and the posted one from dropDocTypes, then
		/// keeps every posted dynamic field value by field id. With nothing in session the prior id
		/// is Guid.Empty, so the first postback counts as a change. A key such as "loaFldx" + 32
		/// hex digits + "_clientState" is skipped, and the first key seen for an id wins. A
		/// malformed id throws and the catch keeps whatever was collected so far.
		/// </summary>
		private void MatchFieldsForPriorValues()
		{
			if (IsPostBack)
			{
				try
				{
					Guid priorDocTypeId = Guid.Empty;
					if (Session[sessionPriorDocTypeId] != null)
					{
						priorDocTypeId = new Guid((String)Session[sessionPriorDocTypeId]);
					}
					if (Request.Form["dropDocTypes"] != null)
					{
						postBackDocTypeId = new Guid(Request.Form["dropDocTypes"]);
						docTypeChanged = (postBackDocTypeId != priorDocTypeId);
						foreach (string key in Request.Form.Keys)
						{
							if (key.StartsWith(loaFldControlPrefix))
							{
								Guid docTypeFieldId = new Guid(key.Substring(loaFldControlPrefix.Length, 32));
								if (!postBackFieldValuesByDocTypeFieldId.ContainsKey(docTypeFieldId) && !key.EndsWith("_clientState"))
								{
									postBackFieldValuesByDocTypeFieldId.Add(docTypeFieldId, Request.Form[key]);
								}
							}
						}
					}
				}
				catch
				{ }

			}

		}

		/// <summary>
		/// For each template field, compares it with every field posted in the previous request;
		/// field definitions are loaded once and cached by id. A value is copied when names and
		/// data types match: numeric values are always copied, dates only when both fields use the
		/// same Format, and other data types never. For example, a prior numeric "Amount" fills a
		/// new numeric "Amount".
		/// </summary>
		private void DisplayPriorValuesForLikeNamedFields()
		{
			Dictionary<Guid, DocTypeField> priorDocTypeFields = new Dictionary<Guid, DocTypeField>();
			foreach (CaptureFieldItem captureFieldItem in _captureFields)
			{
				if (captureFieldItem.DocTypeField.TemplateField.Value && postBackFieldValuesByDocTypeFieldId.Count > 0)
				{
					foreach (KeyValuePair<Guid, string> priorDirectField in postBackFieldValuesByDocTypeFieldId)
					{
						DocTypeField docTypeField;

						if (!priorDocTypeFields.ContainsKey(priorDirectField.Key))
						{
							docTypeField = new DocTypeField();
							if (docTypeField.LoadByPrimaryKey(priorDirectField.Key))
							{
								priorDocTypeFields.Add(priorDirectField.Key, docTypeField);
							}
					}
					else
					{
						docTypeField = priorDocTypeFields[priorDirectField.Key];
					}
						if (docTypeField.Name == captureFieldItem.DocTypeField.Name && docTypeField.DataTypeEnum == captureFieldItem.DocTypeField.DataTypeEnum)
						{
							if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
							{
								if (docTypeField.Format == captureFieldItem.DocTypeField.Format)
								{
									captureFieldItem.DocTypeField.WebControl.Text = postBackFieldValuesByDocTypeFieldId[priorDirectField.Key];
								}
							}
							else if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
							{
								captureFieldItem.DocTypeField.WebControl.Text = postBackFieldValuesByDocTypeFieldId[priorDirectField.Key];
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sends the page's help location to the top frame. PostCaptureDS shares its help page with
		/// PostCapture, so direct scan with post-capture coding points at
		/// "User/c_capturing_DirectScan_PostCapture.html". An unknown capture type registers an
		/// empty script.
		/// </summary>
		private void SetHelpButton()
		{
			string sCaptureType = "";
			QCardCodingTime olCaptureOption = _codingTime;
			if (_codingTime == QCardCodingTime.PostCaptureDS)
			{
				olCaptureOption = QCardCodingTime.PostCapture;
			}
			switch (_captureType)
			{
				case _captureTypeElectronicKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_Electronic_" + olCaptureOption.ToString() + ".html';";
					break;
				case _captureTypeQCardKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_QCard_" + olCaptureOption.ToString() + ".html';";
					break;
				case _captureTypeQCardPacketKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_QCardPacket.html';";
					break;
				case _captureTypeQCardChangeDocTypeKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_QCardChangeDocType.html';";
					break;
				case _captureTypeFormKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_pdfforms.html';";
					break;
				case _captureTypeDirectScanKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_DirectScan_" + olCaptureOption.ToString() + ".html';";
					break;
				case _captureTypeDirectScanZonalKey:
					sCaptureType = "window.ccTop.helpLocation = 'User/c_capturing_CustomBarcode.html';";
					break;
			}
			this.ClientScript.RegisterStartupScript(this.GetType(), "setHelp", sCaptureType, true);
		}

		#endregion Page Events

		#region Page Methods

		/// <summary>
		/// Order matters here. Capture types must be listed before the coding time items depend on
		/// _captureType. Catalogs must be filled before document types, which read dropCatalogs,
		/// and document types before forms and fields, which read dropDocTypes. Visibility is set
		/// last from the final capture type and coding time.
		/// </summary>
		private void BuildPage()
		{
			Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.CaptureUISettings captureUISettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.CaptureUISettings();
			bool capturingEnabled = false;

			#region dropCaptureType

			// Each capture type is offered only when its UI setting is on. Packet, form and zonal
			// also need matching data for this user, and zonal is not offered when _edition is
			// Professional.
			if (captureUISettings.CaptureUIShowDirectScan)
			{
				capturingEnabled = true;
				dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_DirectScan").ToString(), _captureTypeDirectScanKey));
			}
			if (captureUISettings.CaptureUIShowQCard)
			{
				capturingEnabled = true;
				dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_QCard").ToString(), _captureTypeQCardKey));
			}
			if (captureUISettings.CaptureUIShowQCardPacket)
			{
				if (PacketTemplateCollection.EnabledTemplatesExistByUserAndPermission(currentUser.Id.Value, "AllowDocAdd"))
				{
					capturingEnabled = true;
					dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_QCardPacket").ToString(), _captureTypeQCardPacketKey));
				}
			}
			if (captureUISettings.CaptureUIShowDocTypeQCard)
			{
				capturingEnabled = true;
				dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_DocTypeQCard").ToString(), _captureTypeQCardChangeDocTypeKey));
			}
			if (captureUISettings.CaptureUIShowElectronic)
			{
				capturingEnabled = true;
				dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_Electronic").ToString(), _captureTypeElectronicKey));
			}
			if (captureUISettings.CaptureUIShowForm)
			{
				if (CatalogCollection.CatalogsExistWhereUserCanAddDocumentsAndCaptureFormsExist(currentUser.Id.Value))
				{
					capturingEnabled = true;
					dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_Form").ToString(), _captureTypeFormKey));
				}
			}
			if (captureUISettings.CaptureUIShowZonal && _edition != ContentCentralEdition.Professional)
			{
				if (CatalogCollection.CatalogsExistWhereUserCanAddDocumentsAndZonalsExist(currentUser.Id.Value))
				{
					capturingEnabled = true;
					dropCaptureType.Items.Add(new ListItem(GetLocalResourceObject("SR_Zonal").ToString(), _captureTypeDirectScanZonalKey));
				}
			}

			// With no capture type available, only the error panel is shown and nothing else is
			// built.
			if (!capturingEnabled)
			{
				panelContent.Visible = false;
				panelError.Visible = true;
				labelError.Text = GetLocalResourceObject("SR_NoCaptureTypes").ToString();
				return;
			}

			// If the requested type is not offered, the dropdown's selection is used instead; with
			// nothing selected a DropDownList reports its first item. So ct=form without usable
			// forms falls back to the first listed type.
			ListItem captureTypeItem = dropCaptureType.Items.FindByValue(_captureType);
			if (captureTypeItem != null)
			{
				dropCaptureType.SelectedValue = _captureType;
			}
			else
			{
				_captureType = dropCaptureType.SelectedValue;
			}
			#endregion dropCaptureType

			#region dropCodingTime
			// Form capture gets only the PreCapture item. Direct scan's post-capture item carries
			// PostCaptureDS, and electronic capture labels the OcrOnly item as capture only.
			dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_PreCaptureCoding").ToString(), QCardCodingTime.PreCapture.ToString()));
			if (_captureType != _captureTypeFormKey)
			{
				if (_captureType == _captureTypeDirectScanKey)
				{
					dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_PostCaptureCoding").ToString(), QCardCodingTime.PostCaptureDS.ToString()));
				}
				else
				{
					dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_PostCaptureCoding").ToString(), QCardCodingTime.PostCapture.ToString()));
				}
				dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_VersatileCoding").ToString(), QCardCodingTime.Versatile.ToString()));
				if (_captureType == _captureTypeElectronicKey)
				{
					dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_CaptureOnly").ToString(), QCardCodingTime.OcrOnly.ToString()));
				}
				else
				{
					dropCodingTime.Items.Add(new ListItem(GetLocalResourceObject("SR_OcrOnly").ToString(), QCardCodingTime.OcrOnly.ToString()));
				}
			}
			#endregion dropCodingTime

			#region dropQueueType
			dropQueueType.Items.Add(new ListItem(GetLocalResourceObject("SR_PersonalQueue").ToString(), QCardQueueType.User.ToString()));
			dropQueueType.Items.Add(new ListItem(GetLocalResourceObject("SR_SharedQueue").ToString(), QCardQueueType.Catalog.ToString()));
			dropQueueType.SelectedValue = _queueType.ToString();

			#endregion dropQueueType

			#region Database Items

			// The page-count box is editable only while the fixed page count is checked;
			// checkFixedPageCount_CheckedChanged keeps it in step on postbacks.
			ignumPagesPerDoc.Enabled = this.checkFixedPageCount.Checked;

			FillCatalogsCombo();
			FillDocTypesCombo();
			FillPacketsCombo();
			FillCaptureFormsCombo();

			// Packet capture shows the fields common to all of the packet's document types; every
			// other type shows the selected document type's template fields. Approval groups are
			// always built from dropDocTypes.
			if (_captureType == _captureTypeQCardPacketKey)
			{
				CreateCommonFieldsByPacket();
			}
			else
			{
				CreateTemplateFields();
			}

			CreateAPGroupFields();

			#endregion Database Items

	    #region Show/Hide Controls

	    // Everything optional is hidden first; the switches below only turn sections on. The
	    // capture-type switch runs after the coding-time switch, so its settings win.
	    HideControls();

			WebImageButton triggerControl = null;
			bool showEODCheckBox = false;

			// Picks the action button and whether the end-of-document box may appear. Only QCard
			// and packet capture offer end-of-document.
			switch (_captureType)
			{
				case _captureTypeDirectScanKey:
				case _captureTypeDirectScanZonalKey:
					showEODCheckBox = false;
					triggerControl = igwibContinue;
					igwibContinue.ToolTip = GetLocalResourceObject("SR_Continue_LaunchDirectScan").ToString();
					break;
				case _captureTypeFormKey:
					showEODCheckBox = false;
					triggerControl = igwibContinue;
					igwibContinue.ToolTip = GetLocalResourceObject("SR_Continue_CreateForm").ToString();
					break;
				case _captureTypeQCardKey:
				case _captureTypeQCardPacketKey:
					showEODCheckBox = true;
					triggerControl = igwibCreateQCard;
					break;
				case _captureTypeQCardChangeDocTypeKey:
					showEODCheckBox = false;
					triggerControl = igwibCreateQCard;
					break;
				case _captureTypeElectronicKey:
					showEODCheckBox = false;
					triggerControl = igwibUploadDoc;

					divFileUploadLabel.Visible = true;
					divFileUploadControl.Visible = true;
					divButtons.Visible = true;
					break;
			}

			divButtons.Visible = true;
			divSelectCodingTimeLabel.Visible = true;
			divSelectCodingTimeCombo.Visible = true;

			// Pre-capture and versatile coding show the field and approval tables only once a
			// document type is selected. Post-capture shows no catalog or document type choice;
			// PostCaptureDS shows both but no fields. OCR-only shows the choices but no fields.
			switch (_codingTime)
			{
				case QCardCodingTime.PreCapture:
					divSelectCatalogLabel.Visible = true;
					divSelectCatalogCombo.Visible = true;
					divSelectDocTypeLabel.Visible = true;
					divSelectDocTypeCombo.Visible = true;
					if (!String.IsNullOrEmpty(dropDocTypes.SelectedValue))
					{
						tblFields.Visible = true;
						tblAPGroups.Visible = true;
						if (tblFields.Rows.Count > 0)
						{
							hrFieldsSeparatorTop.Visible = true;
							hrFieldsSeparatorMiddle.Visible = true;
							hrFieldsSeparatorBottom.Visible = true;
						}
						divFixedPageCountCheckBox.Visible = true;
						divFixedPageCountNumber.Visible = true;
						divEndOfDocCheckBox.Visible = showEODCheckBox;
						triggerControl.Visible = true;
						lbClearTemplateFields.Visible = true;

					}
					break;
				case QCardCodingTime.PostCapture:
					divFixedPageCountCheckBox.Visible = true;
					divFixedPageCountNumber.Visible = true;
					divEndOfDocCheckBox.Visible = showEODCheckBox;
					triggerControl.Visible = true;
					break;
				case QCardCodingTime.PostCaptureDS:
					divSelectCatalogLabel.Visible = true;
					divSelectCatalogCombo.Visible = true;
					divSelectDocTypeLabel.Visible = true;
					divSelectDocTypeCombo.Visible = true;
					divFixedPageCountCheckBox.Visible = true;
					divFixedPageCountNumber.Visible = true;
					divEndOfDocCheckBox.Visible = showEODCheckBox;
					triggerControl.Visible = true;
					break;
				case QCardCodingTime.Versatile:
					divSelectCatalogLabel.Visible = true;
					divSelectCatalogCombo.Visible = true;
					divSelectDocTypeLabel.Visible = true;
					divSelectDocTypeCombo.Visible = true;
					divSelectQueueTypeLabel.Visible = true;
					divSelectQueueTypeCombo.Visible = true;
					if (!String.IsNullOrEmpty(dropDocTypes.SelectedValue))
					{
						tblFields.Visible = true;
						tblAPGroups.Visible = true;
						if (tblFields.Rows.Count > 0)
						{
							hrFieldsSeparatorTop.Visible = true;
							hrFieldsSeparatorMiddle.Visible = true;
							hrFieldsSeparatorBottom.Visible = true;
						}
						divFixedPageCountCheckBox.Visible = true;
						divFixedPageCountNumber.Visible = true;
						divEndOfDocCheckBox.Visible = showEODCheckBox;
						triggerControl.Visible = true;
						lbClearTemplateFields.Visible = true;
					}
					break;
				case QCardCodingTime.OcrOnly:
					divSelectCatalogLabel.Visible = true;
					divSelectCatalogCombo.Visible = true;
					divSelectDocTypeLabel.Visible = true;
					divSelectDocTypeCombo.Visible = true;
					if (!String.IsNullOrEmpty(dropDocTypes.SelectedValue))
					{
						divFixedPageCountCheckBox.Visible = true;
						divFixedPageCountNumber.Visible = true;
						triggerControl.Visible = true;
						divEndOfDocCheckBox.Visible = showEODCheckBox;
					}
					break;
			};

			// Per-capture-type overrides. Electronic shows catalog and document type and never a
			// page count. Form swaps the coding time for a form choice. Zonal and document-type
			// QCard hide all fields. Packet replaces catalog and document type with a packet
			// choice.
			switch (_captureType)
			{

				case _captureTypeElectronicKey:
					divSelectCatalogLabel.Visible = true;
					divSelectCatalogCombo.Visible = true;
					divSelectDocTypeLabel.Visible = true;
					divSelectDocTypeCombo.Visible = true;
					divFixedPageCountCheckBox.Visible = false;
					divFixedPageCountNumber.Visible = false;
					break;

				case _captureTypeFormKey:
					divSelectCodingTimeLabel.Visible = false;
					divSelectCodingTimeCombo.Visible = false;
					divSelectCaptureFormLabel.Visible = true;
					divSelectCaptureFormCombo.Visible = true;
					divSelectQueueTypeLabel.Visible = false;
					divSelectQueueTypeCombo.Visible = false;
					divFixedPageCountCheckBox.Visible = false;
					divFixedPageCountNumber.Visible = false;

					break;
				case _captureTypeDirectScanZonalKey:
					divSelectCodingTimeLabel.Visible = false;
					divSelectCodingTimeCombo.Visible = false;
					tblFields.Visible = false;
					tblAPGroups.Visible = false;
					hrFieldsSeparatorTop.Visible = false;
					hrFieldsSeparatorMiddle.Visible = false;
					hrFieldsSeparatorBottom.Visible = false;
					divFixedPageCountCheckBox.Visible = false;
					divFixedPageCountNumber.Visible = false;
					divEndOfDocCheckBox.Visible = false;
					lbClearTemplateFields.Visible = false;
					break;
				case _captureTypeQCardPacketKey:
					divSelectCodingTimeLabel.Visible = false;
					divSelectCodingTimeCombo.Visible = false;
					divSelectCatalogLabel.Visible = false;
					divSelectCatalogCombo.Visible = false;
					divSelectDocTypeLabel.Visible = false;
					divSelectDocTypeCombo.Visible = false;
					divSelectPacketLabel.Visible = true;
					divSelectPacketCombo.Visible = true;
					divSelectQueueTypeLabel.Visible = false;
					divSelectQueueTypeCombo.Visible = false;
					divFixedPageCountCheckBox.Visible = false;
					divFixedPageCountNumber.Visible = false;

					break;
				case _captureTypeQCardChangeDocTypeKey:
					divSelectCodingTimeLabel.Visible = false;
					divSelectCodingTimeCombo.Visible = false;
					tblFields.Visible = false;
					tblAPGroups.Visible = false;
					hrFieldsSeparatorTop.Visible = false;
					hrFieldsSeparatorMiddle.Visible = false;
					hrFieldsSeparatorBottom.Visible = false;
					divFixedPageCountCheckBox.Visible = false;
					divFixedPageCountNumber.Visible = false;
					divEndOfDocCheckBox.Visible = false;
					lbClearTemplateFields.Visible = false;
					break;
			};
			// The key lookup section needs both a visible key-button field and a visible fields
			// table.
			divKeyFieldLookup.Visible = _keyFieldShowing && tblFields.Visible;


	    #endregion Show/Hide Controls
		}

		/// <summary>
		/// Resets every optional selection section, separator, table and button to hidden so
		/// BuildPage can enable just what the current capture type and coding time need.
		/// </summary>
		private void HideControls()
		{
			#region Selections
			divSelectCodingTimeLabel.Visible = false;
			divSelectCodingTimeCombo.Visible = false;
			divSelectCatalogLabel.Visible = false;
			divSelectCatalogCombo.Visible = false;
			divSelectDocTypeLabel.Visible = false;
			divSelectDocTypeCombo.Visible = false;
			divSelectPacketLabel.Visible = false;
			divSelectPacketCombo.Visible = false;
			divSelectCaptureFormLabel.Visible = false;
			divSelectCaptureFormCombo.Visible = false;
			divSelectQueueTypeLabel.Visible = false;
			divSelectQueueTypeCombo.Visible = false;
			#endregion Selections
 
			#region Controls
			hrFieldsSeparatorTop.Visible = false;
			hrFieldsSeparatorMiddle.Visible = false;
			hrFieldsSeparatorBottom.Visible = false;
			tblFields.Visible = false;
			tblAPGroups.Visible = false;
			divKeyFieldLookup.Visible = false;
			divFixedPageCountCheckBox.Visible = false;
			divFixedPageCountNumber.Visible = false;
			divEndOfDocCheckBox.Visible = false;
			divFileUploadLabel.Visible = false;
			divFileUploadControl.Visible = false;
			divButtons.Visible = false;
			igwibContinue.Visible = false;
			igwibCreateQCard.Visible = false;
			igwibUploadDoc.Visible = false;
			lbClearTemplateFields.Visible = false;
			#endregion Controls
		}

		/// <summary>
		/// Form and zonal capture list only catalogs with capture forms or recognition zones where
		/// the user can add documents; other types list catalogs the user belongs to. The user's
		/// default capture catalog is moved to the top: an empty item is appended, every item
		/// shifts down one, and the default is written at index 0. For example [A, B] plus default
		/// C becomes [C, A, B].
		/// </summary>
		private void FillCatalogsCombo()
		{
			CatalogCollection catalogs = new CatalogCollection();
			switch (_captureType)
			{
				case _captureTypeFormKey:
					catalogs.LoadCatalogsWhereUserCanAddDocumentsAndCaptureFormsExist(currentUser.Id.Value);
					break;

				case _captureTypeDirectScanZonalKey:
					catalogs.LoadCatalogsWhereUserCanAddDocumentsAndRecognitionZonesExist(currentUser.Id.Value);
					break;

				default:
					catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocAdd", false);
					break;
			}

			UserOptions userOptions = new UserOptions();
			bool defaultCatalogExists = currentUser.UserOptions.DefaultCaptureCatalogId.HasValue;
			foreach (Catalog item in catalogs)
			{
				if (defaultCatalogExists)
				{
					if (item.Id.Value == currentUser.UserOptions.DefaultCaptureCatalogId.Value && dropCatalogs.Items.Count > 0)
					{
						dropCatalogs.Items.Add(new ListItem());
						for (int i = dropCatalogs.Items.Count - 1; i > 0; i--)
						{
							dropCatalogs.Items[i].Text = dropCatalogs.Items[i - 1].Text;
							dropCatalogs.Items[i].Value = dropCatalogs.Items[i - 1].Value;
						}
						dropCatalogs.Items[0].Text = item.Name;
						dropCatalogs.Items[0].Value = item.Id.Value.ToString("N");

						continue;
					}
				}
				dropCatalogs.Items.Add(new ListItem(item.Name, item.Id.Value.ToString("N")));
			}

			// The c query value selects a catalog by display name, not by id; a posted value then
			// overrides it.
			if (!String.IsNullOrEmpty(Request.QueryString["c"]))
			{
				string matchText = Server.UrlDecode(Request.QueryString["c"]);
				ListItem catalogListItem = dropCatalogs.Items.FindByText(matchText);
				if (catalogListItem != null)
				{
					dropCatalogs.SelectedIndex = dropCatalogs.Items.IndexOf(catalogListItem);
				}
			}

			if (Request.Form["dropCatalogs"] != null)
			{
				dropCatalogs.SelectedValue = Request.Form["dropCatalogs"];
			}
		}

		/// <summary>
		/// Lists the selected catalog's document types where the user may add documents, with the
		/// user's default for that catalog moved to the top the same way catalogs are. With no
		/// catalog selected the list stays empty.
		/// </summary>
		private void FillDocTypesCombo()
		{
			if (String.IsNullOrEmpty(dropCatalogs.SelectedValue))
				return;

			Guid catalogId = new Guid(dropCatalogs.SelectedValue);
			DocTypeCollection docTypes = new DocTypeCollection();
			docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, currentUser, "AllowDocAdd", false);

			UserDefaultDocType defaultDT = new UserDefaultDocType();
			bool docTypeExists = defaultDT.LoadByCatalog(currentUser.Id.Value, catalogId);
			foreach (DocType docType in docTypes)
			{
				// In OCR-only coding, a document type with any required template field that
				// depends on no other field is hidden, since no field values are entered. The hint
				// label tells the user that some types were left out.
				if (_codingTime == QCardCodingTime.OcrOnly)
				{
					DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
					dtfc.Query.Select(dtfc.Query.RequiredEntry, dtfc.Query.RequiredEntryDependsOnDocTypeFieldId, dtfc.Query.TemplateField);
					dtfc.LoadCaptureFieldsInOrder(docType.Id.Value);
					bool templateFieldRequiredNoDependency = false;
					foreach (DocTypeField dtf in dtfc)
					{
						if (dtf.RequiredEntry.Value && !dtf.RequiredEntryDependsOnDocTypeFieldId.HasValue && dtf.TemplateField.Value)
						{
							templateFieldRequiredNoDependency = true;
							break;
						}
					}
					if (templateFieldRequiredNoDependency)
					{
						labelDocTypesHidden.Visible = true;
						continue;
					}
				}
				// Form capture needs at least one enabled form that is not dynamic submit-only;
				// zonal needs at least one enabled recognition zone. Other types skip these
				// checks.
				if (_captureType == _captureTypeFormKey)
				{
					if (DocTypeCaptureFormCollection.GetNonDynamicEnabledCount(docType.Id.Value) == 0)
					{
						continue;
					}
				}
				else if (_captureType == _captureTypeDirectScanZonalKey)
				{
					if (DocTypeFieldRecognitionZoneCollection.GetEnabledCount(docType.Id.Value) == 0)
					{
						continue;
					}
				}
				if (docTypeExists)
				{
					if (docType.Id.Value == defaultDT.DocTypeId.Value && dropDocTypes.Items.Count > 0)
					{
						dropDocTypes.Items.Add(new ListItem());
						for (int i = dropDocTypes.Items.Count - 1; i > 0; i--)
						{
							dropDocTypes.Items[i].Text = dropDocTypes.Items[i - 1].Text;
							dropDocTypes.Items[i].Value = dropDocTypes.Items[i - 1].Value;
						}
						dropDocTypes.Items[0].Text = docType.Name;
						dropDocTypes.Items[0].Value = docType.Id.Value.ToString("N");

						continue;
					}
				}
				dropDocTypes.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
			}

			// The dt query value selects by document type name; a posted value then overrides it.
			if (!String.IsNullOrEmpty(Request.QueryString["dt"]))
			{
				string matchText = Server.UrlDecode(Request.QueryString["dt"]);
				ListItem docTypeListItem = dropDocTypes.Items.FindByText(matchText);
				if (docTypeListItem != null)
				{
					dropDocTypes.SelectedIndex = dropDocTypes.Items.IndexOf(docTypeListItem);
				}
			}

			if (Request.Form["dropDocTypes"] != null)
			{
				dropDocTypes.SelectedValue = Request.Form["dropDocTypes"];
			}
		}

		/// <summary>
		/// Fills the packet list only for packet capture, with enabled packet templates the user
		/// may add documents to. The pt query value selects by name and a posted value overrides
		/// it.
		/// </summary>
		private void FillPacketsCombo()
		{
			if (_captureType == _captureTypeQCardPacketKey)
			{
				PacketTemplateCollection templates = new PacketTemplateCollection();
				templates.LoadEnabledByUserAndPermissionAndOptionalDocType(currentUser.Id.Value, "AllowDocAdd", null);
				foreach (PacketTemplate item in templates)
				{
					dropPackets.Items.Add(new ListItem(item.Name, item.Id.Value.ToString("N")));
				}

			

				if (!String.IsNullOrEmpty(Request.QueryString["pt"]))
				{
					string matchText = Server.UrlDecode(Request.QueryString["pt"]);
					ListItem docTypeListItem = dropPackets.Items.FindByText(matchText);
					if (docTypeListItem != null)
					{
						dropPackets.SelectedIndex = dropPackets.Items.IndexOf(docTypeListItem);
					}
				}

				if (Request.Form["dropPackets"] != null)
				{
					dropPackets.SelectedValue = Request.Form["dropPackets"];
				}
			}
		}

		/// <summary>
		/// Lists the selected document type's enabled forms, leaving out dynamic submit-only forms.
		/// The form query value selects by name and a posted value overrides it.
		/// </summary>
		private void FillCaptureFormsCombo()
		{
			if (String.IsNullOrEmpty(dropDocTypes.SelectedValue))
				return;

			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);
			DocTypeCaptureFormCollection captureForms = new DocTypeCaptureFormCollection();
			captureForms.LoadEnabledByDocTypeId(docTypeId);
			foreach (DocTypeCaptureForm captureForm in captureForms)
			{
				if (!captureForm.IsDynamicSubmitOnlyForm.Value)
				{
					dropCaptureForms.Items.Add(new ListItem(captureForm.Name, captureForm.Id.Value.ToString("N")));
				}
			}

			if (!String.IsNullOrEmpty(Request.QueryString["form"]))
			{
				string matchText = Server.UrlDecode(Request.QueryString["form"]);
				ListItem docTypeListItem = dropCaptureForms.Items.FindByText(matchText);
				if (docTypeListItem != null)
				{
					dropCaptureForms.SelectedIndex = dropCaptureForms.Items.IndexOf(docTypeListItem);
				}
			}

			if (Request.Form["dropCaptureForms"] != null)
			{
				dropCaptureForms.SelectedValue = Request.Form["dropCaptureForms"];
			}
		}

		/// <summary>
		/// Builds the field list for one document type. It first gathers the fields used as inputs
		/// by enabled non-workflow external lookups, then finds a packet template whose key field
		/// can fill this type. It loads the search, non-line-item fields sorted by template order,
		/// then name. OutputFields gives a key lookup button to the input fields and the packet key
		/// field.
		/// </summary>
		private void CreateTemplateFields()
		{
			if (!dropDocTypes.Visible || String.IsNullOrEmpty(dropDocTypes.SelectedValue))
				return;

			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);

			#region Populate ODBC Input Fields
			DocTypeFieldExternalLookupCollection docTypeFieldExternalLookups = new DocTypeFieldExternalLookupCollection();
			docTypeFieldExternalLookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
			List<Guid> odbcInputFields = new List<Guid>();
			foreach (DocTypeFieldExternalLookup docTypeFieldExternalLookup in docTypeFieldExternalLookups)
			{
				if (docTypeFieldExternalLookup.Enabled.Value)
				{
					foreach (DocTypeFieldExternalLookupItem docTypeFieldExternalLookupItem in docTypeFieldExternalLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
					{
						if (docTypeFieldExternalLookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
						{
							if (!odbcInputFields.Contains(docTypeFieldExternalLookupItem.DocTypeFieldId.Value))
							{
								odbcInputFields.Add(docTypeFieldExternalLookupItem.DocTypeFieldId.Value);
							}
						}
					}
				}
			}
			#endregion Populate ODBC Input Fields

			Guid? packetTemplateKeyField = null;
			PacketTemplateCollection packetTemplates = new PacketTemplateCollection();
			// Only packet templates the user may edit metadata in are considered. The first
			// template that holds this type as a non-primary member with LookupFieldValues set is
			// used, and its key global field is resolved to this type's local field.
			if (packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(currentUser.Id.Value, "AllowDocMetaEdit", docTypeId))
			{
				foreach (PacketTemplate packetTemplate in packetTemplates)
				{
					if (docTypeId != packetTemplate.PrimaryDocTypeId.Value)
					{
						PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
						if (packetTemplateDocType.LoadByPacketTemplateAndDocType(packetTemplate.Id.Value, docTypeId))
						{
							if (packetTemplateDocType.LookupFieldValues.HasValue)
							{
								if (packetTemplateDocType.LookupFieldValues.Value)
								{
									DocTypeField docTypeField = new DocTypeField();
									if (docTypeField.LoadByGlobalField(docTypeId, packetTemplate.KeyDocTypeFieldId.Value))
									{
										packetTemplateKeyField = docTypeField.Id.Value;
									}
									_packetTemplateForLookup = packetTemplate;
									break;
								}
							}
						}
					}
				}
			}

			DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
			docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
			docTypeFields.Sort = string.Format("{0} ASC, {1} ASC",
												SQLHelper.DataViewExpression.EscapeColumnName(DocTypeFieldMetadata.ColumnNames.TemplateFieldOrder),
												SQLHelper.DataViewExpression.EscapeColumnName(DocTypeFieldMetadata.ColumnNames.Name));

			foreach (DocTypeField docTypeField in docTypeFields)
			{
				CaptureFieldItem captureFieldItem = new CaptureFieldItem();
				captureFieldItem.DocTypeField = docTypeField;
				captureFieldItem.DocTypeField.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
				captureFieldItem.WebControlId = loaFldControlPrefix + docTypeField.Id.Value.ToString("N");
				// The label falls back to Name when the field has no display name.
				if (captureFieldItem.DocTypeField.DisplayName != null)
				{
					captureFieldItem.labelSmall = captureFieldItem.DocTypeField.DisplayName;
				}
				else
				{
					captureFieldItem.labelSmall = captureFieldItem.DocTypeField.Name;
				}
				captureFieldItem.ErrorLabelId = loaFldErrorLabelPrefix + docTypeField.Id.Value.ToString("N");
				// Fields that are not template fields, or that are filled automatically with the
				// capture date, stay in _captureFields but are not shown or rendered.
				if (captureFieldItem.DocTypeField.TemplateField.Value)
				{
					if (!captureFieldItem.DocTypeField.AutoCaptureDate.Value)
					{
						captureFieldItem.ShowField = true;
					}
				}
				_captureFields.Add(captureFieldItem);
				// Picks up any echoed value from a previous duplicate warning for this field.
				DoDuplicateValueCheck(docTypeField);
			}
			OutputFields(docTypeId, odbcInputFields, packetTemplateKeyField);
		}

		/// <summary>
		/// Builds fields for a packet. For each global field it counts how many of the packet's
		/// document types contain it as a non-line-item field, and keeps the global fields of the
		/// primary type as candidates. A candidate is shown only when its count equals the number
		/// of document types. With three types, a global field found in all three is shown and one
		/// found in two is not. The key field always comes first.
		/// </summary>
		private void CreateCommonFieldsByPacket()
		{
			Guid packetTemplateId = new Guid(dropPackets.SelectedValue);
			PacketTemplate packetTemplate = new PacketTemplate();
			packetTemplate.LoadByPrimaryKey(packetTemplateId);

			List<Guid> odbcInputFields = new List<Guid>();
			Dictionary<Guid, int> templateFieldsCount = new Dictionary<Guid, int>();
			List<Guid> finalCommonFields = new List<Guid>();
			foreach (PacketTemplateDocType packetTemplateDocType in packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId)
			{
				DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
				docTypeFields.LoadCaptureFieldsInOrder(packetTemplateDocType.DocTypeId.Value);

				foreach (DocTypeField docTypeField in docTypeFields)
				{
					if (!docTypeField.IsLineItem.Value)
					{
						if (docTypeField.GlobalDocTypeFieldId.HasValue)
						{
							if (templateFieldsCount.ContainsKey(docTypeField.GlobalDocTypeFieldId.Value))
							{
								templateFieldsCount[docTypeField.GlobalDocTypeFieldId.Value]++;
							}
							else
							{
								templateFieldsCount.Add(docTypeField.GlobalDocTypeFieldId.Value, 1);
							}
							if (packetTemplateDocType.DocTypeId.Value == packetTemplate.PrimaryDocTypeId.Value)
							{
								finalCommonFields.Add(docTypeField.GlobalDocTypeFieldId.Value);
							}
						}
					}
				}


				// Lookup input fields come from the primary document type's enabled lookups and
				// are recorded as global field ids, matching the global ids used by the packet's
				// controls.
				if (packetTemplateDocType.DocTypeId.Value == packetTemplate.PrimaryDocTypeId.Value)
				{
					DocTypeFieldExternalLookupCollection docTypeFieldExternalLookups = new DocTypeFieldExternalLookupCollection();
					docTypeFieldExternalLookups.LoadNonWorkflowByDocTypeId(packetTemplateDocType.DocTypeId.Value, true);
					odbcInputFields = new List<Guid>();

					foreach (DocTypeFieldExternalLookup docTypeFieldExternalLookup in docTypeFieldExternalLookups)
					{
						if (docTypeFieldExternalLookup.Enabled.Value)
						{
							foreach (DocTypeFieldExternalLookupItem docTypeFieldExternalLookupItem in docTypeFieldExternalLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
							{
								if (docTypeFieldExternalLookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
								{
									if (!odbcInputFields.Contains(docTypeFieldExternalLookupItem.DocTypeFieldId.Value))
									{
										odbcInputFields.Add(docTypeFieldExternalLookupItem.UpToDocTypeFieldByDocTypeFieldId.GlobalDocTypeFieldId.Value);
									}
								}
							}
						}
					}
				}
			}

			#region Key Field
			// The packet's key field is always shown and is added before the common fields, so it
			// renders first.
			DocTypeField keyDocTypeField = packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId;

			CaptureFieldItem captureFieldItem = new CaptureFieldItem();
			captureFieldItem.DocTypeField = keyDocTypeField;
			captureFieldItem.DocTypeField.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
			captureFieldItem.WebControlId = loaFldControlPrefix + keyDocTypeField.Id.Value.ToString("N");
			captureFieldItem.labelSmall = captureFieldItem.DocTypeField.DisplayName;
			captureFieldItem.ErrorLabelId = loaFldErrorLabelPrefix + keyDocTypeField.Id.Value.ToString("N");
			captureFieldItem.ShowField = true;
			_captureFields.Add(captureFieldItem);
			#endregion Key Field

			#region Common Fields

			foreach (Guid finalCommonFieldId in finalCommonFields)
			{
				// The key field is already in the list, so it is skipped here to avoid a second
				// control with the same ID.
				if (finalCommonFieldId == packetTemplate.KeyDocTypeFieldId.Value)
				{
					continue;
				}

				if (templateFieldsCount.ContainsKey(finalCommonFieldId) && templateFieldsCount[finalCommonFieldId] == packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.Count)
				{
					DocTypeField docTypeField = new DocTypeField();
					docTypeField.LoadByPrimaryKey(finalCommonFieldId);

					captureFieldItem = new CaptureFieldItem();
					captureFieldItem.DocTypeField = docTypeField;
					captureFieldItem.DocTypeField.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
					captureFieldItem.WebControlId = loaFldControlPrefix + docTypeField.Id.Value.ToString("N");
					captureFieldItem.labelSmall = captureFieldItem.DocTypeField.DisplayName;
					captureFieldItem.ErrorLabelId = loaFldErrorLabelPrefix + docTypeField.Id.Value.ToString("N");
					captureFieldItem.ShowField = true;
					_captureFields.Add(captureFieldItem);
					DoDuplicateValueCheck(docTypeField);
				}
			}

			#endregion Common Fields

			Guid primaryDocTypeId = packetTemplate.PrimaryDocTypeId.Value;
			Guid? packetTemplateKeyField = null;
			// No packet key field is passed, so only external lookup inputs get a key button in
			// packet capture; the controls are tagged with the primary document type id.
			OutputFields(primaryDocTypeId, odbcInputFields, packetTemplateKeyField);
		}

		/// <summary>
		/// For each approval process group that can be assigned for the selected document type,
		/// adds a label row, a dropdown row and a hidden validation row to tblAPGroups. The group
		/// dropdown posts back on change so CreateAPGroupMemberUserField can add the matching user
		/// list on the next request. The panel is shown only when a group exists.
		/// </summary>
		private void CreateAPGroupFields()
		{
			if (!dropDocTypes.Visible || String.IsNullOrEmpty(dropDocTypes.SelectedValue))
				return;

			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);

			ApprovalProcessGroupCollection apGroupCollection = new ApprovalProcessGroupCollection();
			apGroupCollection.LoadForAssignmentByDocType(docTypeId);

			foreach (ApprovalProcessGroup approvalProcessGroup in apGroupCollection)
			{
				APGroupItem apGroupItem = new APGroupItem(approvalProcessGroup);
				_APGroups.Add(apGroupItem);

				TableRow row = new TableRow();
				TableCell cell = new TableCell();

				apGroupItem.ControlId = loaApgControlPrefix + approvalProcessGroup.Id.Value.ToString("N");
				apGroupItem.ErrorControlId = loaFldErrorLabelPrefix + approvalProcessGroup.Id.Value.ToString("N");

				Label lbl = new Label();
				lbl.Text = Server.HtmlEncode(approvalProcessGroup.Name);
				lbl.CssClass = "labelSmall";
				lbl.ID = apGroupItem.ControlId + "_label";
				cell = new TableCell();
				cell.Controls.Add(lbl);
				row = new TableRow();
				row.Cells.Add(cell);
				tblAPGroups.Rows.Add(row);

				apGroupItem.UIList = new DropDownList();
				DropDownList apDropDownList = apGroupItem.UIList;
				apDropDownList.ID = apGroupItem.ControlId;
				apDropDownList.CssClass = "dropDown";
				apDropDownList.Width = Unit.Percentage(100);
				apDropDownList.AutoPostBack = true;
				apDropDownList.Attributes.Add(loaCustomAttributeDocType, Server.HtmlEncode(docTypeId.ToString("N")));
				apDropDownList.Attributes.Add(loaCustomAttributeAPGroup, Server.HtmlEncode(approvalProcessGroup.Id.Value.ToString("N")));

				ApprovalProcessGroupMemberCollection approvalProcessMembersCollection = new ApprovalProcessGroupMemberCollection();
				approvalProcessMembersCollection.LoadByApprovalProcessGroup(approvalProcessGroup.Id.Value);

				// The blank first entry carries Guid.Empty; AreAllAPGroupSelectionsValid treats it
				// as no choice for required groups, and the clear handler resets to it.
				apDropDownList.Items.Add(new ListItem(String.Empty, Guid.Empty.ToString("N")));
				foreach (ApprovalProcessGroupMember approvalProcessMember in approvalProcessMembersCollection)
				{
					APGroupItem.GroupMember apGroupMemberItem = new APGroupItem.GroupMember(approvalProcessMember);
					apGroupItem.Members.Add(apGroupMemberItem);

					apDropDownList.Items.Add(new ListItem(approvalProcessMember.UpToApprovalProcessByApprovalProcessId.Name, approvalProcessMember.Id.Value.ToString("N")));

					ApprovalProcessMember apm = new ApprovalProcessMember();
					apm.LoadStartingMemberByApprovalProcess(approvalProcessMember.ApprovalProcessId.Value);
					// A user dropdown is prepared only when the member's approval process starts
					// with a group using single routing, so the capturer can pick that one user.
					// It is added to the table later, and only if this member is the posted
					// choice.
					if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group && apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
					{
						apGroupMemberItem.ControlId = loaApgMemberControlPrefix + approvalProcessGroup.Id.Value.ToString("N") + apm.Id.Value.ToString("N");
						apGroupMemberItem.ErrorControlId = loaAgpMemberErrorLabelPrefix + approvalProcessGroup.Id.Value.ToString("N") + apm.Id.Value.ToString("N");

						apGroupMemberItem.UIList = new DropDownList();
						DropDownList apGroupMemberDropDownList = apGroupMemberItem.UIList;
						apGroupMemberDropDownList.ID = apGroupMemberItem.ControlId;
						apGroupMemberDropDownList.CssClass = "dropDown";
						apGroupMemberDropDownList.Width = Unit.Percentage(100);
						apGroupMemberDropDownList.Attributes.Add(loaCustomAttributeAPGroup, Server.HtmlEncode(apGroupItem.APGroup.Id.Value.ToString("N")));
						apGroupMemberDropDownList.Attributes.Add(loaCustomAttributeAPGroupMember, Server.HtmlEncode(apm.Id.Value.ToString("N")));

						GroupMembershipCollection groupMembershipCollection = GroupMembershipCollection.LoadByGroupOrderedByName(apm.GroupId.Value);
						foreach (GroupMembership groupMembership in groupMembershipCollection)
						{
							// Each user is shown as first and last name joined by a space, or as
							// the domain user name when both names are empty.
							string id = (String.IsNullOrEmpty(groupMembership.UpToUserByUserId.FirstName) && String.IsNullOrEmpty(groupMembership.UpToUserByUserId.LastName)) ? groupMembership.UpToUserByUserId.DomainUserName : groupMembership.UpToUserByUserId.FirstName + " " + groupMembership.UpToUserByUserId.LastName;
							apGroupMemberItem.UIList.Items.Add(new ListItem(id, groupMembership.UserId.Value.ToString("N")));
						}
					}
				}

				cell = new TableCell();
				cell.Controls.Add(apDropDownList);
				row = new TableRow();
				row.Cells.Add(cell);
				tblAPGroups.Rows.Add(row);

				cell = new TableCell();
				row = new TableRow();
				Label lblValidation = new Label();
				lblValidation.ID = apGroupItem.ErrorControlId;
				lblValidation.Visible = false;
				cell.Controls.Add(lblValidation);
				row.Cells.Add(cell);
				tblAPGroups.Rows.Add(row);

				
				#region Check for Routing Person
				// Adds the prepared user dropdown right under the group's rows when the posted
				// choice has one.
				CreateAPGroupMemberUserField(apGroupItem);
				#endregion Check for Routing Person
			}

			panelAPGroups.Visible = (apGroupCollection.Count > 0);
		}

		/// <summary>
		/// Reads the group's posted choice straight from Request.Form and finds the member. The
		/// blank entry gives Guid.Empty, which matches no member, so nothing is added. A posted
		/// value that is not a GUID throws. The user list and its hidden validation label are
		/// appended as two rows after the group's rows.
		/// </summary>
		private void CreateAPGroupMemberUserField(CaptureInput.APGroupItem apGroupItem)
		{
			if (Request.Form[apGroupItem.ControlId] != null)
			{
				Guid apGroupMemberId = new Guid(Request.Form[apGroupItem.ControlId]);

				APGroupItem.GroupMember apGroupMemberItem = apGroupItem.Members.Find(APGroupItem.FindMemberByIdPredicate(apGroupMemberId));
				if (apGroupMemberItem != null && apGroupMemberItem.UIList != null)
				{
					TableCell cell = new TableCell();
					cell.Controls.Add(apGroupMemberItem.UIList);
					TableRow row = new TableRow();
					row.Cells.Add(cell);
					tblAPGroups.Rows.Add(row);

					cell = new TableCell();
					row = new TableRow();
					Label lblValidation = new Label();
					lblValidation.ID = apGroupMemberItem.ErrorControlId;
					lblValidation.Visible = false;
					cell.Controls.Add(lblValidation);
					row.Cells.Add(cell);
					tblAPGroups.Rows.Add(row);
				}
			}
		}

		private void listAPGroup_SelectedIndexChanged(object sender, EventArgs e)
		{
			DropDownList list = sender as DropDownList;
		}

		/// <summary>
		/// For a field with duplicate checking, records the hidden input echoed from the last
		/// duplicate warning so IsAllFieldsValid can accept the same value a second time.
		/// </summary>
		private void DoDuplicateValueCheck(DocTypeField dtf)
		{
			if (dtf.CheckForDuplicateValue.Value)
			{
				if (Request.Form[loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N")] != null)
				{
					previousFieldValues.Add(dtf.Id.Value, Request.Form[loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N")]);
				}
			}
		}

		/// <summary>
		/// Shows an auto-increment number in each auto-increment field, keyed by global id for
		/// global fields. An override wins. Next comes a session number that is not below the
		/// field's CurrentValue. Otherwise a new IncrementedValue is taken. For example, session
		/// 105 with CurrentValue 107 takes a new value, while session 108 with CurrentValue 107
		/// shows 108.
		/// </summary>
		private void GetAutoIncrementFieldValues()
		{
			foreach (CaptureFieldItem cfi in _captureFields)
			{
				if (cfi.DocTypeField.AutoIncrement.Value)
				{

					Guid fieldId = cfi.DocTypeField.Id.Value;
					if (cfi.DocTypeField.FromGlobalField)
					{
						fieldId = cfi.DocTypeField.GlobalDocTypeFieldId.Value;
					}
					if (autoIncrementOverrideFieldValues.ContainsKey(fieldId))
					{
						cfi.DocTypeField.WebControl.Text = autoIncrementOverrideFieldValues[fieldId].ToString();
					}
					else if (autoIncrementFieldValues.ContainsKey(fieldId))
					{
						if (autoIncrementFieldValues[fieldId] < cfi.DocTypeField.CurrentValue)
						{
							IncrementAutoIncrementField(cfi);
						}
						else
						{
							cfi.DocTypeField.WebControl.Text = autoIncrementFieldValues[fieldId].ToString();
						}
					}
					else
					{
						IncrementAutoIncrementField(cfi);
					}
				}
			}
		}

		/// <summary>
		/// Drops any override for the field and writes the updated override dictionary back to
		/// session. It then stores the field's IncrementedValue as the counter, shows it, and saves
		/// the counters to session; Session.Add replaces the existing entry.
		/// </summary>
		private void IncrementAutoIncrementField(CaptureFieldItem cfi)
		{
			Guid fieldId = cfi.DocTypeField.Id.Value;
			if (cfi.DocTypeField.FromGlobalField)
			{
				fieldId = cfi.DocTypeField.GlobalDocTypeFieldId.Value;
			}

			if (autoIncrementOverrideFieldValues.ContainsKey(fieldId))
			{
				autoIncrementOverrideFieldValues.Remove(fieldId);
				Session.Add("parmCapture_AutoIncrementOverrideValues_dict", autoIncrementOverrideFieldValues);
			}

			if (!autoIncrementFieldValues.ContainsKey(fieldId))
			{
				autoIncrementFieldValues.Add(fieldId, cfi.DocTypeField.IncrementedValue);
			}
			else
			{
				autoIncrementFieldValues[fieldId] = cfi.DocTypeField.IncrementedValue;
			}
			cfi.DocTypeField.WebControl.Text = autoIncrementFieldValues[fieldId].ToString();

			Session.Add("parmCapture_AutoIncrementValues_dict", autoIncrementFieldValues);
		}

		/// <summary>
		/// Advances every auto-increment field; called on a first load and after a successful
		/// pre-capture or versatile capture.
		/// </summary>
		private void IncrementAutoIncrementFields()
		{
			foreach (CaptureFieldItem cfi in _captureFields)
			{
				if (cfi.DocTypeField.AutoIncrement.Value)
				{
					IncrementAutoIncrementField(cfi);
				}
			}
		}

		/// <summary>
		/// Renders three rows per shown template field that is not an auto-capture date: a label
		/// row with an optional key lookup button, a row with the editor created by the field's web
		/// control, and a hidden validation label row. All three rows take the field's ShowField
		/// visibility, so hidden fields are built but not rendered.
		/// </summary>
		private void OutputFields(Guid docTypeId, List<Guid> odbcInputFields, Guid? packetTemplateKeyFieldId)
		{
			TableRow row = new TableRow();
			TableCell cell = new TableCell();

			foreach (CaptureFieldItem captureFieldItem in _captureFields)
			{
				if (captureFieldItem.DocTypeField.TemplateField.Value)
				{
					if (!captureFieldItem.DocTypeField.AutoCaptureDate.Value)
					{
						row = new TableRow();
						cell = new TableCell();

						if (odbcInputFields.Contains(captureFieldItem.DocTypeField.Id.Value)
							|| (packetTemplateKeyFieldId != null && packetTemplateKeyFieldId.Value == captureFieldItem.DocTypeField.Id.Value)
							)
						{

							// The key button copies its look from the keyImage template. It has
							// both a server click handler and client script that posts back with
							// the target 'lbKeyFieldLookup'.
							ImageButton keyImageButton = new ImageButton();
							keyImageButton.BorderWidth = keyImage.BorderWidth;
							keyImageButton.ID = captureFieldItem.WebControlId + "_keyimage";
							keyImageButton.ImageUrl = keyImage.ImageUrl;
							keyImageButton.Style["margin-bottom"] = "1px";
							keyImageButton.Style["margin-right"] = "2px";
							keyImageButton.Style["vertical-align"] = "middle";
							keyImageButton.ToolTip = keyImage.ToolTip;
							keyImageButton.Click += new ImageClickEventHandler(lbKeyFieldLookup_Click);
							keyImageButton.OnClientClick = "javascript:__doPostBack('lbKeyFieldLookup','')"; 

							if (captureFieldItem.ShowField)
								_keyFieldShowing = true;

							cell.Controls.Add(keyImageButton);
						}

						Label lbl = new Label();
						lbl.Text = Server.HtmlEncode(captureFieldItem.labelSmall);
						lbl.CssClass = "labelSmall";
						lbl.ID = captureFieldItem.WebControlId + "_label";
						cell.Controls.Add(lbl);

						row.Cells.Add(cell);
						row.Visible = captureFieldItem.ShowField;
						tblFields.Rows.Add(row);

						row = new TableRow();
						tblFields.Rows.Add(row);

						cell = new TableCell();
						row.Cells.Add(cell);

						// The editor's ID is the field's WebControlId, which is the ID that
						// MatchFieldsForPriorValues and the duplicate check look for again.
						WebControl CaptureFieldControl = captureFieldItem.DocTypeField.WebControl.CreateControl(this.Page, cell, captureFieldItem.WebControlId, docTypeChanged);
						// The document type and field ids are written as attributes so handlers
						// can map a posted control back to its field by scanning the table cells.
						CaptureFieldControl.Attributes.Add(loaCustomAttributeDocType, Server.HtmlEncode(docTypeId.ToString("N")));
						CaptureFieldControl.Attributes.Add(loaCustomAttributeField, Server.HtmlEncode(captureFieldItem.DocTypeField.Id.Value.ToString("N")));
						CaptureFieldControl.Width = Unit.Percentage(100);
						if (captureFieldItem.DocTypeField.MultiLineText.Value)
						{
							CaptureFieldControl.CssClass = "textBox";
						}

						// Query-string presets match on the field's Name in lower case, not its
						// display name, so f1=Invoice%20Number fills a field named "Invoice
						// Number".
						if (qlFields.ContainsKey(captureFieldItem.DocTypeField.Name.ToLower()))
						{
							captureFieldItem.DocTypeField.WebControl.Text = qlFields[captureFieldItem.DocTypeField.Name.ToLower()];
						}

						row.Visible = captureFieldItem.ShowField;

						cell = new TableCell();
						row = new TableRow();
						Label lblValidation = new Label();
						lblValidation.ID = captureFieldItem.ErrorLabelId;
						lblValidation.Visible = false;
						cell.Controls.Add(lblValidation);
						row.Cells.Add(cell);
						row.Visible = captureFieldItem.ShowField;
						tblFields.Rows.Add(row);
					}
				}
			}
		}

		protected void checkFixedPageCount_CheckedChanged(object sender, EventArgs e)
		{
			ignumPagesPerDoc.Enabled = this.checkFixedPageCount.Checked;
		}

		/// <summary>
		/// Create QCard and Continue both run the same capture action; that action reads the
		/// capture type from the dropdown.
		/// </summary>
		protected void igwibCreateQCard_Click(object sender, ButtonEventArgs e)
		{
			DirectScan_QCard_CaptureForm_Action();
		}

		protected void igwibContinue_Click(object sender, ButtonEventArgs e)
		{
			DirectScan_QCard_CaptureForm_Action();
		}

		/// <summary>
		/// Uploads one file as a new document. It returns quietly when no file was sent or the
		/// coding time does not parse, and returns with error labels shown when fields or approval
		/// groups fail validation. A PDF becomes a searchable-document request. Any other file is
		/// captured at once for pre-capture and OCR-only coding, or placed in the user's post-scan
		/// queue for post-capture and versatile coding.
		/// </summary>
		protected void igwibUploadDoc_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFile1.HasFile)
				return;

			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);
			QCardCodingTime codingTime = QCardCodingTime.PreCapture;
			try
			{
				string selection = dropCodingTime.SelectedValue;
				codingTime = (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), selection, true);
			}
			catch
			{
				return;
			}

			Dictionary<Guid, string> fieldsAndValues;
			bool isAllFieldsValid = IsAllFieldsValid(out fieldsAndValues, codingTime, true, false);

			Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
			Dictionary<Guid, Guid> approvalProcessUsers = new Dictionary<Guid, Guid>();
			bool isAllAPGroupsValid = AreAllAPGroupSelectionsValid(ref approvalProcesses, ref approvalProcessUsers, codingTime);

			if(!isAllFieldsValid || !isAllAPGroupsValid)
				return;

			#region Set AutoCaptureDateTimes
			// Every auto-capture date field is set to the current time in the field's Format,
			// replacing any value.
			DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
			docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
			foreach (DocTypeField docTypeField in docTypeFields)
			{
				if (docTypeField.AutoCaptureDate.Value)
				{
					if (fieldsAndValues.ContainsKey(docTypeField.Id.Value))
					{
						fieldsAndValues[docTypeField.Id.Value] = DateTime.Now.ToString(docTypeField.Format);
					}
					else
					{
						fieldsAndValues.Add(docTypeField.Id.Value, DateTime.Now.ToString(docTypeField.Format));
					}
				}
			}
			#endregion Set AutoCaptureDateTimes

			// The extension test ignores case, so "Scan.PDF" takes the PDF path.
			if (String.Compare(Path.GetExtension(inputFile1.FileName), ".pdf", true) == 0)
			{
				#region PDF file uploaded

				// The queue dropdown is read only for versatile coding; every other coding time
				// uses the user queue.
				QCardQueueType queueType = QCardQueueType.User;
				if (codingTime == QCardCodingTime.Versatile)
				{
					try
					{
						string selection = dropQueueType.SelectedValue;
						queueType = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), selection, true);
					}
					catch
					{
						return;
					}
				}

				// Metadata extraction fills matching fields from the PDF's properties; its
				// failures are swallowed so the upload goes on with the values already entered.
				if( PdfMetadataExtractor.IsPdfFile( inputFile1.FileName ) && inputFile1.FileContent != null )
				{
					try
					{
						// Read the uploaded file into a stream. Use Neatupload to retrieve the file, 
						// because it could be in the temp directory on disk or could be 
						// in a database (depending on Neatupload configuration).
						Stream uploadStream = inputFile1.FileContent;

						Dictionary<string,string> metadata = PdfMetadataExtractor.ExtractMetadata( uploadStream, inputFile1.FileName);
						PdfMetadataExtractor.PopulateMatchingFields( docTypeId, fieldsAndValues, metadata, inputFile1.FileName );
					}
					catch {}
				}

				if( OfficeMetadataExtractor.IsOfficeFile( inputFile1.FileName ) && inputFile1.FileContent != null )
				{
					try
					{
						Dictionary<string, string> metadata = OfficeMetadataExtractor.ExtractMetadata( inputFile1.FileContent, inputFile1.FileName );
						OfficeMetadataExtractor.PopulateMatchingFields( docTypeId, fieldsAndValues, metadata, inputFile1.FileName );
					}
					catch {}
				}

				// Stores the document bytes, fields and approval assignments as a
				// searchable-document request with the CaptureAsIs action, then sends the right
				// frame to the request page with its id.
				MakeSearchable ms = new MakeSearchable();
				ms.AddNew();
				ms.DocTypeId = docTypeId;
				ms.ElectronicCaptureDocumentName = Path.GetFileName(inputFile1.FileName);
				ms.ExistingDocumentId = null;	//this is a new document not an electronic addendum
				ms.FieldsXml = Dravobex.ContentCentral.BusinessObjects.Document.FieldsByIdToXml(fieldsAndValues);
				ms.ApprovalProcessesXml = Dravobex.ContentCentral.BusinessObjects.Document.ApprovalProcessesToXml(approvalProcesses, approvalProcessUsers);
				ms.MakeSearchableActionEnum = MakeSearchableAction.CaptureAsIs;
				ms.UserId = currentUser.Id.Value;
				ms.CodingTimeEnum = codingTime;
				ms.QueueTypeEnum = queueType;

				// Files over int.MaxValue bytes are refused with a localized message that shows
				// the limit formatted "N0", for example "2,147,483,647" in an English culture.
				if (inputFile1.FileContent.Length > int.MaxValue)
					throw new Exception(String.Format(GetLocalResourceObject("SR_MaxDocSize").ToString(), int.MaxValue.ToString("N0")));

				ms.ElectronicCaptureDocument = new Byte[(int)inputFile1.FileContent.Length];

				// Read the uploaded file into a byte[]. Use Neatupload to retrieve the file, 
				// because it could be stored as a temp file on disk or in a database (depending on Neatupload configuration).
				// Note: length was determined above to be at most int.MaxValue therefore cast to int will be safe
				BinaryReader binaryReader = new BinaryReader(inputFile1.FileContent);
				ms.ElectronicCaptureDocument = binaryReader.ReadBytes((int)inputFile1.FileContent.Length);
				binaryReader.Close();
				inputFile1.FileContent.Close();

				ms.Save();

				UrlParams urlParams = new UrlParams("~/Classic/Capture/CaptureMakeSearchable.aspx");
				urlParams["msId"] = ms.Id.Value.ToString("N");

				myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(this, "ccRightFrame", urlParams.Url);

				// Counters advance only for the coding times whose submit took field values, so
				// the next capture shows a fresh number.
				if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
				{
					IncrementAutoIncrementFields();
				}
				#endregion PDF file uploaded
			}
			else
			{
				#region Non-PDF file uploaded
				// Non-PDF files go one of two ways. Pre-capture and OCR-only coding capture the
				// document at once from the upload stream. Post-capture and versatile coding queue
				// the file for later coding.
				switch (codingTime)
				{
					case QCardCodingTime.PreCapture:
					case QCardCodingTime.OcrOnly:
						Document.CaptureElectronicDocument(
							null,
							docTypeId,
							Path.GetFileName(inputFile1.FileName),
							inputFile1.FileContent,
							fieldsAndValues, 
							approvalProcesses, 
							approvalProcessUsers, 
							currentUser,
							HttpContext.Current.Request.UserHostAddress.ToString(),
							null, null, 
							inputFile1.ContentLength,
							WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, false,
							LogEntry.CaptureActionType.CaptureElectronicUpload,
							codingTime, _edition, true, null, null, true, null);
						break;

					case QCardCodingTime.PostCapture:
					case QCardCodingTime.Versatile:
						if (Dravobex.ContentCentral.BusinessObjects.DwgAttributeExtractor.IsDwgFile(inputFile1.FileName) &&
							inputFile1.FileContent != null)
						{
							try
							{
								// Extraction needs a seekable stream, so a forward-only upload
								// stream is copied into memory and rewound first.
								Stream dwgStream = inputFile1.FileContent;
								if (!dwgStream.CanSeek)
								{
									MemoryStream dwgBuffer = new MemoryStream();
									dwgStream.CopyTo(dwgBuffer);
									dwgBuffer.Position = 0;
									dwgStream = dwgBuffer;
								}
								Dictionary<string, string> dwgMetadata = Dravobex.ContentCentral.BusinessObjects.DwgAttributeExtractor.ExtractAttributes(dwgStream);
								Dravobex.ContentCentral.BusinessObjects.DwgAttributeExtractor.PopulateMatchingFields(docTypeId, fieldsAndValues, dwgMetadata);
							}
							catch
							{
								// Attribute extraction must never block the upload.
							}
						}

						// An unparsable queue choice ends the handler before anything is stored.
						QCardQueueType queueType = QCardQueueType.User;
						try
						{
							string selection = dropQueueType.SelectedValue;
							queueType = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), selection, true);
						}
						catch
						{
							return;
						}

						Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders systemFolders = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders();
						string postScanPath = systemFolders.PostScanQueue;
						// Files are queued under a per-user folder named after the domain user
						// name, with invalid path characters replaced by "_", followed by "_" and
						// the user id in hyphenated GUID form. The folder is created when missing.
						postScanPath = Path.Combine(postScanPath, PathUtility.SubstituteInvalidPathChars(currentUser.DomainUserName, "_") + "_" + currentUser.Id.ToString());
						if (!Directory.Exists(postScanPath))
						{
							Directory.CreateDirectory(postScanPath);
						}

						string fileName = Path.GetFileName(Path.GetFileName(inputFile1.FileName));
						// The stored file name may be rebuilt from the document type's file-name
						// rules and the entered field values.
						fileName = Dravobex.ContentCentral.BusinessObjects.DocTypeFileBuildItemCollection.BuildFileName(docTypeId, fieldsAndValues, fileName, null);

						string documentPath =
							Dravobex.ContentCentral.BusinessObjects.FilePath.ConstructFilePath(Path.Combine(postScanPath, fileName), true);

						// The queue record, approval assignments, coding-queue command, file move
						// and thumbnail share one scope. If the move fails, any partial file is
						// deleted and the exception is rethrown, so Complete is skipped.
						using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
						{
							PostScanDocument psd = PostScanDocument.AddDocToPostScanQueue(null, 
								docTypeId, queueType, currentUser.Id.Value, currentUser.Id.Value,
								currentUser.DomainUserName, documentPath, fieldsAndValues, 1, 
								Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, 
								null);

							foreach (KeyValuePair<Guid, Guid> dApprovalProcess in approvalProcesses)
							{
								// A user is passed only when one was picked from the group
								// member's user list.
								Guid? approvalProcessUserId = null;
								if (approvalProcessUsers.ContainsKey(dApprovalProcess.Key))
								{
									approvalProcessUserId = approvalProcessUsers[dApprovalProcess.Key];
								}
								psd.SetApprovalProcess(dApprovalProcess.Key, dApprovalProcess.Value, approvalProcessUserId);
							}
							psd.Save();
							Guid postScanDocId = psd.Id.Value;
							Guid catalogId = psd.UpToDocTypeByDocTypeId.CatalogId.Value;
							Guid docId = psd.DocTypeId.Value;
							string docPath = psd.DocumentPath;
							WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(postScanDocId, catalogId, docId, WorkflowTrigger.TriggerType.CaptureSourceType.ElectronicUpload, docPath, fieldsAndValues, approvalProcesses, approvalProcessUsers, psd.UserId.Value, false, _edition);

							try
							{
								inputFile1.MoveTo(documentPath, MoveToOptions.Overwrite);
							}
							catch
							{
								try
								{
									File.Delete(documentPath);
								}
								catch { }
								throw;
							}

							psd.CreateThumbnail(documentPath);

							scope.Complete();
						}

						// The log entry is written after the scope, and a failed save is swallowed
						// so the upload still reports success.
						LogEntry logEntry = new LogEntry();
						logEntry.AddNew();
						logEntry.Action = LogEntry.CaptureActionType.CaptureElectronicUpload.ToString();
						logEntry.CodingTimeEnum = codingTime;
						logEntry.UserId = currentUser.Id.Value;
						logEntry.DomainUserName = currentUser.DomainUserName;
						logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
						logEntry.DocumentPath = documentPath;
						try
						{
							logEntry.Save();
						}
						catch { }
						break;
				}

				// Closes the upload stream and replaces the right frame with the upload
				// confirmation page.
				inputFile1.FileContent.Close();
				string sConfirmationScript = "window.ccTop.ccRightFrame.location.replace('UploadSuccessful.aspx?makeFrames=1');";
				ClientScript.RegisterStartupScript(this.GetType(), "confirmation", sConfirmationScript, true);

				if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
				{
					IncrementAutoIncrementFields();
				}
				#endregion Non-PDF file uploaded
			}
		}

		/// <summary>
		/// Runs the capture for every type except electronic. Direct scan with post-capture coding
		/// is treated as versatile. Fields and approval groups are validated for all types but
		/// document-type QCard. The handler then creates the QCard records and sends the browser on
		/// to the next step.
		/// </summary>
		private void DirectScan_QCard_CaptureForm_Action()
		{
			string captureType = dropCaptureType.SelectedValue;

			Guid? docTypeId = new Guid(dropDocTypes.SelectedValue);
			QCardCodingTime codingTime = QCardCodingTime.PreCapture;
			try
			{
				string selection = dropCodingTime.SelectedValue;
				codingTime = (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), selection, true);
			}
			catch
			{
				return;
			}

			if (codingTime == QCardCodingTime.PostCaptureDS)
			{
				codingTime = QCardCodingTime.Versatile;
			}

			Dictionary<Guid, string> fieldsAndValues = new Dictionary<Guid, string>();
			Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
			Dictionary<Guid, Guid> approvalProcessUsers = new Dictionary<Guid, Guid>();
			if (captureType != _captureTypeQCardChangeDocTypeKey)
			{
				bool isAllFieldsValid = IsAllFieldsValid(out fieldsAndValues, codingTime, true, (captureType == _captureTypeQCardPacketKey));

				// Zonal capture that fails pre-capture validation is retried as post-capture,
				// which skips field validation, so zonal capture can go on with incomplete fields.
				if (!isAllFieldsValid && captureType == _captureTypeDirectScanZonalKey)
				{
					codingTime = QCardCodingTime.PostCapture;
					isAllFieldsValid = IsAllFieldsValid(out fieldsAndValues, codingTime, true, false);
				}

				bool isAllAPGroupsValid = AreAllAPGroupSelectionsValid(ref approvalProcesses, ref approvalProcessUsers, codingTime);

				if (!isAllFieldsValid || !isAllAPGroupsValid)
				{
					return;
				}
			}

			int fixedPageCount = 0; // 0 is not fixed..any page count
			if (this.checkFixedPageCount.Checked)
			{
				fixedPageCount = ignumPagesPerDoc.ValueInt;
			}

			// Capture source for workflow triggers; document-type QCard and any other type keep
			// the direct scan default.
			WorkflowTrigger.TriggerType.CaptureSourceType o_vCaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.DirectScan;
			switch (captureType)
			{
				case _captureTypeDirectScanKey:
				case _captureTypeDirectScanZonalKey:
					o_vCaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.DirectScan;
					break;
				case _captureTypeQCardKey:
				case _captureTypeQCardPacketKey:
					o_vCaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.QCard;
					break;
				case _captureTypeFormKey:
					o_vCaptureSource = WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission;
					break;
			}

			QCard qcard = new QCard();
			qcard.AddNew();
			QCardCollection qcards = new QCardCollection();
			// A document-type QCard only records a document type change for the user, with no
			// fields.
			if (captureType == _captureTypeQCardChangeDocTypeKey)
			{
				qcard.SetChangeDocTypeAtomic(currentUser.Id.Value, (Guid)docTypeId, false);
				qcard.Save();
			}
			else
			{
				switch (codingTime)
				{
					case QCardCodingTime.PreCapture:
						// A packet gets one pre-capture QCard per document type, with the primary
						// type's card created first, so it is first in qcards and becomes id0 in
						// the redirect. The other types skip the primary to avoid a second card
						// for it.
						if (captureType == _captureTypeQCardPacketKey)
						{
							Guid packetTemplateId = new Guid(dropPackets.SelectedValue);
							PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
							if (packetTemplateDocType.LoadByPrimaryByPacketTemplate(packetTemplateId))
							{
								AttachPacketDocTypeQCard(packetTemplateDocType, ref qcards, fieldsAndValues, approvalProcesses, approvalProcessUsers, o_vCaptureSource);
							}


							PacketTemplateDocTypeCollection packetTemplateDocTypeCollection = new PacketTemplateDocTypeCollection();
							if (packetTemplateDocTypeCollection.LoadByPacketTemplate(packetTemplateId))
							{
								foreach (PacketTemplateDocType packetTemplateDocTypeItem in packetTemplateDocTypeCollection)
								{
									if (packetTemplateDocTypeItem.UpToPacketTemplateByPacketTemplateId.PrimaryDocTypeId == packetTemplateDocTypeItem.DocTypeId.Value)
									{
										continue;
									}

									AttachPacketDocTypeQCard(packetTemplateDocTypeItem, ref qcards, fieldsAndValues, approvalProcesses, approvalProcessUsers, o_vCaptureSource);
								}
							}
						}
						else
						{
							qcard.SetCreatePreCaptureAtomic(null, currentUser.Id.Value, (Guid)docTypeId, fieldsAndValues, approvalProcesses, approvalProcessUsers, fixedPageCount, !checkPerformODBCLookup.Checked, false, o_vCaptureSource, null, null, false);
							qcard.Save();
						}

						break;
					case QCardCodingTime.PostCaptureDS:
					case QCardCodingTime.PostCapture:
						// Post-capture cards carry no field values. Zonal capture also records the
						// document type on the card.
						qcard.SetCreatePostCaptureAtomic(null, currentUser.Id.Value, fixedPageCount, o_vCaptureSource, false);
						if (captureType == _captureTypeDirectScanZonalKey)
						{
							qcard.DocTypeId = (Guid)docTypeId;
						}
						qcard.Save();
						break;
					case QCardCodingTime.Versatile:
						// An unparsable queue choice ends the action without saving the versatile
						// card.
						QCardQueueType queueType = QCardQueueType.User;
						try
						{
							string selection = dropQueueType.SelectedValue;
							queueType = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), selection, true);
						}
						catch
						{
							return;
						}
						qcard.SetCreateVersatileAtomic(null, currentUser.Id.Value, (Guid)docTypeId, queueType, fieldsAndValues, approvalProcesses, approvalProcessUsers, fixedPageCount, !checkPerformODBCLookup.Checked, false, o_vCaptureSource, false);
						qcard.Save();
						break;
					case QCardCodingTime.OcrOnly:
						qcard.SetCreateOcrOnlyAtomic(null, currentUser.Id.Value, (Guid)docTypeId, fixedPageCount, o_vCaptureSource, false);
						qcard.Save();
						break;
				}
			}

			// Redirects by capture type, comparing names case-insensitively. A QCard or
			// document-type QCard opens the card by barcode. A packet lists every card. Direct
			// scan and zonal create a direct scan record and open the scanner. A form opens a new
			// form session.
			if (String.Compare(captureType, _captureTypeQCardKey, true) == 0 || String.Compare(captureType, _captureTypeQCardChangeDocTypeKey, true) == 0)
			{
				#region Redirect To First Capture Page
				UrlParams urlParams = new UrlParams("~/Classic/Actions/ViewQCard.aspx");
				urlParams["id"] = qcard.Barcode;
				if (checkEndOfDoc.Checked)
				{
					urlParams["eod"] = "1";
				}

				myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(this, "ccRightFrame", urlParams.Url);
				#endregion Redirect To First Capture Page
			}
			else if (String.Compare(captureType, _captureTypeQCardPacketKey, true) == 0)
			{
				#region Redirect To First Capture Page
				UrlParams urlParams = new UrlParams("~/Classic/Actions/ViewQCard.aspx");
				urlParams["packet"] = "1";
				if (checkEndOfDoc.Checked)
				{
					urlParams["eod"] = "1";
				}
				// Cards are numbered from zero, so three cards produce id0, id1 and id2.
				for (int i = 0; i < qcards.Count; i++)
				{
					urlParams["id" + i.ToString()] = qcards[i].Barcode;
				}

				myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(this, "ccRightFrame", urlParams.Url);
				#endregion Redirect To First Capture Page
			}
			else if (String.Compare(captureType, _captureTypeDirectScanKey, true) == 0 || String.Compare(captureType, _captureTypeDirectScanZonalKey, true) == 0)
			{
				Dravobex.ContentCentral.BusinessObjects.DirectScan directScan = new Dravobex.ContentCentral.BusinessObjects.DirectScan();
				directScan.AddNew();
				directScan.QCardId = qcard.Id.Value;
				directScan.Save();

				UrlParams urlParams = new UrlParams("~/Classic/Capture/DirectScan.aspx");
				urlParams["scanId"] = directScan.Id.Value.ToString("N");
				// Zonal scanning gets bc=1; plain direct scan gets eod=1.
				if (String.Compare(captureType, _captureTypeDirectScanZonalKey, true) == 0)
				{
					urlParams["bc"] = "1";
				}
				else
				{
					urlParams["eod"] = "1";
				}

				StringBuilder sUpdateFrameLoc = new StringBuilder();
				sUpdateFrameLoc.Append("\r\n<script language='JavaScript' type='text/javascript' defer='defer'>\r\n");
				sUpdateFrameLoc.Append("<!--\r\n");
				sUpdateFrameLoc.Append("\twindow.ccTop.ccRightFrame.location.replace('" + urlParams.Url + "');\r\n");
				sUpdateFrameLoc.Append("// -->\r\n");
				sUpdateFrameLoc.Append("</script>");
				// This overload adds no script tags, so the hand-built tag with defer is written
				// as it is.
				this.ClientScript.RegisterStartupScript(this.GetType(), "UpdateFrameLoc_ccRightFrame", sUpdateFrameLoc.ToString());
			}
			else if (String.Compare(captureType, _captureTypeFormKey, true) == 0)
			{
				CaptureFormSession captureFormSession = new CaptureFormSession();
				captureFormSession.AddNew();
				captureFormSession.DocTypeCaptureFormId = new Guid(dropCaptureForms.SelectedValue);
				captureFormSession.QCardId = qcard.Id.Value;
				DateTime utcNow = DateTime.UtcNow;
				captureFormSession.CreatedUtc = utcNow;
				// The session expires after the form's own multiplier and interval, counted from
				// the same UTC time stored as its creation time.
				captureFormSession.SetExpiration(utcNow, captureFormSession.UpToDocTypeCaptureFormByDocTypeCaptureFormId.ExpirationMultiplier.Value, captureFormSession.UpToDocTypeCaptureFormByDocTypeCaptureFormId.ExpirationIntervalEnum);
				captureFormSession.Save();

				UrlParams urlParams = new UrlParams("~/Classic/Capture/CaptureFormShow.aspx");
				urlParams["id"] = captureFormSession.Id.Value.ToString("N");

				myUtil.ClientScripts.FrameScripts.ReplaceFrameLocationOnLoad(this, "ccRightFrame", urlParams.Url);
			}

			// Counters advance only after pre-capture or versatile capture, where field values
			// were submitted.
			if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
			{
				IncrementAutoIncrementFields();
			}
		}

		/// <summary>
		/// Converts the packet's global field ids to this document type's local fields, keeping a
		/// global id when the type has no field for it. It then saves a pre-capture QCard with no
		/// fixed page count and adds it to the caller's collection.
		/// </summary>
		private void AttachPacketDocTypeQCard(PacketTemplateDocType packetTemplateDocType, ref QCardCollection qcardCollection, Dictionary<Guid, string> dFields, Dictionary<Guid, Guid> dApprovalProcesses, Dictionary<Guid, Guid> dApprovalProcessUsers, WorkflowTrigger.TriggerType.CaptureSourceType captureSource)
		{
			Dictionary<Guid, string> dFieldsByDocType = new Dictionary<Guid, string>();
			foreach (KeyValuePair<Guid, string> dField in dFields)
			{
				DocTypeField dtf = new DocTypeField();
				if (dtf.LoadByGlobalField(packetTemplateDocType.DocTypeId.Value, dField.Key))
				{
					dFieldsByDocType.Add(dtf.Id.Value, dField.Value);
				}
				else
				{
					dFieldsByDocType.Add(dField.Key, dField.Value);
				}

			}
			QCard qCard = new QCard();
			qCard.SetCreatePreCaptureAtomic(null, currentUser.Id.Value, packetTemplateDocType.DocTypeId.Value, dFieldsByDocType, dApprovalProcesses, dApprovalProcessUsers, 0, !checkPerformODBCLookup.Checked, false, captureSource, null, null, false);

			qCard.Save();
			qcardCollection.AttachEntity(qCard);
		}

		/// <summary>
		/// Collects shown field values from the controls in tblFields, keyed by field id, and
		/// validates them. Validation runs only for pre-capture and versatile coding. It covers
		/// input format, closed entry lists, duplicates and dependent requirements. With
		/// validateForSubmit false the format and dependent-requirement checks are skipped. Values
		/// that are not XSS-safe abort with an exception. Field choices are updated only on a valid
		/// submit.
		/// </summary>
		private bool IsAllFieldsValid(out Dictionary<Guid, string> dFieldsAndValues, QCardCodingTime codingTime, bool validateForSubmit, bool isPacket)
		{
			bool isValid = true;
			dFieldsAndValues = new Dictionary<Guid, string>();
			List<DocTypeField> dtfList = new List<DocTypeField>();
			List<Label> lblValidations = new List<Label>();

			Dictionary<Guid, string> dFieldsAndPreValidationValues = new Dictionary<Guid, string>();

			// Outside packet capture, a hidden catalog dropdown means no fields were offered, so
			// the result is valid with no values.
			if (!isPacket && !dropCatalogs.Visible)
			{
				return true;
			}

			DocTypeFieldCollection updateFieldChoicesFields = new DocTypeFieldCollection();

			foreach (TableRow row in tblFields.Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					foreach (Control control in cell.Controls)
					{
						WebControl wc = control as WebControl;
						if (wc != null && wc.Attributes[loaCustomAttributeField] != null)
						{
							// Outside packet capture a control must carry its document type, and
							// the field is matched on document type and id; packet fields are
							// matched on id alone.
							if (isPacket || (!isPacket && wc.Attributes[loaCustomAttributeDocType] != null))
							{
								string correctDocType = "";
								if (!isPacket)
								{
									correctDocType = Server.HtmlDecode(wc.Attributes[loaCustomAttributeDocType]);
								}
								Guid idField = new Guid(Server.HtmlDecode(wc.Attributes[loaCustomAttributeField]));
								CaptureFieldItem captureFieldItem = null;
								foreach (CaptureFieldItem potentialCaptureFieldItem in _captureFields)
								{
									if (!isPacket)
									{
										if (String.Compare(potentialCaptureFieldItem.DocTypeField.DocTypeId.Value.ToString("N"), correctDocType, true) != 0)
										{
											continue;
										}
									}
									if (String.Compare(potentialCaptureFieldItem.DocTypeField.Id.Value.ToString("N"), idField.ToString("N"), true) == 0)
									{
										captureFieldItem = potentialCaptureFieldItem;
										break;
									}
								}


								// Only shown fields are read; hidden ones stay out of the result.
								if (captureFieldItem != null && captureFieldItem.ShowField)
								{
									captureFieldItem.DocTypeField.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
									// Binds the field's wrapper to the posted control so Text
									// returns what the user entered.
									captureFieldItem.DocTypeField.WebControl.SetControl(wc);

									string invalidResponse = "";

									if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
									{
										// The label is hidden first so an earlier error disappears
										// once the field is corrected.
										Label lblValidation = tblFields.FindControl(captureFieldItem.ErrorLabelId) as Label;
										lblValidation.Visible = false;

										// Text is trimmed for text fields, except multi-select
										// entry lists.
										if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Text &&
											!(captureFieldItem.DocTypeField.UseEntryList.GetValueOrDefault() && captureFieldItem.DocTypeField.AllowMultiSelect.GetValueOrDefault()))
										{
											captureFieldItem.DocTypeField.WebControl.Text = captureFieldItem.DocTypeField.WebControl.Text.Trim();
										}

										string fieldText = captureFieldItem.DocTypeField.WebControl.Text;
										if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Text &&
											!(captureFieldItem.DocTypeField.UseEntryList.GetValueOrDefault() && captureFieldItem.DocTypeField.AllowMultiSelect.GetValueOrDefault()))
										{
											fieldText = captureFieldItem.DocTypeField.WebControl.Text.Trim();
										}

										// A blank auto-increment field that allows no override
										// counts as holding the session number for the
										// dependent-requirement check. A counter of 1042 turns ""
										// into "1042".
										if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
										{
											if (captureFieldItem.DocTypeField.AutoIncrement.Value)
											{
												if (!captureFieldItem.DocTypeField.AllowIncrementOverride.Value &&
													String.IsNullOrEmpty(fieldText))
												{
													Guid loadField = (captureFieldItem.DocTypeField.GlobalDocTypeFieldId == null) ? captureFieldItem.DocTypeField.Id.Value : captureFieldItem.DocTypeField.GlobalDocTypeFieldId.Value;
													if (autoIncrementFieldValues.ContainsKey(loadField))
													{
														long autoIncrementedValue = autoIncrementFieldValues[loadField];
														fieldText = autoIncrementedValue.ToString();
													}
												}
											}
										}
										dFieldsAndPreValidationValues.Add(idField, fieldText);

										dtfList.Add(captureFieldItem.DocTypeField);
										lblValidations.Add(lblValidation);

										// Pre-capture validates every field; versatile validates
										// only filled fields. An invalid field moves on to the
										// next control, so it is left out of the returned values.
										if (validateForSubmit)
										{
											if (codingTime == QCardCodingTime.PreCapture || (captureFieldItem.DocTypeField.WebControl.Text != "" && codingTime == QCardCodingTime.Versatile))
											{
												if (!captureFieldItem.DocTypeField.WebControl.IsInputValid(ref invalidResponse, null))
												{
													isValid = false;
													lblValidation.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + invalidResponse + "</span>";
													lblValidation.Visible = true;
													continue;
												}
											}
										}

										List<string> choiceList = captureFieldItem.DocTypeField.GetFieldChoicesAsList(captureFieldItem.DocTypeField.LocalOrSharedFieldChoices);
										// When new entries are not allowed, a non-empty value must
										// be one of the field's choices. When the page started in
										// post-capture coding, the message is also added to the
										// bottom panel.
										if (captureFieldItem.DocTypeField.AllowNewEntry == false && captureFieldItem.DocTypeField.UseEntryList == true)
										{
											if (!choiceList.Contains(fieldText) && fieldText != "")
											{
												isValid = false;

												string returnedText = GetLocalResourceObject("SR_IncorrectValue").ToString();
												lblValidation.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + returnedText + "</span>";
												lblValidation.Visible = true;

												if (_codingTimeOriginal == QCardCodingTime.PostCaptureDS ||
													_codingTimeOriginal == QCardCodingTime.PostCapture)
												{
													this.labelErrorBottom.Text +=
														" " +
														GetLocalResourceObject("SR_FieldColon").ToString() +
														" " +
														captureFieldItem.DocTypeField.Name +
														" - " +
														GetLocalResourceObject("SR_IncorrectValue").ToString() +
														"<br />";
													this.panelErrorBottom.Visible = true;
												}
												continue;
											}
										}

										DocTypeField dtf = captureFieldItem.DocTypeField;
										// A dependent field given as a global field is resolved to
										// this document type's local copy. If there is none, the
										// error is shown and the scan of this cell stops. The
										// dependent value is read from that field's current
										// control text.
										if (dtf.CheckForDuplicateValue.Value)
										{
											string dependentFieldValue = null;
											if (dtf.DuplicateValueDependsOnDocTypeFieldId != null)
											{
												DocTypeField dtfdependentField = new DocTypeField();
												if (dtfdependentField.LoadByPrimaryKey(dtf.DuplicateValueDependsOnDocTypeFieldId.Value))
												{
													if (dtfdependentField.DocTypeId == null)
													{
														Guid globalDocTypeFieldId = dtfdependentField.Id.Value;
														dtfdependentField = new DocTypeField();
														dtfdependentField.LoadByGlobalField(dtf.DocTypeId.Value, globalDocTypeFieldId);

														if (dtfdependentField.Id == null)
														{
															isValid = false;
															lblValidation.Text = "<span class=\"labelError\" style=\"margin-bottom:10px\">" + GetLocalResourceObject("SR_DependantFieldNotOnDocType").ToString();
															lblValidation.Visible = true;
															break;
														}
													}
													WebControl dependentControl = tblFields.FindControl(loaFldControlPrefix + dtfdependentField.Id.Value.ToString("N")) as WebControl;
													if (dependentControl != null)
													{
														if (dependentControl.Attributes[loaCustomAttributeField] != null)
														{
															foreach (CaptureFieldItem cfi in _captureFields)
															{
																if (cfi.DocTypeField.Id.Value == dtfdependentField.Id.Value)
																{
																	dependentFieldValue = cfi.DocTypeField.WebControl.Text;
																	break;
																}
															}
														}
													}
												}
											}

											Guid dtfId = dtf.Id.Value;
											bool isIncrementedTypeDupCheck = false;
											long potentialAutoInc = 0;
											// Auto-increment values are checked against numbers
											// already spent for the field, or for its global
											// field; text that is not a number is not checked. For
											// fields requiring unique values the echoed value is
											// dropped, so resubmitting the same number cannot get
											// past the check.
											if (dtf.AutoIncrement.Value)
											{
												if (long.TryParse(dtf.WebControl.Text, out potentialAutoInc))
												{
													if (dtf.FromGlobalField)
													{
														dtfId = dtf.GlobalDocTypeFieldId.Value;
													}

													if (DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(dtfId, potentialAutoInc, true))
													{
														isIncrementedTypeDupCheck = true;
													}

													if (dtf.RequireUniqueValue.Value)
													{
														if (previousFieldValues.ContainsKey(dtf.Id.Value))
														{
															previousFieldValues.Remove(dtf.Id.Value);
														}
													}
												}
											}

											else if (Dravobex.ContentCentral.BusinessObjects.DocumentFieldCollection.GetExistingValueCount(dtf, dtf.Control.Value, dependentFieldValue, new List<Guid>()) > 0)
											{
												// Other fields count as duplicates when a stored
												// document already holds the same value, with the
												// dependent field's value passed along.
												isIncrementedTypeDupCheck = true;
											}

											// The current value plus the dependent value is echoed
											// in a hidden input. The error is raised unless that
											// same combination was echoed back from the last
											// request, so resubmitting an unchanged value confirms
											// it. For example "A100" with dependent "East" is
											// echoed as "A100East" and passes on the next
											// identical submit.
											if (isIncrementedTypeDupCheck)
											{
												CreatePreviousValueHiddenInput(dtf, dependentFieldValue);

												string fieldValue = dtf.WebControl.Text;
												if (!String.IsNullOrEmpty(dependentFieldValue))
												{
													fieldValue += dependentFieldValue;
												}

												if (!previousFieldValues.ContainsKey(dtf.Id.Value) || previousFieldValues[dtf.Id.Value] != fieldValue)
												{
													isValid = false;
													lblValidation.Text = "<span class=\"labelError\" style=\"margin-bottom:10px\">" + GetLocalResourceObject("SR_DuplicateValue").ToString();
													lblValidation.Visible = true;

													// For auto-increment fields the error adds a link
													// that puts the session number back into the
													// control. The typed number is kept as a session
													// override so the field keeps showing it.
													if (dtf.AutoIncrement.Value)
													{
														lblValidation.Text += "&nbsp;&nbsp;<a href=\"#\" class=\"linkButton\" style=\"font-size:11px\" onclick=\"javascript:setWDIValue('" + captureFieldItem.WebControlId + "', '" + autoIncrementFieldValues[dtfId] + "');this.style.display='none';\">" + GetLocalResourceObject("SR_UseAutoIncrementValue") + "</a>";
														if (autoIncrementOverrideFieldValues.ContainsKey(dtfId))
														{
															autoIncrementOverrideFieldValues[dtfId] = potentialAutoInc;
														}
														else
														{
															autoIncrementOverrideFieldValues.Add(dtfId, potentialAutoInc);
														}
														Session.Add("parmCapture_AutoIncrementOverrideValues_dict", autoIncrementOverrideFieldValues);
													}
													lblValidation.Text += "</span>";
												}
											}
										}
									}


									// A duplicate error does not skip these steps, so the field's
									// value is still added while isValid is false. Blank
									// auto-increment fields that allow no override receive the
									// session number.
									string valueToAdd = captureFieldItem.DocTypeField.WebControl.Text;
									if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
									{
										if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
										{
											if (captureFieldItem.DocTypeField.AutoIncrement.Value)
											{
												if (!captureFieldItem.DocTypeField.AllowIncrementOverride.Value &&
													String.IsNullOrEmpty(valueToAdd))
												{
													Guid loadField = (captureFieldItem.DocTypeField.GlobalDocTypeFieldId == null) ? captureFieldItem.DocTypeField.Id.Value : captureFieldItem.DocTypeField.GlobalDocTypeFieldId.Value;
													if (autoIncrementFieldValues.ContainsKey(loadField))
													{
														long autoIncrementedValue = autoIncrementFieldValues[loadField];
														valueToAdd = autoIncrementedValue.ToString();
													}
												}
											}
										}

									}

									// When the date format uses slashes, dashes in the entered
									// value become slashes.
									if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
									{
										if (captureFieldItem.DocTypeField.Format.Contains("/"))
										{
											if (valueToAdd.Contains("-"))
											{
												valueToAdd = valueToAdd.Replace("-", "/");
											}
										}
									}
									// Numbers are read in the current culture and stored in
									// invariant form. Under German settings "1.234,5" becomes
									// "1234.5"; text that fails to parse is kept as typed.
									if (captureFieldItem.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
									{
										if (!String.IsNullOrEmpty(valueToAdd))
										{
											string origValueToAdd = valueToAdd;
											try
											{
												decimal dTest = decimal.Parse(valueToAdd, NumberStyles.Number, Thread.CurrentThread.CurrentCulture);
												valueToAdd = dTest.ToString(CultureInfo.InvariantCulture);
											}
											catch
											{
												valueToAdd = origValueToAdd;
											}
										}
									}

									// A shown entry-list field contributes an empty value when the
									// fields table is not visible.
									if (captureFieldItem.DocTypeField.UseEntryList.Value &&
										captureFieldItem.ShowField && tblFields.Visible == false)
									{
										valueToAdd = "";
									}

									#region Test for SQL Injections

									if (!BusinessObjects.Security.StringIsXssSafe(valueToAdd))
									{
										throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_PotentiallyUnsafeFieldValues);
									}

									dFieldsAndValues.Add(idField, valueToAdd);

									// Fields are gathered here so UpdateFieldChoices can record
									// new entry-list choices after a valid submit.
									updateFieldChoicesFields.AttachEntity(captureFieldItem.DocTypeField);

									#endregion Test for SQL Injections
								}
							}
						}
					}
				}
			} //end foreach TableRow 

			#region Validate Required
			// Checks dependent requirements only when submitting with pre-capture coding. With no
			// specific trigger value, the field is required whenever the other field has a value.
			// With a trigger value, it is required when the other field equals it, ignoring case.
			// For example, a field tied to Status = "Closed" must be filled when Status is
			// "closed". lblValidations shares dtfList's indexes.
			if (validateForSubmit && codingTime == QCardCodingTime.PreCapture)
			{
				for (int dtfCounter = 0; dtfCounter < dtfList.Count; dtfCounter++)
				{
					DocTypeField dtf = dtfList[dtfCounter];

					if (dtf.RequiredEntryDependsOnDocTypeFieldId != null)
					{
						string dependentFieldValue;
						dFieldsAndPreValidationValues.TryGetValue(dtf.RequiredEntryDependsOnDocTypeFieldId.Value, out dependentFieldValue);
						string currentFieldValue;
						dFieldsAndPreValidationValues.TryGetValue(dtf.Id.Value, out currentFieldValue);

						bool isInvalid = false;
						if (String.IsNullOrEmpty(dtf.RequiredEntryDependsOnValue))
						{
							if (!String.IsNullOrEmpty(dependentFieldValue) && String.IsNullOrEmpty(currentFieldValue))
							{
								isInvalid = true;
							}
						}
						else if (String.Compare(dtf.RequiredEntryDependsOnValue, dependentFieldValue, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							if (String.IsNullOrEmpty(currentFieldValue))
							{
								isInvalid = true;
							}
						}
						if (isInvalid)
						{
							isValid = false;
							string response = GetLocalResourceObject("SR_RequiredEntry").ToString();
							Label lblErrorDependent = lblValidations[dtfCounter];
							lblErrorDependent.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + response + "</span>";
							lblErrorDependent.Visible = true;
							continue;
						}
					}
				}
			}
			#endregion Validate Required

			// New entry-list choices are saved only when a submit passes every check.
			if (validateForSubmit && isValid) { updateFieldChoicesFields.UpdateFieldChoices(); };

			return isValid;
		}

		/// <summary>
		/// Adds a hidden input to the form holding the field's current text plus any dependent
		/// value. Its ID is the prefix that DoDuplicateValueCheck reads on the next postback.
		/// </summary>
		private void CreatePreviousValueHiddenInput(DocTypeField dtf, string dependentFieldValue)
		{
			HtmlInputHidden newPreviousValueHiddenInput = new HtmlInputHidden();
			newPreviousValueHiddenInput.ID = loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N");

			newPreviousValueHiddenInput.Value = dtf.WebControl.Text;
			if (!String.IsNullOrEmpty(dependentFieldValue))
			{
				newPreviousValueHiddenInput.Value += dependentFieldValue;
			}
			Form1.Controls.Add(newPreviousValueHiddenInput);
		}

		/// <summary>
		/// Turns each group's posted choice into a group-to-member entry and, when a user list was
		/// offered and posted, a group-to-user entry. For pre-capture and versatile coding a
		/// required group with no choice or the blank entry gets an error and is skipped. A
		/// non-required group left blank is added with Guid.Empty.
		/// </summary>
		private bool AreAllAPGroupSelectionsValid(ref Dictionary<Guid, Guid> approvalProcesses, ref Dictionary<Guid, Guid> approvalProcessUsers, QCardCodingTime codingTime)
		{
			bool isValid = true;
			foreach (APGroupItem apGroupItem in _APGroups)
			{
				Guid? apGroupMember = null;
				if (Request.Form[apGroupItem.ControlId] != null)
				{
					apGroupMember = new Guid(Request.Form[apGroupItem.ControlId]);
				}

				if (codingTime == QCardCodingTime.PreCapture || codingTime == QCardCodingTime.Versatile)
				{
					if (apGroupItem.APGroup.RequireAssignment.Value)
					{
						if ((apGroupMember.HasValue && apGroupMember.Value == Guid.Empty) || (!apGroupMember.HasValue))
						{
							isValid = false;
							Label lblValidation = tblAPGroups.FindControl(apGroupItem.ErrorControlId) as Label;
							if (lblValidation != null)
							{
								string response = GetLocalResourceObject("SR_RequiredEntry").ToString();
								lblValidation.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + response + "</span>";
								lblValidation.Visible = true;
							}
							continue;
						}
					}
				}

				if (apGroupMember.HasValue)
				{
					approvalProcesses.Add(apGroupItem.APGroup.Id.Value, apGroupMember.Value);

					APGroupItem.GroupMember groupMemberItem = apGroupItem.Members.Find(APGroupItem.FindMemberByIdPredicate(apGroupMember.Value));
					if (groupMemberItem != null && groupMemberItem.UIList != null && Request.Form[groupMemberItem.ControlId] != null)
					{
						approvalProcessUsers.Add(apGroupItem.APGroup.Id.Value, new Guid(Request.Form[groupMemberItem.ControlId]));
					}
				}
			}
			return isValid;
		}

		/// <summary>
		/// Fills fields from external lookups keyed on the entered values. It first copies values
		/// from a matching packet's primary document when one applies, then runs the document
		/// type's lookups. Several results open a selection window; one result is written into the
		/// visible controls. For packets, global ids are converted to primary-type local ids for
		/// the lookup and back afterwards.
		/// </summary>
		protected void lbKeyFieldLookup_Click(object sender, EventArgs e)
		{
			_lbKeyFieldLookup_Click = true;

			string captureType = dropCaptureType.SelectedValue;

			#region Get Entered Data
			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);
			QCardCodingTime codingTime = QCardCodingTime.PreCapture;
			try
			{
				string selection = dropCodingTime.SelectedValue;
				codingTime = (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), selection, true);
			}
			catch
			{
				return;
			}

			if (codingTime == QCardCodingTime.PostCaptureDS)
			{
				codingTime = QCardCodingTime.Versatile;
			}

			Dictionary<Guid, string> fieldsAndValues = new Dictionary<Guid, string>();
			// Collects the entered values without submit validation; the result flag is ignored.
			IsAllFieldsValid(out fieldsAndValues, codingTime, false, (captureType == _captureTypeQCardPacketKey));
			#endregion Get Entered Data

			// When this document type belongs to a packet with key lookup, the packet's primary
			// document is found by the entered key value. Its non-empty fields are copied into
			// like-named fields of this type, except the key field itself, and only into fields
			// already present in the entered values.
			if (_packetTemplateForLookup != null)
			{
				if (_packetTemplateForLookup.es.HasData)
				{
					DocTypeField loadField = new DocTypeField();
					if (loadField.LoadByGlobalField(docTypeId, _packetTemplateForLookup.KeyDocTypeFieldId.Value))
					{
						Document packetKeyDocument = new Document();
						if (fieldsAndValues.ContainsKey(loadField.Id.Value))
						{
							if (!String.IsNullOrEmpty(fieldsAndValues[loadField.Id.Value]))
							{
								if (packetKeyDocument.LoadPrimaryByPacket(new Packet(_packetTemplateForLookup.Id.Value, fieldsAndValues[loadField.Id.Value])))
								{
									foreach (KeyValuePair<string, string> docFieldsAndValues in packetKeyDocument.GetFieldNamesAndValues(DocTypeFieldLineItemType.Both, null))
									{
										if (!String.IsNullOrEmpty(docFieldsAndValues.Value))
										{
											DocTypeField docFieldsAndValuesloadField = new DocTypeField();

											if (docFieldsAndValuesloadField.LoadByGlobalField(packetKeyDocument.DocTypeId.Value, _packetTemplateForLookup.KeyDocTypeFieldId.Value))
											{
												if (docFieldsAndValues.Key != docFieldsAndValuesloadField.Name)
												{

													DocTypeField docFieldsAndValuesloadFieldByDocType = new DocTypeField();

													if (docFieldsAndValuesloadFieldByDocType.LoadByDocTypeAndName(docTypeId, docFieldsAndValues.Key))
													{
														if (fieldsAndValues.ContainsKey(docFieldsAndValuesloadFieldByDocType.Id.Value))
														{
															fieldsAndValues[docFieldsAndValuesloadFieldByDocType.Id.Value] = docFieldsAndValues.Value;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			Dictionary<Guid, string> dFields = new Dictionary<Guid, string>();
			Dictionary<Guid, Guid> dLocalFieldsToGlobalFields = new Dictionary<Guid, Guid>();
			// Packet capture runs the primary document type's lookups. Global field ids are mapped
			// to that type's local ids, and the mapping is kept so results can be turned back into
			// global ids.
			if (captureType == _captureTypeQCardPacketKey)
			{
				Guid packetTemplateId = new Guid(dropPackets.SelectedValue);
				PacketTemplate packetTemplate = new PacketTemplate();
				if (packetTemplate.LoadByPrimaryKey(packetTemplateId))
				{
					docTypeId = packetTemplate.PrimaryDocTypeId.Value;
					foreach (KeyValuePair<Guid, string> templateFieldsAndValues in fieldsAndValues)
					{
						DocTypeField loadField = new DocTypeField();

						if (loadField.LoadByGlobalField(docTypeId, templateFieldsAndValues.Key))
						{
							if (!dFields.ContainsKey(loadField.Id.Value))
							{
								dFields.Add(loadField.Id.Value, templateFieldsAndValues.Value);
								dLocalFieldsToGlobalFields.Add(loadField.Id.Value, templateFieldsAndValues.Key);
							}
						}
					}
				}
			}
			else
			{
				dFields = new Dictionary<Guid, string>(fieldsAndValues);

			}

			DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
			lookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
			try
			{
				Dictionary<Guid, string>[] multipleResults = lookups.PerformLookupsNoLineItems(dFields, true, true, false);
				// More than one result row hands the choice to the user through a pop-up window
				// and leaves the controls unchanged.
				if ((multipleResults.Count() > 1))
				{
					ShowMultipleOdbcResultsWindow(lookups, multipleResults, (captureType == _captureTypeQCardPacketKey), dLocalFieldsToGlobalFields);
					return;
				}
				else
				{
					foreach (KeyValuePair<Guid, string> result in multipleResults.First())
					{
						if (fieldsAndValues.ContainsKey(result.Key))
						{
							fieldsAndValues[result.Key] = result.Value;
						}
						else
						{
							fieldsAndValues.Add(result.Key, result.Value);
						}
					}

					if (captureType == _captureTypeQCardPacketKey)
					{
						dFields = new Dictionary<Guid, string>();
						// Set the values for the database codingtime using the global fields
						foreach (KeyValuePair<Guid, string> localFieldsAndValues in fieldsAndValues)
						{
							if (dLocalFieldsToGlobalFields.ContainsKey(localFieldsAndValues.Key))
							{
								dFields.Add(dLocalFieldsToGlobalFields[localFieldsAndValues.Key], localFieldsAndValues.Value);
							}
						}
						fieldsAndValues = new Dictionary<Guid, string>(dFields);
					}
				}
			}
			catch (OdbcException)
			{
				// A data-source error shows a message, and the controls are still refreshed with
				// the values gathered so far.
				lblODBCError.Text = Resources.LocalizedResources.SR_DataSourceInputError;
 
				lblODBCError.Visible = true;
			}

			#region Set Data

			#region Controls
			// Writes values only into visible rows whose controls belong to the active document
			// type, which is the primary type for packets. Each control is rebound to its field
			// definition reloaded by id.
			foreach (TableRow row in tblFields.Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					foreach (Control control in cell.Controls)
					{
						WebControl wc = control as WebControl;
						if (wc != null && wc.Attributes[loaCustomAttributeField] != null &&
							Server.HtmlDecode(wc.Attributes[loaCustomAttributeDocType]) == docTypeId.ToString("N"))
						{
							string idField = Server.HtmlDecode(wc.Attributes[loaCustomAttributeField]);
							Guid dtfId = new Guid(idField);
							DocTypeField dtf = new DocTypeField();

							dtf.LoadByPrimaryKey(dtfId);
							dtf.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
							dtf.WebControl.SetControl(wc);


							if (fieldsAndValues.ContainsKey(dtfId) && row.Visible)
							{
								if (wc.GetType() == typeof(WebDateTimeEditor))
								{
									if (fieldsAndValues[dtfId] != null && fieldsAndValues[dtfId].Length > 0)
									{
										// Dates are parsed with the editor's edit-mode format; a
										// value that fails to parse clears the editor and is
										// logged.
										string sFormat = ((WebDateTimeEditor)wc).EditModeFormat;
										try
										{
											((WebDateTimeEditor)wc).Date = DateHelper.ParseAsDate(fieldsAndValues[dtfId], sFormat);
										}
										catch (Exception ex)
										{
											((WebTextEditor)((WebDateTimeEditor)wc)).Text = "";
											Dravobex.ContentCentral.BusinessObjects.LogHelper.Log(ex);
										}
									}
								}
								else if (wc.GetType() == typeof(WebMaskEditor))
								{
									// The mask editor is switched to BindingFormat while the raw
									// text, stripped of editing characters, is set, and then its
									// data mode is restored.
									WebMaskEditor maskedEdit = (WebMaskEditor)wc;
									MaskDataMode mask = maskedEdit.DataMode;
									maskedEdit.DataMode = MaskDataMode.BindingFormat;
									maskedEdit.RawText = DateHelper.RemoveEditing(fieldsAndValues[dtfId], maskedEdit.InputMask);
									maskedEdit.DataMode = mask;
								}

								else
								{
									bool bBlankODBC_response_OK = false;
									// An empty lookup result overwrites the field only when
									// AllowEmptyValues is set.
									if (String.IsNullOrEmpty(fieldsAndValues[dtfId]))
									{
										if (FieldLookupSettings.AllowEmptyValues)
										{
											dtf.WebControl.Text = fieldsAndValues[dtfId];
											bBlankODBC_response_OK = true;
										}
									}
									else
									{
										dtf.WebControl.Text = fieldsAndValues[dtfId];
										bBlankODBC_response_OK = true;
									}
						
								

								}
							}
						}
					}
				}
			}
			#endregion Controls

			#endregion Set Data
		}

		/// <summary>
		/// Builds one choice item per field of the first result, marking fields that are lookup
		/// destinations. It then appends each result's value to its field in order, so
		/// FieldValues[i] comes from result i; three results give three values per field. The items
		/// and the local-to-global map go to session for the window opened by
		/// loadMultipleOdbcResults.
		/// </summary>
		private void ShowMultipleOdbcResultsWindow(DocTypeFieldExternalLookupCollection odbcLookups, Dictionary<Guid, string>[] lookupResults, bool isPacketQCard, Dictionary<Guid, Guid> localDTFToGlobalDTF)
		{
			List<LookupFieldChoiceItem> lookupFieldChoices = new List<LookupFieldChoiceItem>();
			foreach (KeyValuePair<Guid, string> pair in lookupResults[0])
			{
				LookupFieldChoiceItem item = new LookupFieldChoiceItem();
				item.DocTypeFieldId = pair.Key;
				item.DocTypeFieldName = DocTypeField.GetNameById(pair.Key);
				item.IsLookupField = odbcLookups.Any(
					lookup => lookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId
						.Any(selectItem => (selectItem.DestinationDocTypeFieldId == pair.Key)));
				lookupFieldChoices.Add(item);
			}

			foreach (Dictionary<Guid, string> results in lookupResults)
			{
				foreach (KeyValuePair<Guid, string> pair in results)
				{
					LookupFieldChoiceItem item = lookupFieldChoices.First(x => x.DocTypeFieldId == pair.Key);
					item.FieldValues.Add(pair.Value);
				}
			}

			Session.Add("parmMultipleOdbcResults_FieldChoices_LookupFieldChoiceItemArray", lookupFieldChoices.ToArray());
			Session.Add("parmMultipleOdbcResults_LocalDTFToGlobalDTF", localDTFToGlobalDTF);

			string sScript = "loadMultipleOdbcResults();";
			ClientScript.RegisterStartupScript(this.GetType(), "loadMultipleOdbcResults", sScript, true);

		}

		/// <summary>
		/// Resets each field of the active document type to its default entry value, or else the
		/// current date in its format when DefaultCurrentDate is set, or else empty. Approval group
		/// dropdowns return to their blank first entry. User dropdowns carry no document type
		/// attribute, so they are not reset. For packets, the primary document type is used to
		/// match controls.
		/// </summary>
		protected void lbClearTemplateFields_Click(object sender, EventArgs e)
		{
			isClearEvent = true;
			Guid docTypeId = new Guid(dropDocTypes.SelectedValue);
			string captureType = dropCaptureType.SelectedValue;

			if (captureType == _captureTypeQCardPacketKey)
			{
				Guid packetTemplateId = new Guid(dropPackets.SelectedValue);
				PacketTemplate packetTemplate = new PacketTemplate();
				if (packetTemplate.LoadByPrimaryKey(packetTemplateId))
				{
					docTypeId = packetTemplate.PrimaryDocTypeId.Value;
				}
			}
			foreach (TableRow row in tblFields.Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					foreach (Control control in cell.Controls)
					{
						WebControl wc = control as WebControl;

						if (wc != null && wc.Attributes[loaCustomAttributeField] != null &&
							Server.HtmlDecode(wc.Attributes[loaCustomAttributeDocType]) == docTypeId.ToString("N"))
						{
							string idField = Server.HtmlDecode(wc.Attributes[loaCustomAttributeField]);
							Guid dtfId = new Guid(idField);

							DocTypeField dtf = new DocTypeField();

							dtf.LoadByPrimaryKey(dtfId);

							dtf.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
							dtf.WebControl.SetControl(wc);

							if (!String.IsNullOrEmpty(dtf.DefaultEntryValue))
							{
								dtf.WebControl.Text = dtf.DefaultEntryValue;
							}
							else if (dtf.DefaultCurrentDate.Value)
							{
								dtf.WebControl.Text = DateTime.Now.ToString(dtf.Format);
							}
							else
							{
								dtf.WebControl.Text = "";
							}
						}
					}
				}
			}

			foreach (TableRow row in tblAPGroups.Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					foreach (Control control in cell.Controls)
					{
						DropDownList ddl = control as DropDownList;
						if (ddl != null && ddl.Attributes[loaCustomAttributeAPGroup] != null &&
							Server.HtmlDecode(ddl.Attributes[loaCustomAttributeDocType]) == docTypeId.ToString("N"))
						{
							ddl.SelectedIndex = 0;
						}
					}
				}
			}
		}

		#endregion Page Methods
	}
}
