/*
 * Reads a workflow trigger's settings out of the XML in Trigger.Xml and turns them into typed
 * enums, numbers, lists and UI option arrays. Most getters ask LoadPropertyFromXml for one stored
 * string, parse it, and return a fixed fallback instead of an exception when the string is missing
 * or does not parse. Settings tied to a document field count only when the field id stored beside
 * them matches Trigger.DocTypeFieldId in "N" form. Other getters load doc types, fields, users and
 * groups through their collections into ListItem arrays of name plus 32-digit "N" Guid text.
 * DocTypeFieldValuesAsList combines several of these getters into the value list for the selected
 * field.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI.WebControls;
using System.Xml.Serialization;


namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        public abstract partial class TriggerType
        {
            #region Enumerations
            /// <summary>
            /// The getters below turn stored text into these enums with Enum.Parse. It matches
            /// member names case-sensitively and also accepts numeric text. Renaming a member makes
            /// previously stored names fail to parse, and the getter then falls back to its
            /// default.
            /// </summary>
            public enum EventType
            {
                Live,
                Scheduled
            }

            public enum ScheduleRunType
            {
                ScheduleOnly,
                ServiceStartAndSchedule
            }
            
            /// <summary>
            /// DocTypeFieldEvaluation falls back to None. Only Selected makes
            /// DocTypeFieldValuesAsList produce any values.
            /// </summary>
            public enum DocTypeFieldEvaluationType
            {
                None,
                Selected,
                HasValue,
                LacksValue
            }
            
            public enum UserGroupEvaluationType
            {
                All,
                SelectedUsers,
                SelectedGroups,
                SelectedUsersAndGroups
            }

            public enum APGroupEvaluationType
            {
                Single,
                Group
            }

            public enum ApprovalProcessEvaluationType
            {
                All,
                Selected
            }

            /// <summary>
            /// CaptureFormat falls back to All when no valid name is stored. The list of formats
            /// itself is read separately by CaptureFormats.
            /// </summary>
            public enum CaptureFormatType
            {
                All,
                Selected
            }

            public enum CaptureSourceType
            {
                All,
                CaptureFormSubmission,
                CatalogScanner,
                DirectScan,
                DragAndDropUpload,
                ElectronicUpload,
                CaptureJobNoDescriptor,
                QCard,
                CaptureJobXml,
                Zonal,
                WebService,
                SharedFolder,
                EmailImport,
                FlatFile
            }

            public enum ContentQueryType
            {
                All,
                AllLimited,
                FullText,
                FieldValue,
                FieldValueLimited,
                ModifiedDateRange,
                ModifiedDateRangeForUniqueValues
            }

            /// <summary>
            /// ContentQueryReturn defaults to All. Only Newest turns
            /// IncludeDocumentIdInWorkflowRuleCompletion off.
            /// </summary>
            public enum ContentQueryReturnType
            {
                All,
                Newest
            }

            /// <summary>
            /// The numeric, text and date comparison getters all fall back to their Equals member
            /// when the stored text is missing or unknown.
            /// </summary>
            public enum DocTypeFieldNumericType
            {
                Equals,
                Range
            }

            public enum DocTypeFieldTextType
            {
                Equals
            }

            public enum DocTypeFieldDateType
            {
                Equals,
                LessThanOrEqualToCurrent,
                LessThanOrEqualToCurrentPlusOffset,
                EqualToCurrent,
                GreaterThanOrEqualToCurrent,
                GreaterThanOrEqualToCurrentPlusOffset
            }

            public enum ContentAgeType
            {
                Created,
                CurrentMajorMinorVersion,
                CurrentMajorVersion
            }

            public enum StageChangeEvaluationType
            {
                All,
                NewArrivals,
                Completions,
                RejectionCompletions,
                AllApprovals,
                AllApprovalsExceptFinal,
                AllRejections, 
                AllRejectionsExceptFirst,
                Approve,
                Reject,
                RejectSource,
                ArrivalToStage,
                AdminRemoval
            }

            public enum FieldEvalSource
            {
                None,
                Parameters,
                Document
            }

            public enum PacketCompletionType
            {
                Complete,
                Incomplete
            }
            #endregion

            #region Properties
            /// <summary>
            /// This getter does not test for empty text first. A null or unknown value makes
            /// Enum.Parse throw, and the catch turns that into All. Numeric text such as "1" parses
            /// without an exception and gives Selected.
            /// </summary>
            protected WorkflowTrigger.TriggerType.CaptureFormatType CaptureFormat
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    // The dictionary output is ignored here. Only the field-scoped getters consult
                    // it for the stored field id.
                    string value = LoadPropertyFromXml(Trigger.Xml, IdCaptureFormatType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.CaptureFormatType format;

                    try
                    {
                        format = (WorkflowTrigger.TriggerType.CaptureFormatType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.CaptureFormatType), value);
                    }
                    catch
                    {
                        return WorkflowTrigger.TriggerType.CaptureFormatType.All;
                    }

                    return format;
                }
            }

            /// <summary>
            /// Checks for empty text before parsing, so null, empty and unparsable values all end
            /// at None. The empty catch lets parse failures fall through to that same final return.
            /// </summary>
            protected WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType DocTypeFieldEvaluation
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldEvaluationType, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            return (WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType)Enum.Parse(
                                typeof(WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType), value);
                        }
                        catch
                        {

                        }
                    }

                    return WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.None;
                }
            }

            /// <summary>
            /// Falls back to All for missing or unknown text, because Enum.Parse throws on null,
            /// empty or unmatched names.
            /// </summary>
            protected WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType ApprovalProcessEvaluation
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdApprovalProcessEvaluationType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType format;

                    try
                    {
                        format = (WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType.All;
                    }

                    return format;
                }
            }

            /// <summary>
            /// Falls back to Single, the first member, whenever the stored text is missing or is
            /// not a member name.
            /// </summary>
            protected WorkflowTrigger.TriggerType.APGroupEvaluationType APGroupEvaluation
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdAPGroupEvaluationType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.APGroupEvaluationType format;

                    try
                    {
                        format = (WorkflowTrigger.TriggerType.APGroupEvaluationType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.APGroupEvaluationType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.APGroupEvaluationType.Single;
                    }

                    return format;
                }
            }

            /// <summary>
            /// Parses into WorkflowRule's enum rather than one of TriggerType's. When nothing valid
            /// is stored it returns null instead of a default, so DocTypeFieldValuesAsList can tell
            /// an unset type apart from a real member.
            /// </summary>
            protected WorkflowRule.DocTypeFieldValueType? DocTypeFieldValueType
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldValueType, out dictionary);

                    try
                    {
                        WorkflowRule.DocTypeFieldValueType type;
                        // Enum.TryParse returns false for null or unmatched text rather than
                        // throwing, so that path reaches the null return.
                        if (Enum.TryParse(value, out type))
                        {
                            return type;
                        }
                    }
                    catch
                    {

                    }

                    return null;
                }
            }

            /// <summary>
            /// Missing or unknown text yields Equals, the only member of this enum.
            /// </summary>
            protected WorkflowTrigger.TriggerType.DocTypeFieldTextType DocTypeFieldTextEnum
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdDocTypeFieldTextType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldTextType type;

                    try
                    {
                        type = (WorkflowTrigger.TriggerType.DocTypeFieldTextType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.DocTypeFieldTextType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldTextType.Equals;
                    }

                    return type;
                }
            }

            /// <summary>
            /// Missing or unknown text yields Equals rather than Range.
            /// </summary>
            protected WorkflowTrigger.TriggerType.DocTypeFieldNumericType DocTypeFieldNumericEnum
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldNumericType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldNumericType type;

                    try
                    {
                        type = (WorkflowTrigger.TriggerType.DocTypeFieldNumericType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.DocTypeFieldNumericType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldNumericType.Equals;
                    }

                    return type;
                }
            }

            /// <summary>
            /// Missing or unknown text yields Equals.
            /// </summary>
            protected WorkflowTrigger.TriggerType.DocTypeFieldDateType DocTypeFieldDateEnum
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldDateType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldDateType type;

                    try
                    {
                        type = (WorkflowTrigger.TriggerType.DocTypeFieldDateType)Enum.Parse(
                            typeof(WorkflowTrigger.TriggerType.DocTypeFieldDateType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.DocTypeFieldDateType.Equals;
                    }

                    return type;
                }
            }

            /// <summary>
            /// Returns the stored offset only when the field id saved beside it equals
            /// Trigger.DocTypeFieldId written with ToString("N"), which gives 32 lower-case hex
            /// digits and no hyphens. Otherwise, or when the text is not an Int32, it returns null.
            /// Example: stored "-5" with a matching id gives -5, while the same text saved for
            /// another field gives null.
            /// </summary>
            protected Int32? DocTypeFieldDateValueOffset
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldDateValueOffset, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        // Both a trigger field id and a stored field id are required; if either is
                        // missing the offset is ignored.
                        if (Trigger.DocTypeFieldId.HasValue &&
                            dictionary.ContainsKey(IdDocTypeFieldId))
                        {
                            // The == comparison is ordinal and case-sensitive, so the stored id
                            // must be in the same lower-case form that Guid.ToString("N") writes.
                            if (dictionary[IdDocTypeFieldId] == 
                                Trigger.DocTypeFieldId.Value.ToString("N"))
                            {
                                int num;
                                if (!int.TryParse(value, out num))
                                {
                                    return null;
                                }
                                else
                                {
                                    return num;
                                }
                            }
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// Lists the users linked to this trigger only when the stored user/group source id
            /// equals UserGroupSourceId; otherwise the array is empty. Each item shows the user's
            /// DomainUserName as text and carries the user id in "N" form as its value.
            /// </summary>
            protected ListItem[] UsersSelectedBySourceListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdUserGroupSourceId, out dictionary);

                    if (!string.IsNullOrEmpty(value) && value == UserGroupSourceId)
                    {
                        WorkflowTriggerUserCollection userCollection =
                            Trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId;

                        foreach (WorkflowTriggerUser wtUser in userCollection)
                        {
                            // The array grows by one slot per user, so its length equals the
                            // number of items added. An empty collection leaves the zero-length
                            // array.
                            Array.Resize(ref items, items.Length + 1);
                            items[items.Length - 1] = new ListItem(
                                wtUser.UpToUserByUserId.DomainUserName,
                                wtUser.UserId.Value.ToString("N"));
                        }
                    }

                    return items;
                }
            }

            /// <summary>
            /// Mirrors UsersSelectedBySourceListItems for groups. It uses the same source-id test,
            /// the group Name as text and the group id in "N" form as value.
            /// </summary>
            protected ListItem[] GroupsSelectedBySourceListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdUserGroupSourceId, out dictionary);

                    if (!string.IsNullOrEmpty(value) && value == UserGroupSourceId)
                    {
                        WorkflowTriggerGroupCollection groupCollection =
                            Trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId;

                        foreach (WorkflowTriggerGroup wtGroup in groupCollection)
                        {
                            Array.Resize(ref items, items.Length + 1);
                            items[items.Length - 1] = new ListItem(
                                wtGroup.UpToGroupByGroupId.Name,
                                wtGroup.GroupId.Value.ToString("N"));
                        }
                    }

                    return items;
                }
            }

            /// <summary>
            /// Returns no items when the trigger has no catalog or its catalog id is Guid.Empty.
            /// Otherwise it loads every doc type of that catalog and lists each one's name and "N"
            /// id.
            /// </summary>
            protected ListItem[] DocTypeListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];
                    DocTypeCollection docTypeCollection = new DocTypeCollection();

                    if (!Trigger.CatalogId.HasValue || Trigger.CatalogId == Guid.Empty)
                    {
                        return items;
                    }

                    docTypeCollection.LoadByCatalogId(Trigger.CatalogId.Value);

                    for (int i = 0; i < docTypeCollection.Count; i++)
                    {
                        Array.Resize(ref items, items.Length + 1);
                        // Indexing by i works here because no doc type is skipped, so i always
                        // equals the newly added last slot.
                        items[i] = new ListItem(docTypeCollection[i].Name,
                            docTypeCollection[i].Id.Value.ToString("N"));
                    }

                    return items;
                }
            }

            /// <summary>
            /// Splits the stored text on line feeds and drops empty entries, so "pdf\ntif\n\n"
            /// gives ["pdf", "tif"]. Carriage returns are kept, so "pdf\r\ntif" gives "pdf\r" and
            /// "tif". Missing text gives an empty list.
            /// </summary>
            protected List<string> CaptureFormats
            {
                get
                {
                    List<string> formats = new List<string>();

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdCaptureFormats, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        string[] exts = value.Split(new char[] { '\n' },
                            StringSplitOptions.RemoveEmptyEntries);

                        for (int i = 0; i < exts.Length; i++)
                        {
                            formats.Add(exts[i]);
                        }
                    }

                    return formats;
                }
            }

            /// <summary>
            /// Returns the stored value only when it was saved for the trigger's current
            /// DocTypeFieldId, compared as "N" text. In every other case the result is the empty
            /// string, never null.
            /// </summary>
            protected string DocTypeFieldValue
            {
                get
                {
                    string result = "";

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdDocTypeFieldValue, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (Trigger.DocTypeFieldId.HasValue &&
                            dictionary.ContainsKey(IdDocTypeFieldId))
                        {
                            if (dictionary[IdDocTypeFieldId] ==
                                Trigger.DocTypeFieldId.Value.ToString("N"))
                            {
                                result = value;
                            }
                        }

                    }

                    return result;
                }
            }

            /// <summary>
            /// Returns 0 when no value is stored, when Trigger.DocTypeFieldId is unset, or when the
            /// stored id names another field. It returns null only when the stored text for the
            /// matching field fails Decimal.TryParse, which parses in the current culture. Example:
            /// "12.5" saved for the current field gives 12.5, and the same text saved for another
            /// field gives 0.
            /// </summary>
            protected Decimal? DocTypeFieldNumericRangeFromAndIncluding
            {
                get
                {
                    Decimal result = 0;

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldNumericRangeFromAndIncluding, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (Trigger.DocTypeFieldId.HasValue &&
                            dictionary.ContainsKey(IdDocTypeFieldId))
                        {
                            if (dictionary[IdDocTypeFieldId] ==
                                Trigger.DocTypeFieldId.Value.ToString("N"))
                            {
                                // TryParse sets result to 0 on failure, so the explicit null
                                // return is what marks unparsable text.
                                if (!Decimal.TryParse(value, out result))
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// Follows the same rules as the lower bound: 0 when absent or stored for another
            /// field, and null only when the matching text is not a decimal.
            /// </summary>
            protected Decimal? DocTypeFieldNumericRangeToAndIncluding
            {
                get
                {
                    Decimal result = 0;

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldNumericRangeToAndIncluding, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (Trigger.DocTypeFieldId.HasValue &&
                            dictionary.ContainsKey(IdDocTypeFieldId))
                        {
                            if (dictionary[IdDocTypeFieldId] ==
                                Trigger.DocTypeFieldId.Value.ToString("N"))
                            {
                                if (!Decimal.TryParse(value, out result))
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// Splits the stored choices on line feeds, dropping empty lines, once the stored field
            /// id matches Trigger.DocTypeFieldId. Example: "Red\nBlue" saved for the current field
            /// gives ["Red", "Blue"]; any other case gives an empty list.
            /// </summary>
            protected List<string> DocTypeFieldChoicesSelected
            {
                get
                {
                    List<string> results = new List<string>();

                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdDocTypeFieldChoicesSelected, out dictionary);

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (Trigger.DocTypeFieldId.HasValue &&
                            dictionary.ContainsKey(IdDocTypeFieldId))
                        {
                            // Unlike the other field-scoped getters, this id test ignores case
                            // under the current culture, so an upper-case stored id still matches.
                            if (string.Compare(dictionary[IdDocTypeFieldId],
                                Trigger.DocTypeFieldId.Value.ToString("N"), 
                                StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                string[] values = value.Split(
                                    new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                                for (int i = 0; i < values.Length; i++)
                                {
                                    results.Add(values[i]);
                                }
                            }
                        }
                    }

                    return results;
                }
            }

            /// <summary>
            /// Lists the non-line-item search fields of the trigger's doc type, leaving out
            /// auto-increment fields that do not allow override. With no DocTypeId the array is
            /// empty.
            /// </summary>
            protected ListItem[] NonLineItemDocTypeFieldListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];

                    DocTypeFieldCollection docTypeFieldCollection =
                        new DocTypeFieldCollection();

                    if (Trigger.DocTypeId.HasValue)
                    {
                        docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
                            Trigger.DocTypeId.Value, DocTypeFieldType.Search,
                            DocTypeFieldLineItemType.NonLineItem);

                        for (int i = 0; i < docTypeFieldCollection.Count; i++)
                        {
                            // AutoIncrement and AllowIncrementOverride are read through .Value, so
                            // both must be set on every loaded field. A field with AutoIncrement
                            // true and AllowIncrementOverride false is skipped; every other
                            // combination is listed.
                            if (docTypeFieldCollection[i].AutoIncrement.Value && !docTypeFieldCollection[i].AllowIncrementOverride.Value)
                            {
                                continue;
                            }

                            Array.Resize(ref items, items.Length + 1);
                            items[items.Length - 1] = new ListItem(
                                docTypeFieldCollection[i].Name,
                                docTypeFieldCollection[i].Id.Value.ToString("N"));
                        }
                    }

                    return items;
                }
            }

            /// <summary>
            /// Lists the global fields loaded for the trigger's doc type, with the same
            /// auto-increment exclusion. With no DocTypeId the array is empty.
            /// </summary>
            protected ListItem[] GlobalDocTypeFieldListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];

                    if (!Trigger.DocTypeId.HasValue)
                    {
                        return items;
                    }

                    DocTypeFieldCollection docTypeFieldCollection =
                        new DocTypeFieldCollection();

                    docTypeFieldCollection.LoadGlobalDocTypeFieldsByDocType(
                        Trigger.DocTypeId.Value);

                    for (int i = 0; i < docTypeFieldCollection.Count; i++)
                    {
                        if (docTypeFieldCollection[i].AutoIncrement.Value && !docTypeFieldCollection[i].AllowIncrementOverride.Value)
                        {
                            continue;
                        }

                        Array.Resize(ref items, items.Length + 1);
                        items[items.Length - 1] = new ListItem(
                            docTypeFieldCollection[i].Name,
                            docTypeFieldCollection[i].Id.Value.ToString("N"));
                    }
                   
                    return items;
                }
            }

            /// <summary>
            /// Lists global fields of both line-item kinds, independent of the trigger's catalog or
            /// doc type, again omitting auto-increment fields without override.
            /// </summary>
            protected ListItem[] GlobalFieldListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];
                    DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();

                    docTypeFieldCollection.LoadGlobalFields(DocTypeFieldLineItemType.Both);

                    for (int i = 0; i < docTypeFieldCollection.Count; i++)
                    {
                        if (docTypeFieldCollection[i].AutoIncrement.Value && !docTypeFieldCollection[i].AllowIncrementOverride.Value)
                        {
                            continue;
                        }

                        Array.Resize(ref items, items.Length + 1);
                        items[items.Length - 1] = new ListItem(
                            docTypeFieldCollection[i].Name,
                            docTypeFieldCollection[i].Id.Value.ToString("N"));
                    }

                    return items;
                }
            }

            /// <summary>
            /// Uses the primary doc type of the trigger's packet template rather than
            /// Trigger.DocTypeId, listing its non-line-item search fields with the same
            /// auto-increment exclusion. It returns an empty array when no packet template is set.
            /// PrimaryDocTypeId is read with .Value, so the template must have one.
            /// </summary>
            protected ListItem[] PacketTemplatePrimaryDocTypeFieldListItems
            {
                get
                {
                    ListItem[] items = new ListItem[0];

                    if (!Trigger.PacketTemplateId.HasValue)
                    {
                        return items;
                    }

                    DocTypeFieldCollection docTypeFieldCollection =
                        new DocTypeFieldCollection();

                    docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
                        Trigger.UpToPacketTemplateByPacketTemplateId.PrimaryDocTypeId.Value,
                        DocTypeFieldType.Search,
                        DocTypeFieldLineItemType.NonLineItem);

                    for (int i = 0; i < docTypeFieldCollection.Count; i++)
                    {
                        if (docTypeFieldCollection[i].AutoIncrement.Value && !docTypeFieldCollection[i].AllowIncrementOverride.Value)
                        {
                            continue;
                        }

                        Array.Resize(ref items, items.Length + 1);
                        items[items.Length - 1] = new ListItem(
                            docTypeFieldCollection[i].Name,
                            docTypeFieldCollection[i].Id.Value.ToString("N"));
                    }

                    return items;
                }
            }

            /// <summary>
            /// Public, unlike most getters here. Missing or unknown text falls back to All.
            /// </summary>
            public ContentQueryType ContentQuery
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdContentQueryType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryType query;

                    try
                    {
                        query = (Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryType)
                            Enum.Parse(typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryType.All;
                    }

                    return query;
                }
            }

            protected ContentQueryReturnType ContentQueryReturn
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdContentQueryReturnType, out dictionary);

                    Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryReturnType query;

                    try
                    {
                        query = (Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryReturnType)
                            Enum.Parse(typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryReturnType), value);
                    }
                    catch
                    {
                        return Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.ContentQueryReturnType.All;
                    }

                    return query;
                }
            }

            /// <summary>
            /// Returns the stored text unparsed, exactly as LoadPropertyFromXml yields it.
            /// </summary>
            protected string ContentQueryFullTextString
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(
                        Trigger.Xml, IdContentQueryFullTextString, out dictionary);

                    return value;
                }
            }

            /// <summary>
            /// Builds the comparison values for the selected field. Nothing is produced unless
            /// DocTypeFieldEvaluation is Selected and a DocTypeFieldId is set. Entry-list fields
            /// contribute every selected choice as a string. Other fields follow
            /// DocTypeFieldValueType: TextEquals adds one string, NumericRange adds the two bounds
            /// as decimals, and the two current-plus-offset date types add the Int32 offset if one
            /// is stored. Any other value type, or none, gives an empty list.
            /// </summary>
            protected List<object> DocTypeFieldValuesAsList
            {
                get
                {
                    List<object> values = new List<object>();

                    if (DocTypeFieldEvaluation == TriggerType.DocTypeFieldEvaluationType.Selected)
                    {
                        if (!Trigger.DocTypeFieldId.HasValue)
                        {
                            return values;
                        }

                        // Returns early when there is no text value, no selected choice and a
                        // range bound is null. A bound is null only when its stored text failed to
                        // parse, since the range getters return 0 when nothing is stored.
                        if (string.IsNullOrEmpty(DocTypeFieldValue) &&
                            DocTypeFieldChoicesSelected.Count == 0 &&
                            (!DocTypeFieldNumericRangeFromAndIncluding.HasValue ||
                            !DocTypeFieldNumericRangeToAndIncluding.HasValue))
                        {
                            return values;
                        }

                        // UseEntryList is read with .Value on the field loaded through
                        // DocTypeFieldId, so that related field must exist and carry the flag.
                        if (Trigger.UpToDocTypeFieldByDocTypeFieldId.UseEntryList.Value)
                        {
                            foreach (string choice in DocTypeFieldChoicesSelected)
                            {
                                values.Add(choice);
                            }
                        }
                        else
                        {
                            if (DocTypeFieldValueType.HasValue)
                            {
                                // Each getter used here re-reads and re-parses Trigger.Xml on
                                // every access, including this second read of
                                // DocTypeFieldValueType.
                                switch (DocTypeFieldValueType.Value)
                                {
                                    case WorkflowRule.DocTypeFieldValueType.TextEquals:
                                        values.Add(DocTypeFieldValue);
                                        break;

                                    // Example: stored bounds "10" and "20" for the current field
                                    // add 10m and then 20m. Index 0 is always the lower bound.
                                    case WorkflowRule.DocTypeFieldValueType.NumericRange:
                                        values.Add(DocTypeFieldNumericRangeFromAndIncluding.Value);
                                        values.Add(DocTypeFieldNumericRangeToAndIncluding.Value);
                                        break;

                                    // Both offset directions add the same single offset value.
                                    // Nothing is added if the offset is missing, stored for
                                    // another field, or not an integer.
                                    case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset:
                                    case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrentPlusOffset:
                                        if (DocTypeFieldDateValueOffset.HasValue)
                                        {
                                            values.Add(DocTypeFieldDateValueOffset.Value);
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    return values;
                }
            }

            /// <summary>
            /// Collects the user ids of every WorkflowTriggerUser linked to the trigger, without
            /// the source-id test that UsersSelectedBySourceListItems applies.
            /// </summary>
            protected List<Guid> UserIdsAsList
            {
                get
                {
                    List<Guid> values = new List<Guid>();

                    foreach (WorkflowTriggerUser wtUser in Trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId)
                    {
                        values.Add(wtUser.UserId.Value);
                    }

                    return values;
                }
            }

            /// <summary>
            /// Does the same as UserIdsAsList for the linked groups.
            /// </summary>
            protected List<Guid> GroupIdsAsList
            {
                get
                {
                    List<Guid> values = new List<Guid>();

                    foreach (WorkflowTriggerGroup wtGroup in Trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId)
                    {
                        values.Add(wtGroup.GroupId.Value);
                    }

                    return values;
                }
            }

            /// <summary>
            /// Falls back to DefaultMaxRecordsToProcess when the stored text is missing or not an
            /// Int32. Any parsed number, including 0 or a negative one, is returned unchanged.
            /// </summary>
            public int MaxRecordsToProcess
            {
                get
                {
                    Dictionary<string, string> dictionary;
                    string value = LoadPropertyFromXml(Trigger.Xml, IdMaxRecordsToProcess, out dictionary);

                    int result;
                    if (!Int32.TryParse(value, out result))
                    {
                        return DefaultMaxRecordsToProcess;
                    }

                    return result;
                }
            }

            /// <summary>
            /// True unless ContentQueryReturn is Newest. Because that getter falls back to All, a
            /// missing or invalid setting also yields true.
            /// </summary>
            public bool IncludeDocumentIdInWorkflowRuleCompletion
            {
                get
                {
                    return ContentQueryReturn != ContentQueryReturnType.Newest;
                }
            }
            #endregion
        }
    }
}
