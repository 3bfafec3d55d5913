/*
 * Static helpers for the document-properties form: they build and parse control IDs for doc-type
 * fields and approval-process groups, read values posted from the browser, keep capture state in
 * the ASP.NET session and produce JavaScript snippets that reload combo boxes or show and hide
 * error messages. Field control IDs are "dtf_Id_" plus a 36-character GUID, and line-item IDs add
 * "_lineItem_" and a four-digit row, and the parsers cut at those fixed offsets. Session state is
 * kept under string keys for auto-increment values and overrides, prior capture values, values for
 * the duplicate check and approval selections. Ajax_GetDependentFieldContent uses most of these to
 * find the choice lists that depend on the field that raised an event, compute their trigger and
 * source values from the form, and return reload calls for them.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using String = System.String;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
	/// <summary>
	/// Stateless apart from the session passed in, so every method works only on its arguments and
	/// the current session.
	/// </summary>
	public static class DocumentPropertiesHelper
	{
		/// <summary>
		/// Renders only the first page (page 0, pageSize rows) with no filter and not on demand,
		/// then wraps it in a reload call through the string overload.
		/// </summary>
		public static string GetOnDemandComboBoxReloadString(string controlId, DataTable dt, string initialValue, int pageSize)
		{
			// Bind the On-Demand grid to the data source.
			var odcbDataSource = new OnDemandComboBox2dDataTableDataSource(dt);
			var jsStringArray = odcbDataSource.GetNextRowsAsJavascriptStringArray(pageNumber: 0, pageSize: pageSize, isOnDemand: false, isMultiSelect: false, filter: null, filterStyle: OnDemandComboBox._ODCB_FilterStyle.StartsWith);

			return GetOnDemandComboBoxReloadString(controlId, jsStringArray, initialValue);
		}

		/// <summary>
		/// Only initialValue is JavaScript-encoded; controlId and jsStringArray go in verbatim
		/// between single quotes, so they must not hold quotes or backslashes. bool.ToString gives
		/// "True" or "False", which is lowered to a valid JavaScript literal; for example
		/// ("dtf_Id_x", "[..]", "a'b") gives _ODCB_Reload('dtf_Id_x','[..]','a\'b',false);.
		/// </summary>
		public static string GetOnDemandComboBoxReloadString(string controlId, string jsStringArray, string initialValue, bool forceInitialValue = false)
		{
			return string.Format("_ODCB_Reload('{0}','{1}','{2}',{3});", controlId, jsStringArray, HttpUtility.JavaScriptStringEncode(initialValue), forceInitialValue.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Passes defaultId through to the combo box lookup, so the caller decides the fallback for
		/// an unselected catalog.
		/// </summary>
		public static Guid? GetCurrentCatalogId(NameValueCollection formData, string catalogControlId, Guid? defaultId = null)
		{
			return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(formData, catalogControlId, defaultId);
		}

		/// <summary>
		/// Same lookup as GetCurrentCatalogId, applied to the doc-type combo box.
		/// </summary>
		public static Guid? GetCurrentDocTypeId(NameValueCollection formData, string docTypeControlId, Guid? defaultId = null)
		{
			return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(formData, docTypeControlId, defaultId);
		}

		/// <summary>
		/// The indexer of NameValueCollection returns null when the hidden field was not posted.
		/// </summary>
		public static string GetLastKeyCode(NameValueCollection formData)
		{
			return formData["__lastKeyCode"];
		}

		public static string GetLastShiftKey(NameValueCollection formData)
		{
			return formData["__lastShiftKey"];
		}

		public static readonly string _dtfIdPrefix = "dtf_Id_";
		public static readonly string _dtfSecondaryIdPrefix = "dtfs_Id_";
		public static readonly string _dtfIdLineItemSuffix = "_lineItem";
		/// <summary>
		/// Written in place of the row number when template line-item controls are built (see
		/// GetLineItemNumberIdSuffixPlaceholder).
		/// </summary>
		public static readonly string _dtfIdLineItemNumberIdSuffixPlaceholder = "7DE67EF9_5CB3_4B66_BCD6_3BBCD7D5376B";

		/// <summary>
		/// Header-level ID: the Guid is concatenated in its default 36-character hyphenated form,
		/// which is what the parsers below expect.
		/// </summary>
		public static string GetDocTypeFieldControlId(Guid dtfId)
		{
			return GetDocTypeFieldControlId(dtfId, false, null);
		}

		/// <summary>
		/// Row numbers are padded to four digits (7 becomes "0007"); the parsers read exactly four
		/// characters, so the number must stay within 0 to 9999.
		/// </summary>
		public static string GetDocTypeFieldControlId(Guid dtfId, bool isForLineItem, int lineItemNumberSuffix)
		{
			return GetDocTypeFieldControlId(dtfId, isForLineItem, lineItemNumberSuffix.ToString("D4"));
		}

		/// <summary>
		/// For example a line item gives "dtf_Id_&lt;guid&gt;_lineItem_0003"; when isForLineItem is
		/// false the suffix argument is ignored.
		/// </summary>
		public static string GetDocTypeFieldControlId(Guid dtfId, bool isForLineItem, string lineItemNumberSuffix)
		{
			if (isForLineItem)
				return _dtfIdPrefix + dtfId + _dtfIdLineItemSuffix + "_" + lineItemNumberSuffix;
			return _dtfIdPrefix + dtfId;
		}

		/// <summary>
		/// Assumes the key starts with the seven-character dtf prefix and takes the next 36
		/// characters; Substring throws if the key is shorter, and a text that does not parse
		/// yields Guid.Empty rather than an exception.
		/// </summary>
		public static Guid GetDocTypeFieldIdFromControlId(string key)
		{
			var ret = Guid.Empty;
			Guid.TryParse(key.Substring(_dtfIdPrefix.Length, Guid.Empty.ToString().Length), out ret);
			return ret;
		}

		/// <summary>
		/// Reads everything after prefix, GUID, "_lineItem" and one underscore, so
		/// "dtf_Id_&lt;guid&gt;_lineItem_0012" gives 12. Any failure, including a short key or
		/// trailing text after the digits, is rethrown as a plain Exception that names the key.
		/// </summary>
		public static int GetDocTypeFieldLineItemControlRowIndexFromControlId(string key)
		{
			try
			{
				var rowIndex = key.Substring(_dtfIdPrefix.Length + Guid.Empty.ToString().Length + _dtfIdLineItemSuffix.Length + 1);
				return int.Parse(rowIndex);
			}
			catch
			{
				throw new Exception("Unable to extract row index from line-item id '" + key + "'.");
			}
		}

		/// <summary>
		/// Reads the comma-separated hidden field written by HandlePacketLookupsReturnKeyFieldIds;
		/// entries that do not parse are skipped, and a null form or missing field gives an empty
		/// array.
		/// </summary>
		public static Guid[] GetPacketTemplateIds(NameValueCollection formData)
		{
			var list = new List<Guid>();
			if (formData != null)
			{
				var value = formData[_packetTemplatesControlId];
				if (value != null)
				{
					foreach (var id in value.Split(','))
					{
						Guid tempId;
						if (Guid.TryParse(id, out tempId))
						{
							list.Add(tempId);
						}
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Prefixes for the approval-group combo box and the single-user combo box shown for groups
		/// that route to one user.
		/// </summary>
		public static readonly string _apgIdPrefix = "apg_Id_";
		public static readonly string _apgSingleUserIdPrefix = "apgsu_Id_";

		public static string GetApprovalProcessGroupControlId(Guid apgId)
		{
			return _apgIdPrefix + apgId;
		}

		public static string GetApprovalProcessGroupSingleUserControlId(Guid apgId)
		{
			return _apgSingleUserIdPrefix + apgId;
		}

		/// <summary>
		/// Checks each posted approval-group selection and collects valid ones as group to member
		/// and group to user. Groups that fail to load are skipped silently. A required group with
		/// no selection is reported only when outputInvalidSelections is false; a selection that
		/// fails to load is always reported. Each error appends a show-error call to scriptContent,
		/// which the caller must emit, and sets the result false without stopping the loop.
		/// </summary>
		public static bool AreAllAPGroupSelectionsValid(out Dictionary<Guid, Guid> approvalProcesses, out Dictionary<Guid, Guid> approvalProcessUsers, bool outputInvalidSelections, NameValueCollection formData, HttpSessionState session, ref string scriptContent)
		{
			var retVal = true;
			approvalProcesses = new Dictionary<Guid, Guid>();
			approvalProcessUsers = new Dictionary<Guid, Guid>();
			var apgKeys = GetApprovalProcessGroupKeysFromFormData(formData);
			foreach (var apgKey in apgKeys)
			{
				var apg = new ApprovalProcessGroup();
				// new Guid throws on text that is not a GUID; the key already has the right length
				// because GetKeysFromFormDataByPrefix cuts it to prefix plus 36 characters.
				if (apg.LoadByPrimaryKey(new Guid(apgKey.Substring(DocumentPropertiesHelper._apgIdPrefix.Length, Guid.Empty.ToString().Length))))
				{
					Guid? apmId = null;
					Guid temp;
					var valuesForId = OnDemandComboBox.GetSelectedValueByFormDataAndId(formData, apgKey);
					if (valuesForId != null && Guid.TryParse(valuesForId.Value, out temp))
					{
						apmId = temp;
					}
					// The continue skips the member lookup, so this group adds nothing to either
					// dictionary.
					if (!outputInvalidSelections && apg.RequireAssignment.Value && !apmId.HasValue)
					{
						retVal = false;
						scriptContent += GetShowErrorMessageScriptAsString(true, apgKey, Properties.Resources.docprop_RequiredEntry);
						continue;
					}
					if (apmId.HasValue)
					{
						var apm = new ApprovalProcessGroupMember();
						if (!apm.LoadByPrimaryKey(apmId.Value))
						{
							retVal = false;
							scriptContent += GetShowErrorMessageScriptAsString(true, apgKey, Properties.Resources.docprop_InvalidSelection);
						}
						else
						{
							// If a group ID appears again, the later member replaces the earlier
							// one.
							if (approvalProcesses.ContainsKey(apg.Id.Value))
								approvalProcesses[apg.Id.Value] = apmId.Value;
							else
								approvalProcesses.Add(apg.Id.Value, apmId.Value);

							var am = new ApprovalProcessMember();
							// A user choice is needed only when the process's starting member is a
							// group routed to a single user; otherwise the single-user control is
							// ignored.
							if (am.LoadStartingMemberByApprovalProcess(apm.ApprovalProcessId.Value) && am.TypeEnum == ApprovalProcessMember.MemberType.Group && am.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
							{
								var apgSingleUserControlKey = GetApprovalProcessGroupSingleUserControlId(apg.Id.Value);
								var singleUserValuesForId = OnDemandComboBox.GetSelectedValueByFormDataAndId(formData, apgSingleUserControlKey);
								Guid? userId = null;
								Guid tempUserId;
								if (singleUserValuesForId != null && Guid.TryParse(singleUserValuesForId.Value, out tempUserId))
								{
									userId = tempUserId;
								}
								if (!outputInvalidSelections && !userId.HasValue)
								{
									retVal = false;
									scriptContent += GetShowErrorMessageScriptAsString(true, apgSingleUserControlKey, Properties.Resources.docprop_RequiredEntry);
								}
								else if (userId.HasValue)
								{
									var u = new User();
									if (!u.LoadByPrimaryKey(userId.Value))
									{
										retVal = false;
										scriptContent += GetShowErrorMessageScriptAsString(true, apgSingleUserControlKey, Properties.Resources.docprop_InvalidSelection);
									}
									else
									{
										if (approvalProcessUsers.ContainsKey(apg.Id.Value))
											approvalProcessUsers[apg.Id.Value] = userId.Value;
										else
											approvalProcessUsers.Add(apg.Id.Value, userId.Value);
									}
								}
							}
						}
					}
				}
			}
			// HttpSessionState.Add overwrites an existing item with the same name, so these hold
			// the latest selections, stored even when validation failed.
			session.Add(DocumentPropertiesHelper.session_PreviousApprovalProcessValues, approvalProcesses);
			session.Add(DocumentPropertiesHelper.session_PreviousApprovalProcessUserValues, approvalProcessUsers);
			return retVal;
		}

		/// <summary>
		/// A stored value of another type makes the as-cast return null, so callers get null rather
		/// than an empty dictionary in that case.
		/// </summary>
		public static Dictionary<Guid, long> GetAutoIncrementFieldValuesFromSession(HttpSessionState session)
		{
			var dict = new Dictionary<Guid, long>();
			if (session["parmCapture_AutoIncrementValues_dict"] != null)
			{
				dict = session["parmCapture_AutoIncrementValues_dict"] as Dictionary<Guid, long>;
			}
			return dict;
		}

		public static Dictionary<Guid, long> GetAutoIncrementOverrideFieldValuesFromSession(HttpSessionState session)
		{
			var dict = new Dictionary<Guid, long>();
			if (session["parmCapture_AutoIncrementOverrideValues_dict"] != null)
			{
				dict = session["parmCapture_AutoIncrementOverrideValues_dict"] as Dictionary<Guid, long>;
			}
			return dict;
		}

		/// <summary>
		/// Shared fields are keyed by their global field ID so every doc type using the field
		/// shares one value. An override wins; a stored value is reused unless it is below
		/// dtf.CurrentValue, so stored 41 with CurrentValue 45 allocates a new value, while stored
		/// 46 is returned as is. With nothing stored a new value is allocated.
		/// </summary>
		public static long GetSavedOrNewAutoIncrementValue(DocTypeField dtf, HttpSessionState session)
		{
			var dict = GetAutoIncrementFieldValuesFromSession(session);
			var overrideDict = GetAutoIncrementOverrideFieldValuesFromSession(session);
			var dtfIdToCheck = dtf.Id.Value;
			if (dtf.FromGlobalField)
				dtfIdToCheck = dtf.GlobalDocTypeFieldId.Value;
			if (overrideDict.ContainsKey(dtfIdToCheck))
				return overrideDict[dtfIdToCheck];
			if (dict.ContainsKey(dtfIdToCheck))
			{
				if (dict[dtfIdToCheck] < dtf.CurrentValue)
					return IncrementAutoIncrementFieldAndReturnValue(dtf, session);
				return dict[dtfIdToCheck];
			}
			return IncrementAutoIncrementFieldAndReturnValue(dtf, session);
		}

		public static void SaveAutoIncrementOverrideFieldValues(Dictionary<Guid, long> autoIncrementOverrideFieldValues, HttpSessionState session)
		{
			session.Add("parmCapture_AutoIncrementOverrideValues_dict", autoIncrementOverrideFieldValues);
		}

		/// <summary>
		/// Drops any override for the field first, so the next GetSavedOrNewAutoIncrementValue
		/// returns the newly allocated value instead of the old override. IncrementedValue is read
		/// once and that stored number is returned.
		/// </summary>
		public static long IncrementAutoIncrementFieldAndReturnValue(DocTypeField dtf, HttpSessionState session)
		{
			var dtfIdToCheck = dtf.Id.Value;
			if (dtf.FromGlobalField)
				dtfIdToCheck = dtf.GlobalDocTypeFieldId.Value;
			var dict = GetAutoIncrementFieldValuesFromSession(session);
			var overrideDict = GetAutoIncrementOverrideFieldValuesFromSession(session);
			if (overrideDict.ContainsKey(dtfIdToCheck))
			{
				overrideDict.Remove(dtfIdToCheck);
				SaveAutoIncrementOverrideFieldValues(overrideDict, session);
			}
			if (!dict.ContainsKey(dtfIdToCheck))
				dict.Add(dtfIdToCheck, dtf.IncrementedValue);
			else
				dict[dtfIdToCheck] = dtf.IncrementedValue;
			// Written back under the same key, replacing the previous dictionary in the session.
			session.Add("parmCapture_AutoIncrementValues_dict", dict);
			return dict[dtfIdToCheck];
		}

		/// <summary>
		/// Allocates a value for each auto-increment field of the doc type. The result is keyed by
		/// the field's own ID, while the session copy uses the global ID for shared fields; a
		/// repeated ID keeps its first value.
		/// </summary>
		public static Dictionary<Guid, long> IncrementAutoIncrementFieldsAndReturnValues(DocType docType, HttpSessionState session)
		{
			var dict = new Dictionary<Guid, long>();
			foreach (DocTypeField dtf in docType.DocTypeFieldCollectionByDocTypeId)
			{
				if (dtf.AutoIncrement.Value)
				{
					var value = IncrementAutoIncrementFieldAndReturnValue(dtf, session);
					if (!dict.ContainsKey(dtf.Id.Value))
						dict.Add(dtf.Id.Value, value);
				}
			}
			return dict;
		}
		public const string Session_PriorValues = "session_PriorValues";
		private const string session_PriorValuesByGlobalField = "session_PriorValuesByGlobalField";
		public static readonly string session_DocumentPropertiesLastCommitValues = "session_DocumentPropertiesLastCommitValues";

		/// <summary>
		/// A null session is a no-op. Auto-increment and duplicate-check entries are left in place.
		/// </summary>
		public static void ClearPriorCaptureValues(HttpSessionState session)
		{
			if (session == null)
				return;
			session.Remove(Session_PriorValues);
			session.Remove(session_PriorValuesByGlobalField);
			session.Remove(session_PreviousApprovalProcessValues);
			session.Remove(session_PreviousApprovalProcessUserValues);
		}

		/// <summary>
		/// Stores non-empty values of the doc type's non-line-item fields twice: by lower-cased
		/// field name and, for shared fields, by global field ID. Both session entries are replaced
		/// as a whole, so fields without a value vanish from them; an empty input or a failed field
		/// load returns early and leaves the earlier values untouched.
		/// </summary>
		public static void SavePriorValues(Guid docTypeId, Dictionary<Guid, string> fieldValuesByFieldId, HttpSessionState session)
		{
			if (session == null || fieldValuesByFieldId == null || fieldValuesByFieldId.Count == 0)
				return;

			var fields = new DocTypeFieldCollection();
			if (!fields.LoadByDocTypeIdAndFieldType(
				docTypeId,
				DocTypeFieldType.All,
				DocTypeFieldLineItemType.NonLineItem))
				return;

			var valuesByFieldName = new Dictionary<string, object>();
			var valuesByGlobalFieldId = new Dictionary<Guid, string>();
			foreach (DocTypeField f in fields)
			{
				if (!f.Id.HasValue)
					continue;
				string v;
				if (fieldValuesByFieldId.TryGetValue(f.Id.Value, out v) && !string.IsNullOrEmpty(v))
				{
					if (!string.IsNullOrEmpty(f.Name))
						valuesByFieldName[f.Name.ToLowerInvariant()] = v;
					if (f.FromGlobalField)
					{
						if (f.GlobalDocTypeFieldId.HasValue)
							valuesByGlobalFieldId[f.GlobalDocTypeFieldId.Value] = v;
					}
				}
			}
			session[Session_PriorValues] = valuesByFieldName;
			session[session_PriorValuesByGlobalField] = valuesByGlobalFieldId;
		}

		/// <summary>
		/// Tries the global-field dictionary first for shared fields, then the name dictionary;
		/// name entries that are not non-empty strings are ignored.
		/// </summary>
		public static bool TryGetPriorValue(DocTypeField dtf, HttpSessionState session, out string value)
		{
			value = null;
			if (session == null || dtf == null)
				return false;
			if (dtf.FromGlobalField)
			{
				if (dtf.GlobalDocTypeFieldId.HasValue)
				{
					var dictByGlobal = session[session_PriorValuesByGlobalField] as Dictionary<Guid, string>;
					if (dictByGlobal != null)
					{
						if (dictByGlobal.TryGetValue(dtf.GlobalDocTypeFieldId.Value, out value) && !string.IsNullOrEmpty(value))
							return true;
					}
				}
			}
			if (!string.IsNullOrEmpty(dtf.Name))
			{
				var dictByName = session[Session_PriorValues] as Dictionary<string, object>;
				object o;
				if (dictByName != null && dictByName.TryGetValue(dtf.Name.ToLowerInvariant(), out o) && o is string && !string.IsNullOrEmpty((string)o))
				{
					value = (string)o;
					return true;
				}
			}
			// Needed because the global lookup above may have set value to an empty string before
			// falling through.
			value = null;
			return false;
		}
		public static readonly string session_PreviousFieldValues = "session_PreviousFieldValues";
		public static readonly string session_PreviousFieldValues_UserWarnedOfDuplicateValues = "session_PreviousFieldValues_UserWarnedOfDuplicateValues";

		/// <summary>
		/// The warned flag defaults to false when it is missing or not a bool.
		/// </summary>
		public static Dictionary<Guid, string> GetPreviousFieldValuesCollection(HttpSessionState session, out bool userAlreadyWarnedOfDuplicateValues)
		{
			var dict = new Dictionary<Guid, string>();
			if (session[session_PreviousFieldValues] != null)
			{
				dict = session[session_PreviousFieldValues] as Dictionary<Guid, string>;
			}
			userAlreadyWarnedOfDuplicateValues = session[session_PreviousFieldValues_UserWarnedOfDuplicateValues] as bool? ?? false;
			return dict;
		}
		public static readonly string session_PreviousApprovalProcessValues = "session_PreviousApprovalProcessValues";
		public static readonly string session_PreviousApprovalProcessUserValues = "session_PreviousApprovalProcessUserValues";

		/// <summary>
		/// With append, values merge into the stored dictionary; otherwise it starts empty. Empty
		/// values are skipped so they never overwrite an earlier non-empty value.
		/// </summary>
		public static void SaveCurrentValuesForFutureDupeCheckIfNecessary(bool appendToExistingCurrentValues, Dictionary<Guid, string> fieldsNamesAndValues, HttpSessionState session, bool userAlreadyWarnedOfDuplicateValues)
		{
			bool dontCare;
			var dict = appendToExistingCurrentValues ? GetPreviousFieldValuesCollection(session, out dontCare) : new Dictionary<Guid, string>();
			foreach (var kvp in fieldsNamesAndValues)
			{
				if (!string.IsNullOrEmpty(kvp.Value))
					dict[kvp.Key] = kvp.Value;
			}
			session.Add(session_PreviousFieldValues, dict);
			session.Add(session_PreviousFieldValues_UserWarnedOfDuplicateValues, userAlreadyWarnedOfDuplicateValues);
		}

		public static void ClearPreviousValuesForDupeCheck(HttpSessionState session)
		{
			session.Remove(session_PreviousFieldValues);
			session.Remove(session_PreviousFieldValues_UserWarnedOfDuplicateValues);
		}

		public static void SetUserAlreadyWarnedOfDuplicateValues(HttpSessionState session, bool value)
		{
			session[session_PreviousFieldValues_UserWarnedOfDuplicateValues] = value;
		}

		/// <summary>
		/// Returns distinct base control keys for the prefix, cutting any trailing part such as
		/// "$_ODCB_ValueInput". Keys holding "_lineItem" keep prefix, GUID, "_lineItem" and five
		/// more characters, so "dtf_Id_&lt;guid&gt;_lineItem_0003$x" becomes
		/// "dtf_Id_&lt;guid&gt;_lineItem_0003"; others keep prefix and GUID. Keys shorter than the
		/// cut make Substring throw. The list is reversed after de-duplication.
		/// </summary>
		public static List<string> GetKeysFromFormDataByPrefix(NameValueCollection formData, string prefix)
		{
			return formData.AllKeys
				.Where(k => k != null && k.StartsWith(prefix))
				.Select(k =>
				{
					if (k.Length == 0)
						return k;
					if (k.Contains(_dtfIdLineItemSuffix))
						return k.Substring(0, prefix.Length + Guid.Empty.ToString().Length + _dtfIdLineItemSuffix.Length + 5); // 1 for the underscore and 4 for the row number
					return k.Substring(0, prefix.Length + Guid.Empty.ToString().Length);
				})
				.Distinct()
				.Reverse()
				.ToList();
		}

		/// <summary>
		/// Matches the first form key that starts with the row-count control ID and returns its
		/// integer value, or -1 when it is missing or not an integer.
		/// </summary>
		public static int GetLineItemRowCountFromFormData(NameValueCollection formData)
		{
			var hiddenLineItemCountValue = formData.Cast<string>().FirstOrDefault(k => k.StartsWith(_lineItemRowCountControlId));
			if (hiddenLineItemCountValue != null)
			{
				var value = formData[hiddenLineItemCountValue];
				int retVal;
				if (int.TryParse(value, out retVal))
					return retVal;
			}
			return -1;
		}

		public static readonly int _maxListItems = 65536;

		/// <summary>
		/// Returns base keys of both header and line-item fields, in the order given by
		/// GetKeysFromFormDataByPrefix.
		/// </summary>
		public static List<string> GetDocTypeFieldKeysFromFormData(NameValueCollection formData)
		{
			var list = GetKeysFromFormDataByPrefix(formData, _dtfIdPrefix);
			//	Remove the placeholder line-item keys.
			list.RemoveAll(k => k.Contains(_dtfIdLineItemSuffix) ? k.Contains(_dtfIdLineItemNumberIdSuffixPlaceholder) : false);
			return list;
		}

		public static List<string> GetApprovalProcessGroupKeysFromFormData(NameValueCollection formData)
		{
			return GetKeysFromFormDataByPrefix(formData, _apgIdPrefix);
		}

		/// <summary>
		/// Assumes the seven-character dtf prefix; throws if the 36 characters after it are not a
		/// GUID or the ID is shorter than 43 characters.
		/// </summary>
		public static Guid GetGuidFromDocTypeFieldControlId(string id)
		{
			return new Guid(id.Substring(_dtfIdPrefix.Length, 36));
		}

		/// <summary>
		/// Parse failures return false, but Substring still throws for IDs shorter than 43
		/// characters, so callers check the length first.
		/// </summary>
		public static bool TryGetGuidFromDocTypeFieldControlId(string id, out Guid idGuid)
		{
			return Guid.TryParse(id.Substring(_dtfIdPrefix.Length, 36), out idGuid);
		}

		/// <summary>
		/// A null dependent control ID makes the dependencies resolve to header-level control IDs.
		/// </summary>
		public static void GetTriggerValuesForDocTypeFieldFromFormData(DocTypeField dtf, NameValueCollection formData, out string parentTriggerValue, out string triggerValue)
		{
			GetTriggerValuesForDocTypeFieldFromFormData(dtf, formData, null, out parentTriggerValue, out triggerValue);
		}

		/// <summary>
		/// Reads, from the posted form, the value of the field this field's choices depend on
		/// (triggerValue) and of that field's own dependency (parentTriggerValue), two levels at
		/// most. Both stay null when there is no dependency or it cannot be loaded; the parent
		/// value is looked up only when the trigger is non-empty. The loaded field objects are
		/// fresh, so setting their Control affects only this call.
		/// </summary>
		public static void GetTriggerValuesForDocTypeFieldFromFormData(DocTypeField dtf, NameValueCollection formData, string dependentFieldControlId, out string parentTriggerValue, out string triggerValue)
		{
			parentTriggerValue = null;
			triggerValue = null;
			if (!dtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
				return;
			// Resolves a global field to this doc type's local copy so the control ID matches the
			// one rendered on the page.
			var dependentOnField = LoadFieldByIdOrGlobalField(dtf.FieldChoicesDependOnDocTypeFieldId.Value, dtf.DocTypeId.Value);

			if (dependentOnField == null)
			{
				return;
			}

			// Determine if we are being invoked as a result of a line item change, then use that suffix (if any)
			var dependentOnFieldControlId = DetermineFieldControlId(dependentOnField, dependentFieldControlId);

			// Now create a control that represents the field that we're trying to see the value of
			// to determine what the choices are.
			var dependentOnFieldControl = new DocTypeField.DocTypeFieldControlOperations(dependentOnField, dependentOnFieldControlId, null, true, false, formData);
			dependentOnField.Control = dependentOnFieldControl;
			triggerValue = dependentOnField.Control.Value;
			// Only determine nested trigger values if that field has a value
			if (!string.IsNullOrEmpty(triggerValue))
			{
				// Figure out if we're dependent on two choice lists (e.g. D depends on K depends on G)
				if (dependentOnField.FieldChoicesDependOnDocTypeFieldId.HasValue)
				{
					var grandDependentOnField =
						LoadFieldByIdOrGlobalField(dependentOnField.FieldChoicesDependOnDocTypeFieldId.Value,
							dtf.DocTypeId.Value);
					if (grandDependentOnField != null)
					{
						// Then create a control that represents the field that we're trying to see the value of
						// to determine what the 'main' choices are.
						var grandDependentOnFieldControlId = DetermineFieldControlId(grandDependentOnField, dependentFieldControlId);

						var grandDependentOnFieldControl =
							new DocTypeField.DocTypeFieldControlOperations(grandDependentOnField, grandDependentOnFieldControlId, null, true,
								false, formData);
						grandDependentOnField.Control = grandDependentOnFieldControl;

						parentTriggerValue = grandDependentOnField.Control.Value;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the ID does not load. A field without a doc type, or one marked as
		/// from a global field, is replaced by the doc type's local copy when one exists, otherwise
		/// returned as loaded.
		/// </summary>
		private static DocTypeField LoadFieldByIdOrGlobalField(Guid fieldId, Guid docTypeId)
		{
			var dependentOnField = new DocTypeField();
			if (dependentOnField.LoadByPrimaryKey(fieldId))
			{
					if (!dependentOnField.DocTypeId.HasValue || dependentOnField.FromGlobalField)
					{
						var localOrSharedField = new DocTypeField ();
						if (localOrSharedField.LoadByGlobalField(docTypeId,  fieldId))
						{
							return localOrSharedField;
						}
						else
						{
							return dependentOnField;
						}
					}
					else
					{
						return dependentOnField;
					}
			}
			return null;
		}

		/// <summary>
		/// Chooses the control ID to read a dependency from. With a line-item requester such as
		/// "dtf_Id_A_lineItem_0003", a line-item field B gives "dtf_Id_B_lineItem_0003" and a
		/// header field B gives "dtf_Id_B". The suffix is everything from "_lineItem" onward,
		/// including any text after the row digits.
		/// </summary>
		private static string DetermineFieldControlId(DocTypeField field, string dependentFieldControlId)
		{
			if (string.IsNullOrEmpty(dependentFieldControlId))
			{
				return GetDocTypeFieldControlId(field.Id.Value);
			}
			var dependentControlIsLineItemsControl = dependentFieldControlId.Contains(_dtfIdLineItemSuffix);
			if (dependentControlIsLineItemsControl)
			{
				var rowSuffix = dependentFieldControlId.IndexOf(_dtfIdLineItemSuffix);
				var suffix = dependentFieldControlId.Substring(rowSuffix);
				if (field.IsLineItem.HasValue && field.IsLineItem.Value)
				{
					return _dtfIdPrefix + field.Id.Value + suffix;
				}
				// else fall through; no rowSuffix if we aren't a lineItems field.
			}
			return GetDocTypeFieldControlId(field.Id.Value);
		}

		/// <summary>
		/// Same two-level lookup as the form-data version, but reads a prior-values dictionary
		/// keyed by lower-cased field name. dtf must have a dependency, because its Value is read
		/// without a check. Only a missing DocTypeId triggers the local-copy lookup; if that copy
		/// is not found both outputs stay null, and entries that are not strings are ignored.
		/// </summary>
		public static void GetTriggerValuesForDocTypeFieldFromPriorValues(DocTypeField dtf, Dictionary<string, object> priorValues, out string parentTriggerValue, out string triggerValue)
		{
			parentTriggerValue = null;
			triggerValue = null;
			var dependentDtf = new DocTypeField();
			if (dependentDtf.LoadByPrimaryKey(dtf.FieldChoicesDependOnDocTypeFieldId.Value))
			{
				var queryable = true;
				if (!dependentDtf.DocTypeId.HasValue)
				{
					// Then we're not 'on' this docType and we need to query that this guy is queryable
					dependentDtf = new DocTypeField();
					queryable = dependentDtf.LoadByGlobalField(dtf.DocTypeId.Value, dtf.FieldChoicesDependOnDocTypeFieldId.Value);
				}
				if (queryable)
				{
					if (priorValues.ContainsKey(dependentDtf.Name.ToLowerInvariant()) && priorValues[dependentDtf.Name.ToLowerInvariant()] is string)
						triggerValue = priorValues[dependentDtf.Name.ToLowerInvariant()] as string;
					if (!string.IsNullOrEmpty(triggerValue))
					{
						parentTriggerValue = null;
						if (dependentDtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
						{
							// Then we might have a parent trigger value...
							var grandDependendDtf = new DocTypeField();
							if (grandDependendDtf.LoadByPrimaryKey(dependentDtf.FieldChoicesDependOnDocTypeFieldId.Value))
							{
								var queryableGrand = true;
								if (!grandDependendDtf.DocTypeId.HasValue)
								{
									// Then we're not 'on' this docType and we need to query that this guy is queryable
									grandDependendDtf = new DocTypeField();
									queryableGrand = grandDependendDtf.LoadByGlobalField(dtf.DocTypeId.Value,
										dependentDtf.FieldChoicesDependOnDocTypeFieldId.Value);
								}
								if (queryableGrand && priorValues.ContainsKey(grandDependendDtf.Name.ToLowerInvariant()) && priorValues[grandDependendDtf.Name.ToLowerInvariant()] is string)
									parentTriggerValue = priorValues[grandDependendDtf.Name.ToLowerInvariant()] as string;
							}
						}
					}
				}
			}
		}

		public static bool GetFieldIsRequired(DocTypeField dtf, Dictionary<Guid,string> fieldsAndValues)
		{
			return DocumentPropertiesCommon.IsFieldRequired(dtf, fieldsAndValues);
		}

		/// <summary>
		/// Returns the values shared by all items. An empty list gives an empty dictionary; with
		/// isMulti false the first item's values are returned. Otherwise the first item's values
		/// are the start and any field whose value differs on a later item is dropped, so
		/// {f1:"x",f2:"y"} and {f1:"x",f2:"z"} give {f1:"x"}. A type other than Document or
		/// PostScanDocument yields an empty result.
		/// </summary>
		public static Dictionary<Guid, string> GetAllFieldsAndValuesFromItems<T>(bool isMulti, List<T> items)
		{
			if (items.Count < 1)
				return new Dictionary<Guid, string>();
			if (!isMulti)
			{
				if (typeof(T) == typeof(Document))
					return (items[0] as Document).GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);
				if (typeof(T) == typeof(PostScanDocument))
					return (items[0] as PostScanDocument).GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);
			}
			// Generic trip over the items...
			var first = true;
			var list = new Dictionary<Guid, string>();
			foreach (var item in items)
			{
				var dynamicItem = (dynamic)item;
				if (first)
				{
					if (typeof(T) == typeof(Document))
						list = (dynamicItem as Document).GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);
					else if (typeof(T) == typeof(PostScanDocument))
						list = (dynamicItem as PostScanDocument).GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);
					first = false;
				}
				else
				{
					// Removals are collected and applied after the loop because removing from a
					// Dictionary while enumerating it throws InvalidOperationException.
					var guidsToRemove = new List<Guid>();
					foreach (var kvp in list)
					{
						if (guidsToRemove.Contains(kvp.Key))
							continue;
						string newValue = null;
						if (typeof(T) == typeof(Document))
							newValue = (dynamicItem as Document).GetFieldData(kvp.Key, null);
						else if (typeof(T) == typeof(PostScanDocument))
							newValue = (dynamicItem as PostScanDocument).GetFieldData(kvp.Key, null);
						// Ordinary string comparison, so values differing only in case count as
						// different and the field is dropped.
						if (!list.ContainsKey(kvp.Key) || list[kvp.Key] != newValue)
						{
							guidsToRemove.Add(kvp.Key);
						}
					}
					foreach (var g in guidsToRemove)
					{
						if (list.ContainsKey(g))
							list.Remove(g);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the four characters after "_lineItem_", so
		/// "dtf_Id_&lt;guid&gt;_lineItem_0012$_ODCB_ValueInput" gives "0012". It fails for null or
		/// empty input, no marker, or fewer than four characters after it, and does not check that
		/// they are digits.
		/// </summary>
		private static bool TryGetLineItemRowSuffix(string controlId, out string rowSuffix)
		{
			rowSuffix = null;
			if (string.IsNullOrEmpty(controlId))
				return false;

			var suffixPos = controlId.IndexOf(_dtfIdLineItemSuffix, StringComparison.Ordinal);
			if (suffixPos < 0)
				return false;

			var startIndex = suffixPos + _dtfIdLineItemSuffix.Length + 1;
			if (controlId.Length < startIndex + 4)
				return false;

			rowSuffix = controlId.Substring(startIndex, 4);
			return true;
		}

		public static Dictionary<Guid, string> BuildSourceFieldValuesFromFormData(NameValueCollection formData)
		{
			return BuildSourceFieldValuesFromFormData(formData, null);
		}

		/// <summary>
		/// Collects non-empty posted values of doc-type fields keyed by field GUID, for use as
		/// choice-list filter sources. Several form keys can map to one field; the combo box value
		/// input is preferred over other keys. Shared fields are then also made available under
		/// their global ID.
		/// </summary>
		public static Dictionary<Guid, string> BuildSourceFieldValuesFromFormData(NameValueCollection formData, string currentControlId)
		{
			var sourceValues = new Dictionary<Guid, string>();
			if (formData == null)
				return sourceValues;

			string currentRowSuffix;
			var hasCurrentRowSuffix = TryGetLineItemRowSuffix(currentControlId, out currentRowSuffix);

			const string odcbValueSuffix = "$_ODCB_ValueInput";

			// Track whether we've already seen an odcb value-backing field for a given DTF id
			var odcbValuePreferred = new Dictionary<Guid, bool>();
			var directDtfIds = new HashSet<Guid>();

			foreach (string key in formData.Keys)
			{
				Guid dtfId;
				// The length check comes before the Try call because that call's Substring throws
				// on keys shorter than prefix plus 36.
				if (string.IsNullOrEmpty(key) || !key.StartsWith(_dtfIdPrefix, StringComparison.Ordinal) || key.Length < _dtfIdPrefix.Length + 36 || !TryGetGuidFromDocTypeFieldControlId(key, out dtfId))
					continue;

				// With no current control every row is read, and a field's first seen row value is
				// kept. With a current control that is not a line item, no line-item keys are used
				// at all.
				if (currentControlId != null)
				{
					string keyRowSuffix;
					var keyHasRowSuffix = TryGetLineItemRowSuffix(key, out keyRowSuffix);

					// Header-level keys are always used; line-item keys only from the current row
					if (keyHasRowSuffix && (!hasCurrentRowSuffix || !string.Equals(keyRowSuffix, currentRowSuffix, StringComparison.Ordinal)))
						continue;
				}

				var value = formData[key];
				if (string.IsNullOrEmpty(value))
					continue;

				var isOdcbValueControl = key.EndsWith(odcbValueSuffix, StringComparison.OrdinalIgnoreCase);

				// With "dtf_Id_G" = "Blue" and "dtf_Id_G$_ODCB_ValueInput" = "3" the result is "3"
				// in either key order; once a value input is recorded, a later key for that field
				// does not replace it.
				if (!sourceValues.ContainsKey(dtfId))
				{
					sourceValues[dtfId] = value;
					if (isOdcbValueControl)
						odcbValuePreferred[dtfId] = true;
				}
				else if (isOdcbValueControl && !odcbValuePreferred.ContainsKey(dtfId))
				{
					sourceValues[dtfId] = value;
					odcbValuePreferred[dtfId] = true;
				}

				directDtfIds.Add(dtfId);
			}

			// Normalize shared fields so both the underlying DTF id and the global DTF id are available
			foreach (var dtfId in directDtfIds)
			{
				var dtf = new DocTypeField();
				if (!dtf.LoadByPrimaryKey(dtfId))
					continue;

				if (dtf.GlobalDocTypeFieldId.HasValue)
				{
					var globalId = dtf.GlobalDocTypeFieldId.Value;
					if (!sourceValues.ContainsKey(globalId) && sourceValues.ContainsKey(dtfId))
					{
						sourceValues[globalId] = sourceValues[dtfId];
					}
				}
			}

			return sourceValues;
		}


		/// <summary>
		/// Handles the dependent-field request and returns a script element of reload calls. The
		/// doc type comes from the first posted field key. Candidates are entry-list fields with a
		/// dependency and owners of choice-list filters. When the event came from a field control,
		/// only candidates depending on that field (or its global ID) are reloaded, and for a
		/// line-item event only on the same row.
		/// </summary>
		public static string Ajax_GetDependentFieldContent(NameValueCollection formData)
		{
			var s = new DocPropsSettings();
			// Only update line-item controls
			var lineItemFieldsOnly = formData["__lineItemFieldsOnly"] == "true";
			var lineItemRowSuffix = formData["__lineItemRowSuffix"];
			// A posted suffix such as "0003" becomes "_lineItem_0003", and only keys ending in it
			// are processed below.
			var itemRowSuffix = !string.IsNullOrEmpty(lineItemRowSuffix) ? _dtfIdLineItemSuffix + "_" + lineItemRowSuffix : null;
			var retVal = string.Empty;

			var sourceFieldIds = new HashSet<Guid>();

			var eventInitiatorControlId = formData["__eventInitiatorControlId"];
			string eventControlRowSuffix;
			// Extracts the initiator's row, if any, so that a line-item event refreshes only
			// dependants in that row.
			var eventControlHasRowSuffix = TryGetLineItemRowSuffix(eventInitiatorControlId, out eventControlRowSuffix);

			if (!string.IsNullOrEmpty(eventInitiatorControlId) && eventInitiatorControlId.StartsWith(_dtfIdPrefix, StringComparison.Ordinal) && eventInitiatorControlId.Length >= _dtfIdPrefix.Length + 36)
			{
				Guid eventSourceDtfId;
				if (TryGetGuidFromDocTypeFieldControlId(eventInitiatorControlId, out eventSourceDtfId))
				{
					sourceFieldIds.Add(eventSourceDtfId);

					var eventSourceField = new DocTypeField();
					if (eventSourceField.LoadByPrimaryKey(eventSourceDtfId))
					{
						if (eventSourceField.GlobalDocTypeFieldId.HasValue)
							sourceFieldIds.Add(eventSourceField.GlobalDocTypeFieldId.Value);
					}
				}
			}

			var hasSourceFields = sourceFieldIds.Count > 0;

			var dtfKeys = GetDocTypeFieldKeysFromFormData(formData);

			var fieldsById = new Dictionary<Guid, DocTypeField>();
			var fieldsToRefreshIds = new HashSet<Guid>();
			var dependencyMap = new Dictionary<Guid, HashSet<Guid>>();

			Guid anyDtfId;
			// If there are no posted field keys or the first field has no doc type, fieldsById
			// stays empty and no reload calls are produced.
			if (dtfKeys.Count > 0 && TryGetGuidFromDocTypeFieldControlId(dtfKeys[0], out anyDtfId))
			{
				var dtf = new DocTypeField();
				if (dtf.LoadByPrimaryKey(anyDtfId) && dtf.DocTypeId.HasValue)
				{
					var docTypeId = dtf.DocTypeId.Value;

					var dtfCollection = new DocTypeFieldCollection();
					dtfCollection.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);

					var filterCollection = new DocTypeFieldChoiceListFilterCollection();
					if (filterCollection.LoadByDocTypeId(docTypeId))
					{
						foreach (DocTypeFieldChoiceListFilter filter in filterCollection)
						{
							if (!filter.OwnerDocTypeFieldId.HasValue)
								continue;

							fieldsToRefreshIds.Add(filter.OwnerDocTypeFieldId.Value);

							// Only "Field" filters (matched case-insensitively) record a source
							// field; other filter types still mark their owner for refresh.
							if (string.Equals(filter.Type, "Field", StringComparison.OrdinalIgnoreCase) && filter.SourceDocTypeFieldId.HasValue)
							{
								HashSet<Guid> sources;
								if (!dependencyMap.TryGetValue(filter.OwnerDocTypeFieldId.Value, out sources))
								{
									sources = new HashSet<Guid>();
									dependencyMap[filter.OwnerDocTypeFieldId.Value] = sources;
								}
								sources.Add(filter.SourceDocTypeFieldId.Value);
							}
						}
					}

					foreach (DocTypeField d in dtfCollection)
					{
						if (!d.Id.HasValue)
							continue;
						// Candidates are fields whose entry list depends on another field, or
						// filter owners matched by own or global ID.
						var includeField = (d.UseEntryList.Value && d.FieldChoicesDependOnDocTypeFieldId.HasValue) || fieldsToRefreshIds.Contains(d.Id.Value) || (d.GlobalDocTypeFieldId.HasValue && fieldsToRefreshIds.Contains(d.GlobalDocTypeFieldId.Value));
						if (includeField)
							fieldsById[d.Id.Value] = d;
					}
				}
			}

			foreach (var dtfKey in dtfKeys)
			{
				if (lineItemFieldsOnly && !dtfKey.Contains(_dtfIdLineItemSuffix))
					continue;
				if (itemRowSuffix != null && !dtfKey.EndsWith(itemRowSuffix, StringComparison.Ordinal))
					continue;

				var dtfId = GetGuidFromDocTypeFieldControlId(dtfKey);
				if (!fieldsById.ContainsKey(dtfId))
					continue;
				var dtf = fieldsById[dtfId] as DocTypeField;

				var control = new DocTypeFieldControl();
				control.DocTypeField = dtf;
				control.ControlId = dtfKey;
				string parentTriggerValue = null;
				string triggerValue = null;
				GetTriggerValuesForDocTypeFieldFromFormData(dtf, formData, control.ControlId, out parentTriggerValue, out triggerValue);

				var refreshNeeded = (fieldsToRefreshIds != null && (fieldsToRefreshIds.Contains(dtf.Id.Value) || (dtf.GlobalDocTypeFieldId.HasValue && fieldsToRefreshIds.Contains(dtf.GlobalDocTypeFieldId.Value))));
				// Without an event source every candidate with a trigger value or a filter is
				// reloaded, without the dependency and row checks.
				if (hasSourceFields && (triggerValue != null || refreshNeeded))
				{
					var dependsOnEvent = false;
					if (dtf.FieldChoicesDependOnDocTypeFieldId.HasValue && sourceFieldIds.Contains(dtf.FieldChoicesDependOnDocTypeFieldId.Value))
						dependsOnEvent = true;
					// A filter source counts as well as the direct dependency, checked for both
					// the field's own ID and its global ID.
					if (!dependsOnEvent && dependencyMap.TryGetValue(dtf.Id.Value, out var sources) && sources.Overlaps(sourceFieldIds))
						dependsOnEvent = true;
					if (!dependsOnEvent && dtf.GlobalDocTypeFieldId.HasValue && dependencyMap.TryGetValue(dtf.GlobalDocTypeFieldId.Value, out sources) && sources.Overlaps(sourceFieldIds))
						dependsOnEvent = true;

					if (!dependsOnEvent)
						continue;

					if (eventControlHasRowSuffix)
					{
						string targetRowSuffix;
						var targetHasRowSuffix = TryGetLineItemRowSuffix(dtfKey, out targetRowSuffix);
						// Compares the same four characters that TryGetLineItemRowSuffix read from
						// the initiator; targets with no row are skipped.
						if (!targetHasRowSuffix || !string.Equals(targetRowSuffix, eventInitiatorControlId.Substring(eventInitiatorControlId.IndexOf(_dtfIdLineItemSuffix, StringComparison.Ordinal) + _dtfIdLineItemSuffix.Length + 1, 4), StringComparison.Ordinal))
							continue;
					}
				}
				if (triggerValue != null || refreshNeeded)
				{
					// Source values are limited to this control's row so the filters see the row
					// being edited.
					var sourceValues = BuildSourceFieldValuesFromFormData(formData, control.ControlId);
					var dt = dtf.GetFieldChoicesAsDataTable(dtf.GetLocalOrSharedFieldChoices(parentTriggerValue, triggerValue, null, false, sourceValues));
					var data = new OnDemandComboBox1dDataTableDataSource(dt);
					var currentlySelectedRowValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(formData, control.ControlId);
					// The current selection is passed as a StartsWith filter, so the first page is
					// built around the selected value.
					var jsString = data.GetNextRowsAsJavascriptStringArray(
						0,
						s.DropDownChoiceItemsPerPage,
						true,
						s.AllowMultipleSelectionDropDownLists && dtf.AllowMultiSelect.Value,
						currentlySelectedRowValue,
						OnDemandComboBox._ODCB_FilterStyle.StartsWith);
					// Output shorter than three characters is treated as no rows, and the page is
					// rebuilt with no filter.
					if (jsString.Length < 3) // Failed to return any rows... get everyone
						jsString = data.GetNextRowsAsJavascriptStringArray(0, s.DropDownChoiceItemsPerPage, true, s.AllowMultipleSelectionDropDownLists && dtf.AllowMultiSelect.Value, null, OnDemandComboBox._ODCB_FilterStyle.StartsWith);
					var initial = currentlySelectedRowValue == null ? string.Empty : currentlySelectedRowValue.Value;
					retVal += GetOnDemandComboBoxReloadString(control.ControlId, jsString, initial);
				}
			}

			// All reload calls are joined into one script element; with none, its content is
			// empty.
			return HtmlHelper.GetScriptElementAsString(retVal, null);
		}

		/// <summary>
		/// {1} fills both display and value; this and the NoFilter form differ only in the fourth
		/// argument, true versus false.
		/// </summary>
		public static readonly string _fieldValueSetterStringFormat_OnDemandComboBox = "_ODCB_SetDisplayAndValue('{0}','{1}','{1}',true,true);";
		public static readonly string _fieldValueSetterStringFormat_OnDemandComboBox_NoFilter = "_ODCB_SetDisplayAndValue('{0}','{1}','{1}',false,true);";
		public static readonly string _fieldValueSetterStringFormat_TextBox = "textbox_setValue('{0}','{1}');";
		/// <summary>
		/// ID of the hidden input written by HandlePacketLookupsReturnKeyFieldIds and read back by
		/// GetPacketTemplateIds.
		/// </summary>
		public static readonly string _packetTemplatesControlId = "packetTemplateIds";
		/// <summary>
		/// Matched by prefix in GetLineItemRowCountFromFormData.
		/// </summary>
		public static readonly string _lineItemRowCountControlId = "lineitems_lineItemRowCount";
		/// <summary>
		/// Doubled braces escape literal braces for string.Format; the typeof guard skips the call
		/// when the page has no such function.
		/// </summary>
		public static readonly string _removeClearedItemAndShowClearButtonFunctionStringFormat = "if (typeof RemoveClearedItemAndShowClearButtonForId === 'function') {{ RemoveClearedItemAndShowClearButtonForId('{0}','{1}'); }}";
		public static readonly string _hideClearButtonFunctionStringFormat = "if (typeof HideClearButtonForId === 'function') HideClearButtonForId('{0}');";


		/// <summary>
		/// controlId and message go in verbatim between single quotes, so they must not hold quotes
		/// or backslashes.
		/// </summary>
		public static string GetShowErrorMessageScriptAsString(bool isOnDemandComboBox, string controlId, string message)
		{
			var functionName = isOnDemandComboBox ? "_ODCB_ShowErrorMessage" : "textbox_errormessage_show";
			return string.Format("{0}('{1}','{2}');", functionName, controlId, message);
		}

		/// <summary>
		/// Fields that use an entry list are shown as combo boxes, so their errors go through the
		/// combo box function.
		/// </summary>
		public static string GetShowErrorMessageScriptAsString(DocTypeField dtf, string controlId, string message)
		{
			return GetShowErrorMessageScriptAsString(dtf.UseEntryList.Value, controlId, message);
		}

		public static string GetHideErrorMessageScriptAsString(bool isOnDemandComboBox, string controlId)
		{
			var functionName = isOnDemandComboBox ? "_ODCB_HideErrorMessage" : "textbox_errormessage_hide";
			return string.Format("{0}('{1}');", functionName, controlId);
		}


		/// <summary>
		/// LineItems and NewLineItem are handled the same way when field controls are built;
		/// Regular means header fields.
		/// </summary>
		public enum TypeOfField
		{
			Regular,
			LineItems,
			NewLineItem,
		}

		/// <summary>
		/// Loads the doc type's header or line-item fields, minus any named "Filename", with
		/// template fields first, then by template order and name. Line-item controls get the
		/// placeholder row in their ID. firstDocTypeField is the first after sorting, or null when
		/// none load; a repeated name keeps its first field in the case-sensitive map.
		/// </summary>
		public static List<DocTypeFieldControl> GetDocTypeFieldsAsDocTypeFieldControls(bool isCodingQueue, Guid currentDocTypeId, TypeOfField typeOfFields, out Dictionary<string, DocTypeField> docTypeFieldsByName, out DocTypeField firstDocTypeField)
		{
			var forLineItems = typeOfFields == TypeOfField.LineItems || typeOfFields == TypeOfField.NewLineItem;
			var lineItemType = forLineItems ? DocTypeFieldLineItemType.LineItem : DocTypeFieldLineItemType.NonLineItem;
			var dtfCollection = new DocTypeFieldCollection();
			dtfCollection.LoadByDocTypeIdAndFieldType(currentDocTypeId, DocTypeFieldType.All, lineItemType);
			// The column name is escaped for the DataView filter expression syntax.
			dtfCollection.Filter = string.Format("{0} <> 'Filename'", SQLHelper.DataViewExpression.EscapeColumnName("Name"));
			// Sorting the boolean TemplateField descending puts true before false, so template
			// fields come first.
			dtfCollection.Sort = string.Format("{0} DESC, {1} ASC, {2} ASC", SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"), SQLHelper.DataViewExpression.EscapeColumnName("TemplateFieldOrder"), SQLHelper.DataViewExpression.EscapeColumnName("Name"));
			var lineItemNumberIdSuffixPlaceholder = GetLineItemNumberIdSuffixPlaceholder(forLineItems);

			var retVal = new List<DocTypeFieldControl>();
			docTypeFieldsByName = new Dictionary<string, DocTypeField>();
			firstDocTypeField = null;
			foreach (DocTypeField dtf in dtfCollection)
			{
				if (firstDocTypeField == null)
					firstDocTypeField = dtf;
				var dtfControl = new DocTypeFieldControl();
				dtfControl.DocTypeField = dtf;
				dtfControl.ControlId = GetDocTypeFieldControlId(dtf.Id.Value, forLineItems, lineItemNumberIdSuffixPlaceholder);
				dtfControl.ClearId = DocumentProperties.GetClearFieldControlId(dtf.Id.Value);
				dtfControl.LabelText = dtf.DisplayName;
				// Only template fields are shown; in a coding queue, auto-capture-date fields stay
				// hidden as well.
				if (dtfControl.DocTypeField.TemplateField.Value)
				{
					if (!isCodingQueue || !dtf.AutoCaptureDate.Value)
					{
						dtfControl.ShowField = true;
					}
				}
				retVal.Add(dtfControl);
				if (!docTypeFieldsByName.ContainsKey(dtf.Name))
					docTypeFieldsByName.Add(dtf.Name, dtf);
			}
			return retVal;
		}

		public static string GetLineItemNumberIdSuffixPlaceholder(bool isForLineItems)
		{
			if (!isForLineItems) return null;
			return _dtfIdLineItemNumberIdSuffixPlaceholder;
		}

		/// <summary>
		/// Loads the line-item fields only to count them; lineItemFieldsExist is set even when the
		/// button is hidden for multiple documents or a QCard.
		/// </summary>
		public static bool IsLineItemsButtonVisible(Guid currentDocTypeId, bool isCodingQueue, bool multipleDocsSelected, bool isForDocTypeQCard, out bool lineItemFieldsExist)
		{
			DocTypeField ignore;
			Dictionary<string, DocTypeField> docTypeFieldsByName;
			GetDocTypeFieldsAsDocTypeFieldControls(isCodingQueue, currentDocTypeId, TypeOfField.LineItems, out docTypeFieldsByName, out ignore);
			lineItemFieldsExist = docTypeFieldsByName.Count > 0;
			if (multipleDocsSelected || isForDocTypeQCard)
				return false;
			return lineItemFieldsExist;
		}

		/// <summary>
		/// Collects, without duplicates, the field IDs used as Field items in enabled external
		/// lookups of the doc type.
		/// </summary>
		public static List<Guid> GetOdbcLookupsDocTypeFieldIds(Guid currentDocTypeId)
		{
			var oc = new DocTypeFieldExternalLookupCollection();
			oc.LoadNonWorkflowByDocTypeId(currentDocTypeId, true);
			var retVal = new List<Guid>();
			foreach (DocTypeFieldExternalLookup doc in oc)
			{
				if (doc.Enabled.Value)
				{
					foreach (DocTypeFieldExternalLookupItem item in doc.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
					{
						if (item.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
						{
							if (!retVal.Contains(item.DocTypeFieldId.Value))
								retVal.Add(item.DocTypeFieldId.Value);
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// For header fields only, finds packet templates the user can use that list this doc type
		/// as a non-primary member with LookupFieldValues set. For each, the template's key field
		/// is resolved to this doc type's local copy and its ID returned; a key field shared by
		/// several templates appears once per template. The matching template IDs go into a hidden
		/// input for GetPacketTemplateIds.
		/// </summary>
		public static List<Guid> HandlePacketLookupsReturnKeyFieldIds(Guid currentDocTypeId, Guid currentUserId, TypeOfField typeOfField, ControlCollection controls)
		{
			var retVal = new List<Guid>();
			var packetTemplateIdsAsStrings = new List<string>();
			if (typeOfField == TypeOfField.Regular) // NOT for line items
			{
				var packetTemplates = new PacketTemplateCollection();
				if (packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(currentUserId, "AllowDocMetaEdit", currentDocTypeId))
				{
					foreach (PacketTemplate packetTemplate in packetTemplates)
					{
						if (currentDocTypeId == packetTemplate.PrimaryDocTypeId.Value)
							continue; // do NOT want if it's the primary doc-type...
						var catSubmitWithValues = new PacketTemplateDocType();
						if (catSubmitWithValues.LoadByPacketTemplateAndDocType(packetTemplate.Id.Value, currentDocTypeId))
						{
							if (catSubmitWithValues.LookupFieldValues.HasValue)
							{
								if (catSubmitWithValues.LookupFieldValues.Value)
								{
									var dtf = new DocTypeField();
									if (dtf.LoadByGlobalField(currentDocTypeId, packetTemplate.KeyDocTypeFieldId.Value))
									{
										retVal.Add(dtf.Id.Value);
										packetTemplateIdsAsStrings.Add(packetTemplate.Id.Value.ToString());
									}
								}
							}
						}
					}
				}
			}
			// The hidden input is added only when a template matched, so GetPacketTemplateIds
			// otherwise sees no field and returns an empty array.
			if (packetTemplateIdsAsStrings.Count > 0)
			{
				var controlValue = new HtmlInputHidden();
				controlValue.ID = DocumentPropertiesHelper._packetTemplatesControlId;
				controlValue.Value = string.Join(",", packetTemplateIdsAsStrings);
				controls.Add(controlValue);
			}
			return retVal;
		}

		/// <summary>
		/// Finds line-item rows for which no control of any field was posted and returns their
		/// control IDs. With fields A and B holding three rows and only rows 0 and 1 posted, it
		/// returns the IDs for row 0002 of A and B and sets the count to 1. Form keys must match
		/// the ID exactly, so keys with trailing parts do not count as posted.
		/// </summary>
		public static string[] Ajax_PerformLookupAndReturnContent_GetNewLineItemRowFieldIds(NameValueCollection formData, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi, out int newLineItemRowCount)
		{
			var formKeys = formData.Keys.Cast<string>();
			var newRowControlIds = new List<string>();

			// Rows for which at least one control was posted from the UI
			var postedRowIndexes = new HashSet<int>();
			// The first pass marks a row as posted if any field has a control for it, so a row is
			// new only when every field lacks it.
			foreach (var dtfId in dLineItemFieldsAndValuesFromUi.Keys)
			{
				var rowCount = dLineItemFieldsAndValuesFromUi[dtfId].Count;
				for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
				{
					if (formKeys.Contains(GetDocTypeFieldControlId(dtfId, true, rowIndex)))
						postedRowIndexes.Add(rowIndex);
				}
			}

			var newRowIndexes = new HashSet<int>();
			foreach (var dtfId in dLineItemFieldsAndValuesFromUi.Keys)
			{
				var rowCount = dLineItemFieldsAndValuesFromUi[dtfId].Count;
				for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
				{
					var controlId = GetDocTypeFieldControlId(dtfId, true, rowIndex);
					if (!formKeys.Contains(controlId) && !postedRowIndexes.Contains(rowIndex))
					{
						newRowIndexes.Add(rowIndex);
						newRowControlIds.Add(controlId);
					}
				}
			}

			// Counts distinct new rows, not control IDs, which can be several per row.
			newLineItemRowCount = newRowIndexes.Count;
			return newRowControlIds.ToArray();
		}
	}
}
