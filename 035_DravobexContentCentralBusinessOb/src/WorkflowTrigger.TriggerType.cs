/*
 * Turns the values of a workflow trigger's settings controls into the trigger's XML and related
 * records, checks that the chosen options are complete, and evaluates the conditions that trigger
 * types share. The Save methods look up controls by id under a given UI control, pass each
 * selected value to UpdateXml, and throw an Exception with a localized message when a required
 * choice is missing. SaveQueueUIDetails chains these savers in a fixed order over one generated
 * XmlDocument and only then stores the result in Trigger.Xml. GetQueueAbstractDetails builds a
 * label-to-text summary from the same settings. The Passes methods compare the trigger's stored
 * ids with the document or parameters being processed and return false on any mismatch or missing
 * data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        public abstract partial class TriggerType
        {
            #region Helper methods
            /// <summary>
            /// Adds the selected user and group names to a summary dictionary keyed by localized
            /// labels. Names are joined with ";", so users "a" and "b" give "a;b" under SR_Users,
            /// while one user gives SR_User. An empty collection adds no entry, and because
            /// Dictionary.Add throws on an existing key, the caller's dictionary must not already
            /// hold these labels.
            /// </summary>
            protected void AddUsersAndGroupsSelectedtoDetails(Dictionary<string, string> details)
            {
                if (UserGroupEvaluation == UserGroupEvaluationType.SelectedUsers ||
                    UserGroupEvaluation == UserGroupEvaluationType.SelectedUsersAndGroups)
                {
                    string userNames = "";


                    WorkflowTriggerUserCollection collection = Trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId;
                    if (collection.Count > 0)
                    {
                        foreach (WorkflowTriggerUser user in collection)
                        {
                            // The separator goes before every name except the first, so the result
                            // has no leading or trailing ";".
                            if (userNames.Length > 0)
                                userNames += ";";
                            userNames += user.UpToUserByUserId.DomainUserName;
                        }

                        // The label is singular or plural to match the count.
                        if (collection.Count == 1)
                            details.Add(LocalizedResources.SR_User, userNames);
                        else
                            details.Add(LocalizedResources.SR_Users, userNames);
                    }
                }

                // This if/else chain is separate from the user block, so SelectedUsersAndGroups
                // adds both a user entry and a group entry.
                if (UserGroupEvaluation == UserGroupEvaluationType.SelectedGroups ||
                    UserGroupEvaluation == UserGroupEvaluationType.SelectedUsersAndGroups)
                {
                    string groupNames = "";

                    WorkflowTriggerGroupCollection collection = Trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId;
                    if (collection.Count > 0)
                    {
                        foreach (WorkflowTriggerGroup group in collection)
                        {
                            if (groupNames.Length > 0)
                                groupNames += ";";
                            groupNames += group.UpToGroupByGroupId.Name;
                        }

                        if (collection.Count == 1)
                            details.Add(LocalizedResources.SR_Group, groupNames);
                        else
                            details.Add(LocalizedResources.SR_Groups, groupNames);
                    }
                }
                else if (UserGroupEvaluation == UserGroupEvaluationType.All)
                {
                    // Reached only when the evaluation type is neither SelectedGroups nor
                    // SelectedUsersAndGroups; the text "All" stands in for a name list.
                    details.Add(LocalizedResources.SR_Users, UserGroupEvaluationType.All.ToString());
                }
            }

            /// <summary>
            /// Writes the user/group evaluation type and source id to the XML and replaces the
            /// trigger's user and group rows with those selected in the UI. Nothing happens if the
            /// evaluation type drop-down is not found. All checks run before any rows are deleted,
            /// so a missing source, user or group throws with the stored rows still in place.
            /// </summary>
            protected void SaveUsersAndGroupsSelected(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                DropDownList userGroupEvaluationTypeBox = UI.FindControl(IdUserGroupEvaluationType) as DropDownList;
                if (userGroupEvaluationTypeBox != null)
                {
                    UpdateXml(xmlDoc, IdUserGroupEvaluationType, userGroupEvaluationTypeBox.SelectedValue, new Dictionary<string, string>());

                    // A source id must already be set on the active trigger type; the message is
                    // formatted with the control id so the missing setting can be identified.
                    if (string.IsNullOrEmpty(Trigger.ActiveTriggerType.UserGroupSourceId))
                        throw new Exception(string.Format(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_UserGroupSourceNotSet, IdUserGroupSourceId));

                    UpdateXml(xmlDoc, IdUserGroupSourceId, Trigger.ActiveTriggerType.UserGroupSourceId, new Dictionary<string, string>());

                    // Both lists are read whatever the evaluation type, and only the ones the type
                    // needs are checked and saved below.
                    ListItem[] usersSelected = GetUsersSelectedFromControl(UI);
                    ListItem[] groupsSelected = GetGroupsSelectedFromControl(UI);

                    if (userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsers.ToString() ||
                        userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsersAndGroups.ToString())
                    {
                        if (usersSelected.Length == 0)
                            throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectUser);
                    }

                    if (userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedGroups.ToString() ||
                        userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsersAndGroups.ToString())
                    {
                        if (groupsSelected.Length == 0)
                            throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveUsersAndGroupsSelected_SelectGroup);
                    }


                    // For an existing trigger, the old user rows are marked deleted and saved at
                    // once, so they are gone from storage before the new rows are added. The new
                    // rows are only added to the collection here and are not saved in this method.
                    if (userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsers.ToString() ||
                        userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsersAndGroups.ToString())
                    {
                        WorkflowTriggerUserCollection collection = Trigger.WorkflowTriggerUserCollectionByWorkflowTriggerId;
                        if (!Trigger.IsNew)
                        {
                            collection.MarkAllAsDeleted();
                            collection.Save();
                        }

                        foreach (ListItem user in usersSelected)
                        {
                            WorkflowTriggerUser trigUser = collection.AddNew();
                            // Each list item's value must parse as a Guid; any other text makes
                            // the Guid constructor throw.
                            trigUser.UserId = new Guid(user.Value);
                        }
                    }

                    // The group rows are replaced in the same way as the user rows above.
                    if (userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedGroups.ToString() ||
                        userGroupEvaluationTypeBox.SelectedValue == UserGroupEvaluationType.SelectedUsersAndGroups.ToString())
                    {
                        WorkflowTriggerGroupCollection collection = Trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId;
                        if (!Trigger.IsNew)
                        {
                            collection.MarkAllAsDeleted();
                            collection.Save();
                        }

                        foreach (ListItem group in groupsSelected)
                        {
                            WorkflowTriggerGroup trigGroup = collection.AddNew();
                            trigGroup.GroupId = new Guid(group.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// Saves the total-items setting from whichever kind of control has the given id: a
            /// numeric editor gives its integer value as text, and a drop-down gives its selected
            /// value. The two types are unrelated, so at most one of the casts matches and only one
            /// write happens.
            /// </summary>
            protected void SaveTotalItemsToXml(XmlDocument xmlDoc, System.Web.UI.Control UI, string controlId)
            {
                WebNumericEditor totalItemsBox = UI.FindControl(controlId) as WebNumericEditor;
                if (totalItemsBox != null)
                {
                    UpdateXml(xmlDoc, controlId, Convert.ToString(totalItemsBox.ValueInt), new Dictionary<string, string>());
                }

                DropDownList totalItemsDBox = UI.FindControl(controlId) as DropDownList;
                if (totalItemsDBox != null)
                {
                    UpdateXml(xmlDoc, controlId, totalItemsDBox.SelectedValue, new Dictionary<string, string>());
                }
            }

            /// <summary>
            /// Records the approval process evaluation type. Choosing All clears the trigger's
            /// single approval process id, because with All no particular process is kept.
            /// </summary>
            protected void SaveApprovalProcessEvaluationTypeToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                DropDownList approvalProcessBox = UI.FindControl(IdApprovalProcessEvaluationType) as DropDownList;
                if (approvalProcessBox != null)
                {
                    UpdateXml(xmlDoc, IdApprovalProcessEvaluationType, approvalProcessBox.SelectedValue, new Dictionary<string, string>());

                    if (approvalProcessBox.SelectedValue == ApprovalProcessEvaluationType.All.ToString())
                        Trigger.ApprovalProcessId = null;
                }
            }

            /// <summary>
            /// Records whether the trigger targets a single approval process or a group of them,
            /// and keeps only the id that matches the choice. The check runs before the other id is
            /// cleared, so a missing id throws with the trigger unchanged. Any other selected value
            /// is only written to the XML.
            /// </summary>
            protected void SaveAPGroupEvaluationTypeToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                DropDownList approvalProcessGroupBox = UI.FindControl(IdAPGroupEvaluationType) as DropDownList;
                if (approvalProcessGroupBox != null)
                {
                    UpdateXml(xmlDoc, IdAPGroupEvaluationType, approvalProcessGroupBox.SelectedValue, new Dictionary<string, string>());

                    if (approvalProcessGroupBox.SelectedValue == APGroupEvaluationType.Single.ToString())
                    {
                        CheckForAvailableProcesses();
                        Trigger.ApprovalProcessGroupId = null;
                    }
                    else if (approvalProcessGroupBox.SelectedValue == APGroupEvaluationType.Group.ToString())
                    {
                        CheckForAvailableProcessGroups();
                        Trigger.ApprovalProcessId = null;
                    }
                }
            }
            /// <summary>
            /// Catalog and DocType scopes need at least one of CatalogId or DocTypeId, so a
            /// Catalog-scoped trigger that has only a DocTypeId passes the first check. DocType
            /// scope also needs DocTypeId itself. Global scope passes both checks.
            /// </summary>
            protected void CheckForAvailableCatalogsAndDocTypes()
            {
                if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog ||
                    Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType)
                {
                    if (!Trigger.CatalogId.HasValue && !Trigger.DocTypeId.HasValue)
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoCatalogs);
                }

                if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType)
                {
                    if (!Trigger.DocTypeId.HasValue)
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_CheckForAvailableCatalogsAndDocTypes_NoDocTypes);
                }
            }

            /// <summary>
            /// Makes sure there are fields to pick from: DocType scope needs fields on the document
            /// type, while Catalog and Global scopes need global fields in the system.
            /// </summary>
            protected void CheckForAvailableFields()
            {
                if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType && !DocTypeHasDocTypeFields)
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_NoAvailableFieldsExistInDocType);

                if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog || 
                    Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global)
                {
                    if (!SystemHasGlobalFields)
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_NoAvailableGlobalFieldsExistInSystem);
                }
            }

            /// <summary>
            /// Only DocType scope is checked; every other scope passes without a check.
            /// </summary>
            protected void CheckForAvailableAPGroups()
            {
                if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType && !DocTypeHasAssignableAPGroups)
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_NoAvailableAPGroupsInDocType);
            }

            /// <summary>
            /// Throws when no approval process id is set on the trigger.
            /// </summary>
            protected void CheckForAvailableProcesses()
            {
                if (!Trigger.ApprovalProcessId.HasValue)
                {
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_CheckForAvailableProcesses_NoAP);
                }
            }

            /// <summary>
            /// Throws when no approval process group id is set on the trigger.
            /// </summary>
            protected void CheckForAvailableProcessGroups()
            {
                if (!Trigger.ApprovalProcessGroupId.HasValue)
                {
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_NoAPGroupsInDocType);
                }
            }

            /// <summary>
            /// Throws when no packet template id is set on the trigger.
            /// </summary>
            protected void CheckForAvailablePacketTemplates()
            {
                if (!Trigger.PacketTemplateId.HasValue)
                {
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_NoPacketTemplatesExistInSystem);
                }
            }

            /// <summary>
            /// Records how the trigger evaluates a document type field and saves the matching
            /// values. The flag decides whether choosing no evaluation clears the trigger's field
            /// id or leaves it in place.
            /// </summary>
            protected void SaveDocTypeFieldDetailsToXml(XmlDocument xmlDoc, System.Web.UI.Control UI, bool docTypeFieldIsOptional)
            {
                DropDownList docTypeFieldEvalBox = UI.FindControl(IdDocTypeFieldEvaluationType) as DropDownList;
                if (docTypeFieldEvalBox != null)
                {
                    UpdateXml(xmlDoc, IdDocTypeFieldEvaluationType, docTypeFieldEvalBox.SelectedValue, new Dictionary<string, string>());

                    // Enum.Parse throws when the selected value is not a member name of
                    // DocTypeFieldEvaluationType.
                    switch ((DocTypeFieldEvaluationType)Enum.Parse(typeof(DocTypeFieldEvaluationType), docTypeFieldEvalBox.SelectedValue))
                    {
                         // Only Selected needs the value controls; the field must exist before its
                         // values are read.
                         case DocTypeFieldEvaluationType.Selected:
                            CheckForAvailableFields();
                            SaveDocTypeFieldValuesToXml(xmlDoc, UI);
                            break;

                         // HasValue and LacksValue test only whether the field is filled, so no
                         // value is saved beyond the evaluation type.
                         case DocTypeFieldEvaluationType.HasValue:
                         case DocTypeFieldEvaluationType.LacksValue:
                            CheckForAvailableFields();
                            break;

                        // Values not listed above are handled like None.
                        case DocTypeFieldEvaluationType.None:
                        default:
                             if (docTypeFieldIsOptional)
                                Trigger.DocTypeFieldId = null;
                             break;
                    }

                }
            }

            /// <summary>
            /// Saves the value condition for the trigger's document type field. Nothing is written
            /// when no field id is set. Entry-list fields store their chosen entries, while other
            /// fields branch on their data type and on the comparison chosen in that type's
            /// drop-down.
            /// </summary>
            protected void SaveDocTypeFieldValuesToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                if (Trigger.DocTypeFieldId.HasValue)
                {
                    // Entry-list fields store the chosen entries one per line, so entries "A" and
                    // "B" become "A\nB", and at least one entry must be chosen.
                    if (Trigger.UpToDocTypeFieldByDocTypeFieldId.UseEntryList.Value)
                    {
                        string choicesSelected = "";
                        ListItem[] items = GetDocTypeFieldChoicesSelectedFromControl(UI);
                        if (items.Length == 0)
                            throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldValuesToXml_SelectField);

                        foreach (ListItem item in items)
                        {
                            if (choicesSelected.Length > 0)
                                choicesSelected += "\n";

                            choicesSelected += item.Value;
                        }

                        // The field id goes in "N" format (32 hex digits, no hyphens) as a
                        // parameter alongside the value, the same form the value savers below use.
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add(IdDocTypeFieldId, Trigger.DocTypeFieldId.Value.ToString("N"));
                        // Entry-list choices are recorded with the TextEquals value type.
                        UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.TextEquals.ToString(), new Dictionary<string, string>());
                        UpdateXml(xmlDoc, IdDocTypeFieldChoicesSelected, choicesSelected, parameters);
                    }
                    else
                    {
                        // Data types without a case here write nothing further.
                        switch (Trigger.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Text:
                                {
                                    DropDownList textTypeBox = UI.FindControl(IdDocTypeFieldTextType) as DropDownList;
                                    if (textTypeBox != null)
                                    {
                                        UpdateXml(xmlDoc, IdDocTypeFieldTextType, textTypeBox.SelectedValue, new Dictionary<string, string>());

                                        DocTypeFieldTextType type = (DocTypeFieldTextType)Enum.Parse(typeof(DocTypeFieldTextType), textTypeBox.SelectedValue);

                                        // Only Equals saves a value for text fields; any other
                                        // text type records just the type chosen.
                                        switch (type)
                                        {
                                            case DocTypeFieldTextType.Equals:
                                                SaveDocTypeFieldEqualsValueToXml(xmlDoc, UI);
                                                break;
                                        }
                                    }
                                    break;
                                }
                            case DocTypeFieldDataType.Numeric:
                                {
                                    DropDownList numericTypeBox = UI.FindControl(IdDocTypeFieldNumericType) as DropDownList;
                                    if (numericTypeBox != null)
                                    {
                                        UpdateXml(xmlDoc, IdDocTypeFieldNumericType, numericTypeBox.SelectedValue, new Dictionary<string, string>());

                                        // Numeric fields support a single value or an inclusive
                                        // range; other numeric types record only the type.
                                        switch ((DocTypeFieldNumericType)Enum.Parse(typeof(DocTypeFieldNumericType), numericTypeBox.SelectedValue))
                                        {
                                            case DocTypeFieldNumericType.Equals:
                                                SaveDocTypeFieldEqualsValueToXml(xmlDoc, UI);
                                                break;

                                            case DocTypeFieldNumericType.Range:
                                                SaveDocTypeFieldRangeValuesToXml(xmlDoc, UI);
                                                break;
                                        }
                                    }
                                    break;
                                }
                            case DocTypeFieldDataType.Date:
                                {
                                    DropDownList dateTypeBox = UI.FindControl(IdDocTypeFieldDateType) as DropDownList;
                                    if (dateTypeBox != null)
                                    {
                                        UpdateXml(xmlDoc, IdDocTypeFieldDateType, dateTypeBox.SelectedValue, new Dictionary<string, string>());

                                        // Equals stores a fixed date through the shared equals
                                        // saver. The other cases compare with the current date and
                                        // record a distinct value type, and the PlusOffset ones
                                        // also store an offset.
                                        switch ((DocTypeFieldDateType)Enum.Parse(typeof(DocTypeFieldDateType), dateTypeBox.SelectedValue))
                                        {
                                            case DocTypeFieldDateType.Equals:
                                                SaveDocTypeFieldEqualsValueToXml(xmlDoc, UI);
                                                break;

                                            case DocTypeFieldDateType.EqualToCurrent:
                                                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent.ToString(), new Dictionary<string, string>());
                                                break;

                                            case DocTypeFieldDateType.LessThanOrEqualToCurrent:
                                                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent.ToString(), new Dictionary<string, string>());
                                                break;

                                            case DocTypeFieldDateType.LessThanOrEqualToCurrentPlusOffset:
                                                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset.ToString(), new Dictionary<string, string>());
                                                SaveDocTypeFieldDateValueOffsetToXml(xmlDoc, UI);
                                                break;

                                            case DocTypeFieldDateType.GreaterThanOrEqualToCurrent:
                                                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent.ToString(), new Dictionary<string, string>());
                                                break;

                                            case DocTypeFieldDateType.GreaterThanOrEqualToCurrentPlusOffset:
                                                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrentPlusOffset.ToString(), new Dictionary<string, string>());
                                                SaveDocTypeFieldDateValueOffsetToXml(xmlDoc, UI);
                                                break;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the single comparison value through the field's own WebControl helper, which
            /// is pointed at the found control before its Text is read, and rejects an empty value.
            /// The TextEquals value type is written even when the value control is not found, and
            /// numeric and date Equals conditions use this same value type.
            /// </summary>
            protected void SaveDocTypeFieldEqualsValueToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                WebControl valueBox = UI.FindControl(IdDocTypeFieldValue) as WebControl;                
                if (valueBox != null)
                {
                    Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.SetControl(valueBox);
                    if (string.IsNullOrEmpty(Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text))
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldEqualsValueToXml_SpecifyValue);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add(IdDocTypeFieldId, Trigger.DocTypeFieldId.Value.ToString("N"));
                    UpdateXml(xmlDoc, IdDocTypeFieldValue, Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text, parameters);
                }
                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.TextEquals.ToString(), new Dictionary<string, string>());
            }

            /// <summary>
            /// Saves an inclusive numeric range. Each bound that has a control must be non-empty,
            /// and a missing control leaves that bound as an empty string.
            /// </summary>
            protected void SaveDocTypeFieldRangeValuesToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                WebControl fromAndIncluding = UI.FindControl(IdDocTypeFieldNumericRangeFromAndIncluding) as WebControl;
                
                string from = "";
                string to = "";

                if (fromAndIncluding != null )
                {
                    Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.SetControl(fromAndIncluding);
                    from = Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text;
                    if (string.IsNullOrEmpty(from))
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFrom);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add(IdDocTypeFieldId, Trigger.DocTypeFieldId.Value.ToString("N"));
                    UpdateXml(xmlDoc, IdDocTypeFieldNumericRangeFromAndIncluding, from, parameters);
                }

                // The same field helper is pointed at the second control, so the text read for
                // "from" above must already have been copied into a local before this call.
                WebControl toBox = UI.FindControl(IdDocTypeFieldNumericRangeToAndIncluding) as WebControl;
                if (toBox != null)
                {
                    Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.SetControl(toBox);
                    to = Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text;
                    if (string.IsNullOrEmpty(to))
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyTo);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add(IdDocTypeFieldId, Trigger.DocTypeFieldId.Value.ToString("N"));
                    UpdateXml(xmlDoc, IdDocTypeFieldNumericRangeToAndIncluding, to, parameters);
                }

                // The bounds are compared as strings. "5" and "5" throw, and so does the case
                // where neither control exists, since both stay empty. "5" and "5.0" differ as
                // text and pass.
                if (from == to)
                    throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldRangeValuesToXml_SpecifyFromTo);

                // The NumericRange value type is written only after both bounds pass their checks.
                UpdateXml(xmlDoc, IdDocTypeFieldValueType, WorkflowRule.DocTypeFieldValueType.NumericRange.ToString(), new Dictionary<string, string>());
            }

            /// <summary>
            /// Saves the day offset for the PlusOffset date comparisons. Zero is rejected; negative
            /// values are not checked here.
            /// </summary>
            protected void SaveDocTypeFieldDateValueOffsetToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                WebNumericEditor valueOffset = UI.FindControl(IdDocTypeFieldDateValueOffset) as WebNumericEditor;
                if (valueOffset != null)
                {
                    if (valueOffset.ValueInt == 0)
                        throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveDocTypeFieldDateValueOffsetToXml_SpecifyOffset);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add(IdDocTypeFieldId, Trigger.DocTypeFieldId.Value.ToString("N"));
                    // The offset is stored as integer text with the field id as its parameter.
                    UpdateXml(xmlDoc, IdDocTypeFieldDateValueOffset, valueOffset.ValueInt.ToString(), parameters);
                }
            }
            /// <summary>
            /// Builds a label-to-text summary of a queue trigger: the minimum item count when one
            /// is stored, then the document type field details and the user and group choices.
            /// </summary>
            protected Dictionary<string, string> GetQueueAbstractDetails(string controlId)
            {
                Dictionary<string, string> details = new Dictionary<string, string>();

                int? totalItems = GetTotalItemsFromXml(controlId);
                if (totalItems != null)
                    details.Add(LocalizedResources.SR_WorkflowTrigger_MinimumItems, totalItems.Value.ToString());

                AddDocTypeFieldDetailsToDetails(details);
                AddUsersAndGroupsSelectedtoDetails(details);
               
                return details;
            }

            /// <summary>
            /// Saves all queue trigger settings from the UI into a newly generated XML document.
            /// The scope check runs first, and Trigger.Xml is assigned only after every saver
            /// returns, so an exception leaves the earlier XML in place. Changes made along the way
            /// still stand, such as user and group rows already deleted and saved.
            /// </summary>
            protected void SaveQueueUIDetails(System.Web.UI.Control UI, string controlId)
            {
                CheckForAvailableCatalogsAndDocTypes();

                XmlDocument xmlDoc = GenerateXml();

                // Passing true makes the field condition optional, so choosing None clears the
                // field id.
                SaveDocTypeFieldDetailsToXml(xmlDoc, UI, true);
                SaveUsersAndGroupsSelected(xmlDoc, UI);
                SaveTotalItemsToXml(xmlDoc, UI, controlId);
                SaveScheduleOptionsToXml(xmlDoc, UI);

                Trigger.Xml = xmlDoc.OuterXml;
            }

            /// <summary>
            /// Returns how many minutes back from the given time the business-hours calculation
            /// lands for the interval. For example, if the calculation returns a point 2 hours 30
            /// minutes earlier, the result is 150.
            /// </summary>
            protected int GetMinutesInPastUsingBusinessHours(DateTime processDateTimeUtc, int interval, WorkflowRule.AgeIntervalType intervalType)
            {
                BusinessHoursCalculation calculation = BusinessHours.Value;
                // The cast to DateTimeOffset uses the DateTime's Kind: a Utc value gets a zero
                // offset, while Local or Unspecified values get the local offset.
                DateTimeOffset processDateTimeUtcInDtOffset = (DateTimeOffset)processDateTimeUtc;

                DateTimeOffset resultingDateInBusinessHours = calculation.GetResultingDateFromIntervalInPast(processDateTimeUtcInDtOffset, interval, intervalType);
                // TotalMinutes is truncated by the int cast, so any partial minute is dropped.
                int businessHoursInPastInMinutes = (int)processDateTimeUtcInDtOffset.Subtract(resultingDateInBusinessHours).TotalMinutes;

                return businessHoursInPastInMinutes;
            }
            #endregion

            #region Evaluation - Evaluate methods common to all trigger types
            /// <summary>
            /// True only when the trigger has a catalog id that equals the catalog of the item
            /// being processed. A "CatalogId" parameter is used in preference to looking up the
            /// document.
            /// </summary>
            protected bool CatalogPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                if (!Trigger.CatalogId.HasValue)
                    return false;

                Guid docCatalogId;

                // Without the parameter, the catalog comes from the document's document type; if
                // no document can be obtained, the check fails.
                if (!parameters.ContainsKey("CatalogId"))
                {
                    Document document = GetDocumentFromObjectToProcess(objectToProcess);
                    if (document == null)
                        return false;

                    docCatalogId = document.UpToDocTypeByDocTypeId.CatalogId.Value;
                }
                else
                {
                    // A parameter that does not parse as a Guid makes the check fail instead of
                    // throwing.
                    try
                    {
                        docCatalogId = new Guid(parameters["CatalogId"]);
                    }
                    catch
                    {
                        return false;
                    }
                }

                if (docCatalogId != Trigger.CatalogId.Value)
                    return false;

                return true;
            }

            /// <summary>
            /// Works like CatalogPasses, but matches the document type id, taken from the
            /// "DocTypeId" parameter or from the document itself.
            /// </summary>
            protected bool DocTypePasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                if (!Trigger.DocTypeId.HasValue)
                    return false;

                Guid docTypeId;

                if (!parameters.ContainsKey("DocTypeId"))
                {
                    Document document = GetDocumentFromObjectToProcess(objectToProcess);
                    if (document == null)
                        return false;

                    docTypeId = document.DocTypeId.Value;
                }
                else
                {
                    try
                    {
                        docTypeId = new Guid(parameters["DocTypeId"]);
                    }
                    catch
                    {
                        return false;
                    }
                }

                if (docTypeId != Trigger.DocTypeId.Value)
                    return false;

                return true;
            }

            /// <summary>
            /// Only the Selected capture format mode restricts anything; every other mode passes.
            /// The format is lowercased and stripped of leading dots, so ".PDF" becomes "pdf"
            /// before the lookup, and a missing "CaptureFormat" parameter fails.
            /// </summary>
            protected bool CaptureFormatPasses(Dictionary<string, string> parameters)
            {
                if (CaptureFormat == CaptureFormatType.Selected)
                {
                    if (!parameters.ContainsKey("CaptureFormat"))
                        return false;

                    string captureFormat = parameters["CaptureFormat"].ToLower().TrimStart(new char[] { '.' });

                    if (!CaptureFormats.Contains(captureFormat))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// True when the trigger's field is among the updated fields listed in the
            /// "paramDocTypeFieldsUpdated" parameter. Fails when the trigger has no field id or the
            /// parameter is absent.
            /// </summary>
            protected bool DocTypeFieldUpdatePasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                if (!Trigger.DocTypeFieldId.HasValue)
                    return false;

                if (!parameters.ContainsKey("paramDocTypeFieldsUpdated"))
                    return false;

                // With no document, or with DocType scope, the trigger's own field id is matched
                // directly.
                Document document = GetDocumentFromObjectToProcess(objectToProcess);
                bool isDoc = (document != null);
                Guid passedDocTypeFieldId = Trigger.DocTypeFieldId.Value;

                // If we were passed a document and this is a catalog or global trigger, we need to ensure this change applies to our
                // global doc type field.
                if ((Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog || 
                    Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global) && isDoc)
                {
                    // For Catalog and Global scope the trigger holds a global field id, which is
                    // mapped to the document type's own field before matching. If the document
                    // type has no such field, the check fails.
                    DocTypeField dtf = new DocTypeField();
                    if (!dtf.LoadByGlobalField(document.DocTypeId.Value, Trigger.DocTypeFieldId.Value))
                        return false;

                    passedDocTypeFieldId = dtf.Id.Value;
                }

                // This is a substring search in the parameter text for the id in "N" format, so
                // the id only has to appear somewhere in the list.
                if (!parameters["paramDocTypeFieldsUpdated"].Contains(passedDocTypeFieldId.ToString("N")))
                    return false;

                return true;
            }

            /// <summary>
            /// Same check as DocTypeFieldUpdatePasses without the global-to-document-type mapping;
            /// the trigger's field id is searched for as-is in the updated-fields parameter.
            /// </summary>
            protected bool GlobalDocTypeFieldUpdatePasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                if (!Trigger.DocTypeFieldId.HasValue)
                    return false;

                if (!parameters.ContainsKey("paramDocTypeFieldsUpdated"))
                    return false;

                Guid passedDocTypeFieldId = Trigger.DocTypeFieldId.Value;

                if (!parameters["paramDocTypeFieldsUpdated"].Contains(passedDocTypeFieldId.ToString("N")))
                    return false;

                return true;
            }
            #endregion
        }
    }
}
