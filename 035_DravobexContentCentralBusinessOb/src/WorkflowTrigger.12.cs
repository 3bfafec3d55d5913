/*
 * Defines the shared base for all workflow trigger kinds nested inside WorkflowTrigger; each
 * concrete kind fills in the abstract UI, evaluation and scheduling members. The constructor takes
 * the trigger's Type and SubType from where the runtime class is nested, and can copy them onto
 * the owning WorkflowTrigger. Live events reach TryCreateServiceCommand, which builds a Workflow
 * ServiceCommand carrying type, subtype, the tested object and parameters, then saves it. The
 * setter and Save helpers use the Id constants both as control IDs and as XML node names: they
 * start from GenerateXml, apply UpdateXml per node, and write the result back to Trigger.Xml. The
 * display helpers fill a label-to-value dictionary, which GetAbstractDetailsString flattens and
 * GetHtmlBasedDetails wraps into lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        #region TriggerType
        public abstract partial class TriggerType
        {
            #region LocalVariables
            /// <summary>
            /// The owning WorkflowTrigger. The setter helpers write its Xml, and the display
            /// helpers read its related records (doc-type field, approval process, stage member).
            /// </summary>
            protected WorkflowTrigger Trigger;
            /// <summary>
            /// Set by the constructor to the name of the top-level trigger class. It is also the
            /// first segment of every ServiceCommand this type builds.
            /// </summary>
            public string Type;
            /// <summary>
            /// Null for classes nested directly in WorkflowTrigger. Otherwise it is the innermost
            /// class name, and GetTriggerSubType and FindByNamePredicate match against it.
            /// </summary>
            public string SubType;
            public string Description;
            private string _DocTypeDescription;
            public const int DefaultMaxRecordsToProcess = 100;
            public bool DisplayInGlobalAdminScopeOnly;
            public bool IsDelete;
            public bool NoSecondary;
            public TriggerType.EventType TriggerEventType;
            public WorkflowRule.ObjectType ObjectType;
            public WorkflowRule.ScopeType ScopeType;
            /// <summary>
            /// Candidate subtypes searched by GetTriggerSubType. It must be assigned before that
            /// method is called, because the search calls Find on it directly.
            /// </summary>
            public List<TriggerType> SubTypes;
            #endregion

            #region TriggerDetails Node and Child Nodes
            /// <summary>
            /// Each constant below serves two roles: FindControl looks up the editing control by
            /// this ID, and UpdateXml uses the same string as the node name. A rename must
            /// therefore keep the UI controls and the stored XML in step.
            /// </summary>
            protected const string IdXmlContainer = "TriggerDetails";

            // top level nodes
            protected const string IdCatalog = "IdCatalog";
            protected const string IdDocType = "IdDocType";
            protected const string IdDocTypeField = "IdDocTypeField";
            protected const string IdDocTypeFieldValueType = "IdDocTypeFieldValueType";
            protected const string IdDocTypeFieldChoicesAvailable = "IdDocTypeFieldChoicesAvailable";
            protected const string IdDocTypeFieldChoicesSelected = "IdDocTypeFieldChoicesSelected";
            protected const string IdDocTypeFieldValue = "IdDocTypeFieldValue";
            protected const string IdDocTypeFieldId = "IdDocTypeFieldId";
            protected const string IdDocTypeFieldEvaluationType = "IdDocTypeFieldEvaluationType";
            protected const string IdDocTypeFieldTextType = "IdDocTypeFieldTextType"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdDocTypeFieldDateType = "IdDocTypeFieldDateType"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdDocTypeFieldNumericType = "IdDocTypeFieldNumericType"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdDocTypeFieldNumericRangeFromAndIncluding = "IdDocTypeFieldNumericRangeFromAndIncluding"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdDocTypeFieldNumericRangeToAndIncluding = "IdDocTypeFieldNumericRangeToAndIncluding"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdDocTypeFieldDateValueOffset = "IdDocTypeFieldDateValueOffset"; // sub-type of Doc Type Field Evaluation Type
            protected const string IdCatalogIdForSelection = "IdCatalogIdForSelection";
            protected const string IdDocTypeIdForSelection = "IdDocTypeIdForSelection";
            protected const string IdContentAgeType = "IdContentAgeType";
            protected const string IdAgeMultiplier = "IdAgeMultiplier";
            protected const string IdAgeInterval = "IdAgeInterval";
            protected const string IdScheduleResetInterval = "IdScheduleResetInterval"; // sub-type of Schedule Run Type
            protected const string IdScheduleResetMultiplier = "IdScheduleResetMultiplier"; // sub-type of Schedule Run Type
            protected const string IdScheduleRun = "IdScheduleRun";
            protected const string IdContentQueryType = "IdContentQueryType";
            protected const string IdContentQueryReturnType = "IdContentQueryReturnType"; // sub-type of Content Query Type
            protected const string IdContentQueryFullTextString = "IdContentQueryFullTextString"; // sub-type of Content Query Type
            protected const string IdCaptureSourceType = "IdCaptureSourceType";
            protected const string IdCaptureFormatType = "IdCaptureFormatType";
            protected const string IdCaptureFormats = "IdCaptureFormats"; // sub-type of Capture Format Type
            protected const string IdCodingQueueTotalItems = "IdCodingQueueTotalItems";
            protected const string IdApprovalQueueTotalItems = "IdApprovalQueueTotalItems";
            protected const string IdWorkQueueTotalItems = "IdWorkQueueTotalItems";
            protected const string IdApprovalProcess = "IdApprovalProcess";
            protected const string IdApprovalProcessGroup = "IdApprovalProcessGroup";
            protected const string IdApprovalProcessTotalItems = "IdApprovalProcessTotalItems";
            protected const string IdApprovalProcessStageTotalItems = "IdApprovalProcessStageTotalItems";
            protected const string IdApprovalProcessStageChangeType = "IdApprovalProcessStageChangeType";
            protected const string IdApprovalProcessStage = "IdApprovalProcessStage";
            protected const string IdApprovalProcessStageChange = "IdApprovalProcessStageChange";
            protected const string IdApprovalProcessEvaluationType = "IdApprovalProcessEvaluationType";
            protected const string IdAPGroupEvaluationType = "IdAPGroupEvaluationType";
            protected const string IdPacketTemplate = "IdPacketTemplate";
            protected const string IdUserGroupEvaluationType = "IdUserGroupEvaluationType";
            protected const string IdUsersAvailable = "IdUsersAvailable";
            protected const string IdUsersSelected = "IdUsersSelected";
            protected const string IdUserIdsSelected = "IdUserIdsSelected";
            /// <summary>
            /// Public display text, unlike the protected node and control IDs around it.
            /// </summary>
            public const string WorkQueueAssignmentEvalString = "Work-Queue Assignment Evaluation";
            protected const string IdUserGroupSourceId = "IdUserGroupSourceId";
            protected const string IdGroupEvaluationType = "IdGroupEvaluationType";
            protected const string IdGroupsAvailable = "IdGroupsAvailable";
            protected const string IdGroupsSelected = "IdGroupsSelected";
            protected const string IdGroupIdsSelected = "IdGroupIdsSelected";
            protected const string IdSystemLiveUserTotal = "IdSystemLiveUserTotal";
            protected const string IdSystemCaptureQueueTotalItems = "IdSystemCaptureQueueTotalItems";
            protected const string IdMaxRecordsToProcess = "IdMaxRecordsToProcess";
            protected const string IdProcessInterval = "IdProcessInterval";
            protected const string IdProcessDay = "IdProcessDay";
            protected const string IdProcessHour = "IdProcessHour";
            protected const string IdProcessMinute = "IdProcessMinute";
            #endregion

            #region Subclass Constructor & Methods
            /// <summary>
            /// The runtime class decides the naming, not the arguments. A class nested directly in
            /// WorkflowTrigger gets Type = its own name and no SubType. A class one level deeper,
            /// such as Sub inside Parent, gets Type = "Parent" and SubType = "Sub".
            /// </summary>
            protected TriggerType(WorkflowTrigger trigger, bool setTriggerToThisType)
            {
                this.Trigger = trigger;

                if (this.GetType().DeclaringType == typeof(WorkflowTrigger))
                {
                    this.Type = this.GetType().Name;
                }
                else
                {
                    this.Type = this.GetType().DeclaringType.Name;
                    this.SubType = this.GetType().Name;
                }

                // Only when asked does the constructor stamp the owning trigger. SubType is copied
                // only when non-empty, so a top-level type leaves any existing Trigger.SubType in
                // place.
                if (setTriggerToThisType)
                {
                    this.Trigger.Type = this.Type;
                    if (!string.IsNullOrEmpty(this.SubType))
                    {
                        this.Trigger.SubType = this.SubType;
                    }
                }
            }
            // Each trigger subtype must implement this method
            public abstract void RenderUIDetails(System.Web.UI.Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData);
            // and this method
            public abstract void SaveUIDetails(System.Web.UI.Control UI);
            // each trigger subtype must implement this method returning a list of their details
            public abstract Dictionary<string, string> GetAbstractDetails();
            // Each trigger subtype must implement this method
            public abstract bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters);
            // and this method
            public abstract bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime);
            /// <summary>
            /// Subclasses return further trigger types to take part in the same live event. The
            /// base class gives no default.
            /// </summary>
            public abstract List<TriggerType> GetAdditionalTriggerTypesForLiveEvent();
            /// <summary>
            /// Subclasses return the object a scheduled run processes for the given rule, using the
            /// row bounds and the processing time passed in. The return type is left as object, and
            /// each subclass decides what it holds.
            /// </summary>
            public abstract object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime);
            #endregion

            #region Universal Properties and Methods
            /// <summary>
            /// Falls back to Description while no override is stored. Assigning null or an empty
            /// string restores the fallback, because the getter tests IsNullOrEmpty.
            /// </summary>
            public string DocTypeDescription
            {
                get
                {
                    if(!string.IsNullOrEmpty(this._DocTypeDescription))
                    {
                        return this._DocTypeDescription;
                    }
                    return this.Description;
                }
                set 
                {
                    this._DocTypeDescription = value;
                }
            }

            // for business hours calculations
            protected readonly Lazy<BusinessHoursCalculation> BusinessHours = new Lazy<BusinessHoursCalculation>(() => new BusinessHoursCalculation("AdmCCWorkflowSvc"));

            // chunk length used when splitting the abstract for HTML display
            public int AbstractMaxLength = 50;

            /// <summary>
            /// Starts empty rather than null, so string use before any assignment does not meet a
            /// null.
            /// </summary>
            protected string UserGroupSourceId = "";

            /// <summary>
            /// Returns the first SubTypes entry whose SubType equals the name, case-sensitively, or
            /// null when there is no match, as List.Find does.
            /// </summary>
            public WorkflowTrigger.TriggerType GetTriggerSubType(string subTypeName)
            {
                return this.SubTypes.Find(TriggerType.FindByNamePredicate(subTypeName));
            }
            #endregion

            #region Methods for the Creation of ServiceCommands Used in the Processing of Triggers
            /// <summary>
            /// Fire-and-forget wrapper. A failed save is still logged by the overload below, but
            /// the caller cannot see the false result.
            /// </summary>
            public void CreateServiceCommand(object objectToTest, bool objectIsDocumentGuid, bool objectIsPostScanDocumentGuid, Dictionary<string, string> parameters)
            {
                this.TryCreateServiceCommand(objectToTest, objectIsDocumentGuid, objectIsPostScanDocumentGuid, parameters);
            }

            /// <summary>
            /// Passes a null id, so the ServiceCommand keeps whatever Id AddNew gave it.
            /// </summary>
            public bool TryCreateServiceCommand(object objectToTest, bool objectIsDocumentGuid, bool objectIsPostScanDocumentGuid, Dictionary<string, string> parameters)
            {
                return this.TryCreateServiceCommand(objectToTest, objectIsDocumentGuid, objectIsPostScanDocumentGuid, parameters, null);
            }

            /// <summary>
            /// Building happens outside the try, so exceptions from BuildServiceCommand reach the
            /// caller. Only a failure in Save is turned into a logged error and a false result.
            /// </summary>
            public bool TryCreateServiceCommand(object objectToTest, bool objectIsDocumentGuid, bool objectIsPostScanDocumentGuid, Dictionary<string, string> parameters, Guid? serviceCommandId)
            {
                ServiceCommand sc = this.BuildServiceCommand(objectToTest, objectIsDocumentGuid, objectIsPostScanDocumentGuid, parameters, serviceCommandId);
                try
                {
                    sc.Save();
                    return true;
                }
                catch (Exception ex)
                {
                    // The logging call has its own catch so that a logging failure cannot replace
                    // the false result with an exception.
                    try
                    {
                        LogHelper.Log(string.Format("WorkflowTrigger.CreateServiceCommand() - failed to save the workflow ServiceCommand for trigger {0}:{1} (object: {2}); no workflow rule will fire for this event. Exception: {3}", this.Type, this.SubType, objectToTest, ex.Message), System.Diagnostics.TraceEventType.Error, "Workflow");
                    }
                    catch { }
                    return false;
                }
            }

            /// <summary>
            /// Returns the command unsaved; TryCreateServiceCommand persists it. Both flags may be
            /// true, and then the same Guid goes into both DocumentId and PostScanDocumentId.
            /// </summary>
            internal ServiceCommand BuildServiceCommand(object objectToTest, bool objectIsDocumentGuid, bool objectIsPostScanDocumentGuid, Dictionary<string, string> parameters, Guid? serviceCommandId)
            {
                ServiceCommand sc = new ServiceCommand();
                // AddNew prepares a new row before any field is assigned, so the Id override and
                // the other values land on that row.
                sc.AddNew();
                if (serviceCommandId.HasValue)
                {
                    sc.Id = serviceCommandId.Value;
                }
                sc.ServiceEnum = ServiceEnum.Workflow;
                // The XML payload is written before the Guid fields, so the command still carries
                // type, subtype and parameters even when the casts below fail.
                sc.SetWorkflowCommandXml(this.Type, this.SubType, objectToTest, parameters);
                // if the object passed to the trigger is a document guid, store it in the DocumentId field of the ServiceCommand
                if (objectIsDocumentGuid)
                {
                    // The unboxing cast throws unless objectToTest is a boxed Guid. The empty
                    // catch then leaves DocumentId unset and the command is still returned.
                    try
                    {
                        sc.DocumentId = (Guid)objectToTest;
                    }
                    catch
                    {
                    }
                }
                // if the object passed to the trigger is a post-scan document guid, store it in the PostScanDocumentId field of the ServiceCommand
                if (objectIsPostScanDocumentGuid)
                {
                    try
                    {
                        sc.PostScanDocumentId = (Guid)objectToTest;
                    }
                    catch
                    {
                    }
                }
                // return result
                return sc;
            }
            #endregion

            #region Shared Static Methods
            /// <summary>
            /// Compares with string ==, which is ordinal and case-sensitive. A null subTypeName
            /// matches types whose SubType is null, i.e. top-level ones.
            /// </summary>
            public static Predicate<WorkflowTrigger.TriggerType> FindByNamePredicate(string subTypeName)
            {
                return delegate(WorkflowTrigger.TriggerType triggerType)
                {
                    return triggerType.SubType == subTypeName;
                };
            }
            #endregion

            #region Methods for Setting Details of Approval Process Triggers
            /// <summary>
            /// Rebuilds the trigger XML from GenerateXml and overwrites the age and reset nodes. It
            /// also forces the run mode to ServiceStartAndSchedule, whatever was chosen before.
            /// None of this is visible outside until Trigger.Xml is assigned at the end.
            /// </summary>
            public void SetAgeAndScheduleResetForApprovalProcess(int ageMultiplier, WorkflowRule.AgeIntervalType ageInterval, int scheduleResetMultiplier, WorkflowRule.AgeIntervalType scheduleResetInterval)
            {
                XmlDocument xmlDoc = this.GenerateXml();
                this.UpdateXml(xmlDoc, TriggerType.IdAgeMultiplier, Convert.ToString(ageMultiplier), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdAgeInterval, ageInterval.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdScheduleResetMultiplier, Convert.ToString(scheduleResetMultiplier), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdScheduleResetInterval, scheduleResetInterval.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdScheduleRun, WorkflowTrigger.TriggerType.ScheduleRunType.ServiceStartAndSchedule.ToString(), new Dictionary<string, string>());

                // Writing back is the only step that persists the changes. Without it the edited
                // XmlDocument is discarded.
                this.Trigger.Xml = xmlDoc.OuterXml;
            }

            /// <summary>
            /// Sets source, format and user-group evaluation to All and field evaluation to None,
            /// so capture events are not filtered on these criteria. Other nodes keep whatever
            /// GenerateXml produced.
            /// </summary>
            public void SetContentCaptureOptionsForAutoStart()
            {
                XmlDocument xmlDoc = this.GenerateXml();
                this.UpdateXml(xmlDoc, TriggerType.IdCaptureSourceType, WorkflowTrigger.TriggerType.CaptureSourceType.All.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdCaptureFormatType, WorkflowTrigger.TriggerType.CaptureFormatType.All.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdDocTypeFieldEvaluationType, WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.None.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdUserGroupEvaluationType, WorkflowTrigger.TriggerType.UserGroupEvaluationType.All.ToString(), new Dictionary<string, string>());

                this.Trigger.Xml = xmlDoc.OuterXml;
            }

            /// <summary>
            /// Sets approval-process and user-group evaluation to All for auto-started
            /// assignment-update triggers, then stores the XML.
            /// </summary>
            public void SetAPAssignmentUpdateOptionsForAutoStart()
            {
                XmlDocument xmlDoc = this.GenerateXml();
                this.UpdateXml(xmlDoc, TriggerType.IdApprovalProcessEvaluationType, WorkflowTrigger.TriggerType.ApprovalProcessEvaluationType.All.ToString(), new Dictionary<string, string>());
                this.UpdateXml(xmlDoc, TriggerType.IdUserGroupEvaluationType, WorkflowTrigger.TriggerType.UserGroupEvaluationType.All.ToString(), new Dictionary<string, string>());

                this.Trigger.Xml = xmlDoc.OuterXml;
            }

            /// <summary>
            /// Changes only the stage-change node and leaves every other node as GenerateXml
            /// returned it.
            /// </summary>
            public void SetStageChangeForApprovalProcess(WorkflowTrigger.TriggerType.StageChangeEvaluationType stageChangeType)
            {
                XmlDocument xmlDoc = this.GenerateXml();
                this.UpdateXml(xmlDoc, TriggerType.IdApprovalProcessStageChangeType, stageChangeType.ToString(), new Dictionary<string, string>());
                this.Trigger.Xml = xmlDoc.OuterXml;
            }
            #endregion

            #region Methods for Getting Details for Display
            /// <summary>
            /// Joins entries in dictionary enumeration order with "; ". For example {Age: "3 Days",
            /// FieldMustHaveValue: ""} gives "[Age] = (3 Days); FieldMustHaveValue". An empty
            /// dictionary yields "".
            /// </summary>
            public string GetAbstractDetailsString(Dictionary<string, string> fullDetails)
            {
                string fullAbstract = "";
                foreach (KeyValuePair<string, string> entry in fullDetails)
                {
                    if (!string.IsNullOrEmpty(fullAbstract))
                    {
                        fullAbstract += "; ";
                    }
                    if (entry.Value.Length > 0)
                    {
                        fullAbstract = fullAbstract + "[" + entry.Key + "]" + " = " + "(" + entry.Value + ")";
                    }
                    else
                    {
                        fullAbstract += entry.Key; // entries without a value only show their label
                    }
                }
                return fullAbstract;
            }

            /// <summary>
            /// Wraps the flattened abstract into lines of at most AbstractMaxLength characters,
            /// preferring to break just after a semicolon so no "[label] = (value)" pair is split
            /// where avoidable.
            /// </summary>
            public string GetHtmlBasedDetails()
            {
                string abstractString = this.GetAbstractDetailsString(this.GetAbstractDetails());
                // split the abstract
                string abstractStringAsHtml = "";
                int abstractChunkLength = this.AbstractMaxLength;
                // Each pass normally advances by one chunk, but the semicolon branch rewinds i so
                // the next pass starts right after the cut. A string exactly one chunk long takes
                // a later branch and so ends with "<br />".
                for (int i = 0; i < abstractString.Length; i += abstractChunkLength)
                {
                    if ((i + abstractChunkLength) > abstractString.Length)
                    {
                        // last chunk, which is shorter than the abstractChunkLength, is added in its entirety
                        abstractStringAsHtml += abstractString.Substring(i);
                    }
                    else if (abstractString.Substring(i, abstractChunkLength).Contains(";") && abstractString[i + abstractChunkLength - 1] != ';')
                    {
                        // Worked case with a chunk of 50: i = 0 and the last ';' in the window at
                        // 37 give lastSemiIndex 38. Text 0..37 is emitted, i becomes -12, and the
                        // loop's += 50 resumes at 38, the space after the semicolon.
                        int lastSemiIndex = 1 + i + (abstractString.Substring(i, abstractChunkLength).LastIndexOf(";"));
                        abstractStringAsHtml += (abstractString.Substring(i, lastSemiIndex - i) + "<br />");
                        // adjust i so we start at the next one for the next segment
                        i = lastSemiIndex - abstractChunkLength;
                    }
                    else
                    {
                        // Used when the window has no semicolon or already ends on one. The whole
                        // chunk is emitted, so a long value can be split mid-word.
                        abstractStringAsHtml += (abstractString.Substring(i, abstractChunkLength) + "<br />");

                    }
                }
                return abstractStringAsHtml;
            }

            /// <summary>
            /// Adds nothing unless the trigger names a doc-type field. Dictionary.Add throws on a
            /// repeated key, so the caller's dictionary must not already hold these labels.
            /// </summary>
            protected void AddDocTypeFieldDetailsToDetails(Dictionary<string, string> details)
            {
                // if specified, output doc-type field value details
                if (Trigger.DocTypeFieldId.HasValue)
                {
                    details.Add(LocalizedResources.SR_WorkflowTrigger_Field, Trigger.UpToDocTypeFieldByDocTypeFieldId.Name);
                    // Detail lines for Selected evaluation depend on whether the field uses an
                    // entry list. If not, the field's data type and the chosen comparison decide.
                    if (this.DocTypeFieldEvaluation == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected)
                    {
                        // if we're using the entry list, we need to show the valid values
                        if (Trigger.UpToDocTypeFieldByDocTypeFieldId.UseEntryList.Value)
                        {
                            // show the values from the selected values collection
                            string valuesToDisplay = "";
                            // The chosen entry-list values are joined with ';'. The Values line is
                            // added only when at least one was selected.
                            foreach (string entryListValue in this.DocTypeFieldChoicesSelected)
                            {
                                if (valuesToDisplay.Length > 0)
                                {
                                    valuesToDisplay += ";";
                                }
                                valuesToDisplay += entryListValue;
                            }
                            if (valuesToDisplay.Length > 0)
                            {
                                details.Add(LocalizedResources.SR_WorkflowTrigger_Values, valuesToDisplay);
                            }
                        }
                        // Display which subtype and the corresponding details
                        else
                        {
                            // Only the comparisons handled below add a line. Any other data type
                            // or comparison value adds nothing for the field's value.
                            switch (Trigger.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum) // get this trigger's doctype field id's data type
                            {
                                case DocTypeFieldDataType.Text:
                                    switch (this.DocTypeFieldTextEnum)
                                    {
                                        case WorkflowTrigger.TriggerType.DocTypeFieldTextType.Equals:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_Value, this.DocTypeFieldValue);
                                            break;
                                    }
                                    break;
                                case DocTypeFieldDataType.Numeric:
                                    switch (this.DocTypeFieldNumericEnum)
                                    {
                                        case WorkflowTrigger.TriggerType.DocTypeFieldNumericType.Equals:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_Value, this.DocTypeFieldValue);
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldNumericType.Range:
                                            // Both bounds are required. With only one set, no
                                            // range line appears. With 5 and 10 the value reads "5
                                            // <To> 10".
                                            if (this.DocTypeFieldNumericRangeFromAndIncluding.HasValue && this.DocTypeFieldNumericRangeToAndIncluding.HasValue)
                                            {
                                                details.Add(LocalizedResources.SR_Range, this.DocTypeFieldNumericRangeFromAndIncluding.Value.ToString() + " " + LocalizedResources.SR_WorkflowTrigger_To + " " + this.DocTypeFieldNumericRangeToAndIncluding.Value.ToString());
                                            }
                                            break;
                                    }
                                    break;
                                case DocTypeFieldDataType.Date:
                                    switch (this.DocTypeFieldDateEnum)
                                    {
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.Equals:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_Value, this.DocTypeFieldValue);
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.EqualToCurrent:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_ValueEqualsDate, "");
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.LessThanOrEqualToCurrent:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_ValueLessEqualDate, "");
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.LessThanOrEqualToCurrentPlusOffset:
                                            // Offsets of -1, 0 and 1 take the singular day label
                                            // and all others the plural, so 2 or -3 read as days.
                                            // The formatted sentence is the key and the value
                                            // stays empty.
                                            if (this.DocTypeFieldDateValueOffset.HasValue)
                                            {
                                                string singularOrPluralDays = (this.DocTypeFieldDateValueOffset.Value > 1 || this.DocTypeFieldDateValueOffset.Value < -1) ? LocalizedResources.SR_Days : LocalizedResources.SR_Day;
                                                details.Add(string.Format(LocalizedResources.SR_WorkflowTrigger_ValueLessEqualDatePlus, this.DocTypeFieldDateValueOffset.Value.ToString(), singularOrPluralDays), "");
                                            }
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.GreaterThanOrEqualToCurrent:
                                            details.Add(LocalizedResources.SR_WorkflowTrigger_ValueGreaterEqualDate, "");
                                            break;
                                        case WorkflowTrigger.TriggerType.DocTypeFieldDateType.GreaterThanOrEqualToCurrentPlusOffset:
                                            if (this.DocTypeFieldDateValueOffset.HasValue)
                                            {
                                                string singularOrPluralDays = (this.DocTypeFieldDateValueOffset.Value > 1 || this.DocTypeFieldDateValueOffset.Value < -1) ? LocalizedResources.SR_Days : LocalizedResources.SR_Day;
                                                details.Add(string.Format(LocalizedResources.SR_WorkflowTrigger_ValueGreaterEqualDatePlus, this.DocTypeFieldDateValueOffset.Value.ToString(), singularOrPluralDays), "");
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }

                    // These label-only entries, with empty values, appear as bare text in
                    // GetAbstractDetailsString.
                    if (this.DocTypeFieldEvaluation == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.HasValue)
                    {
                        details.Add(LocalizedResources.SR_WorkflowTrigger_FieldMustHaveValue, "");
                    }
                    else if (this.DocTypeFieldEvaluation == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue)
                    {
                        details.Add(LocalizedResources.SR_WorkflowTrigger_FieldMustLackValue, "");
                    }
                }
            }

            /// <summary>
            /// Uses the enum member name as is, not a localized string.
            /// </summary>
            protected void AddContentAgeTypeToDetails(Dictionary<string, string> details)
            {
                details.Add(LocalizedResources.SR_WorkflowTrigger_AgeType, this.ContentAgeTypeEnum.ToString());
            }

            /// <summary>
            /// Produces "&lt;multiplier&gt; &lt;interval&gt;", for example "3 " plus the interval.
            /// The localisation flag is true only when the multiplier exceeds 1, so 0 and 1 are
            /// treated alike.
            /// </summary>
            protected void AddAgeToDetails(Dictionary<string, string> details)
            {
                string age = Convert.ToString(this.AgeMultiplier) + " ";
                age += ((Enum)this.AgeInterval).ToLocalizedString<WorkflowRule.AgeIntervalType>(this.AgeMultiplier > 1);
                details.Add(LocalizedResources.SR_WorkflowTrigger_Age, age);
            }

            /// <summary>
            /// Builds the same text as AddAgeToDetails from the same age fields, but files it under
            /// the Delay label.
            /// </summary>
            protected void AddDelayToDetails(Dictionary<string, string> details)
            {
                string delay = Convert.ToString(this.AgeMultiplier) + " ";
                delay += ((Enum)this.AgeInterval).ToLocalizedString<WorkflowRule.AgeIntervalType>(this.AgeMultiplier > 1);
                details.Add(LocalizedResources.SR_WorkflowTrigger_Delay, delay);
            }

            /// <summary>
            /// All adds the enum name. Selected joins the formats with ';' and uses the singular
            /// label for exactly one format. An empty Selected list or any other value adds
            /// nothing.
            /// </summary>
            protected void AddFormatToDetails(Dictionary<string, string> details)
            {
                switch (this.CaptureFormat)
                {
                    case WorkflowTrigger.TriggerType.CaptureFormatType.All:
                        details.Add(LocalizedResources.SR_WorkflowTrigger_Formats, WorkflowTrigger.TriggerType.CaptureFormatType.All.ToString());
                        break;
                    case WorkflowTrigger.TriggerType.CaptureFormatType.Selected:
                        if (this.CaptureFormats.Count > 0)
                        {
                            string formats = "";
                            foreach (string validatedFormat in this.CaptureFormats)
                            {
                                if (formats.Length > 0)
                                {
                                    formats += ";";
                                }
                                formats += validatedFormat;
                            }
                            string label = LocalizedResources.SR_WorkflowTrigger_Format;
                            if (this.CaptureFormats.Count > 1)
                            {
                                label = LocalizedResources.SR_WorkflowTrigger_Formats;
                            }
                            details.Add(label, formats);
                        }
                        break;
                }
            }

            protected void AddStageToDetails(Dictionary<string, string> details)
            {
                ApprovalProcessMemberCollection apmColl = this.Trigger.UpToApprovalProcessByApprovalProcessId.ApprovalProcessMemberCollectionByApprovalProcessId;
                ApprovalProcessMember apm = this.Trigger.UpToApprovalProcessMemberByApprovalProcessMemberId;
                // The position is padded to the digit count of the member total, so with 12
                // members position 3 becomes "03: ".
                string position = apm.Position.Value.ToString();
                // pad the position so the stages of an approval process sort in order
                string positionText = position.PadLeft(apmColl.Count.ToString().Length, '0') + ": ";
                // The override name is used only when the approval process allows overrides and
                // one is present. Otherwise the member's own name applies.
                if (apm.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(apm.MemberNameOverride))
                {
                    positionText += apm.MemberNameOverride;
                }
                else
                {
                    positionText += apm.MemberName;
                }
                // Group members get a localized suffix so they can be told apart from single
                // users.
                if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
                {
                    positionText += " " + LocalizedResources.SR_WorkflowTrigger_GroupParens;
                }
                details.Add(LocalizedResources.SR_WorkflowTrigger_Stage, positionText);
            }

            /// <summary>
            /// Reads the name through the trigger's related approval process. That record must
            /// exist for the lookup to succeed.
            /// </summary>
            protected void AddApprovalProcessNameToDetails(Dictionary<string, string> details)
            {
                details.Add(LocalizedResources.SR_WorkflowTrigger_ApprovalProcess, this.Trigger.UpToApprovalProcessByApprovalProcessId.Name);
            }

            /// <summary>
            /// Reads the name through the trigger's related approval-process group.
            /// </summary>
            protected void AddApprovalProcessGroupNameToDetails(Dictionary<string, string> details)
            {
                details.Add(LocalizedResources.SR_WorkflowTrigger_APGroup, this.Trigger.UpToApprovalProcessGroupByApprovalProcessGroupId.Name);
            }

            /// <summary>
            /// The enum member name is shown as is, without localisation.
            /// </summary>
            protected void AddApprovalProcessEvaluationTypeToDetails(Dictionary<string, string> details)
            {
                details.Add(LocalizedResources.SR_WorkflowTrigger_APEvaluation, this.ApprovalProcessEvaluation.ToString());
            }

            /// <summary>
            /// The enum member name is shown as is, without localisation.
            /// </summary>
            protected void AddAPGroupEvaluationTypeToDetails(Dictionary<string, string> details)
            {
                details.Add(LocalizedResources.SR_WorkflowTrigger_APGroupEvaluation, this.APGroupEvaluation.ToString());
            }
            #endregion

            #region Methods for Saving Details
            /// <summary>
            /// If the control is missing or of another type, the cast yields null and the node
            /// stays as the XML already had it.
            /// </summary>
            protected void SaveContentAgeTypeToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                System.Web.UI.WebControls.DropDownList ddl = UI.FindControl(WorkflowTrigger.TriggerType.IdContentAgeType) as System.Web.UI.WebControls.DropDownList;
                if (ddl != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdContentAgeType, ddl.SelectedValue, new Dictionary<string, string>());
                }
            }

            /// <summary>
            /// Multiplier and interval are read independently, so either one can be saved without
            /// the other.
            /// </summary>
            protected void SaveAgeToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                // Age Multiplier
                Infragistics.Web.UI.EditorControls.WebNumericEditor intTB = UI.FindControl(WorkflowTrigger.TriggerType.IdAgeMultiplier) as Infragistics.Web.UI.EditorControls.WebNumericEditor;
                if (intTB != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdAgeMultiplier, Convert.ToString(intTB.ValueInt), new Dictionary<string, string>());
                }

                // Age Interval
                System.Web.UI.WebControls.DropDownList ddl = UI.FindControl(WorkflowTrigger.TriggerType.IdAgeInterval) as System.Web.UI.WebControls.DropDownList;
                if (ddl != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdAgeInterval, ddl.SelectedValue, new Dictionary<string, string>());
                }
            }

            /// <summary>
            /// Stores the selected capture source only when the drop-down exists.
            /// </summary>
            protected void SaveSourceToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                // Source
                System.Web.UI.WebControls.DropDownList ddl = UI.FindControl(WorkflowTrigger.TriggerType.IdCaptureSourceType) as System.Web.UI.WebControls.DropDownList;
                if (ddl != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdCaptureSourceType, ddl.SelectedValue, new Dictionary<string, string>());
                }
            }

            /// <summary>
            /// The format type is always stored when its drop-down exists. The list of extensions
            /// is read and stored only when the type is Selected.
            /// </summary>
            protected void SaveFormatToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                // Format
                System.Web.UI.WebControls.DropDownList captureFormatTypeDDL = UI.FindControl(WorkflowTrigger.TriggerType.IdCaptureFormatType) as System.Web.UI.WebControls.DropDownList;
                if (captureFormatTypeDDL != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdCaptureFormatType, captureFormatTypeDDL.SelectedValue, new Dictionary<string, string>());
                    if (captureFormatTypeDDL.SelectedValue == WorkflowTrigger.TriggerType.CaptureFormatType.Selected.ToString())
                    {
                        System.Web.UI.WebControls.TextBox tb = UI.FindControl(WorkflowTrigger.TriggerType.IdCaptureFormats) as System.Web.UI.WebControls.TextBox;
                        if (tb != null)
                        {
                            // A blank list under Selected stops the save with a localized
                            // exception before the formats node is touched.
                            if (string.IsNullOrEmpty(tb.Text.Trim()))
                            {
                                throw new Exception(LocalizedResources.SR_WorkflowTrigger_TriggerType_SaveFormatToXml_SpecifyExtension);
                            }
                            else
                            {
                                // Entries are split only at carriage returns. Trimming each entry
                                // removes the '\n' of a "\r\n" line break.
                                string[] values = tb.Text.Trim().Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                                string formatList = "";
                                for (int i = 0; i < values.Length; i++)
                                {
                                    if (!string.IsNullOrEmpty(formatList))
                                    {
                                        formatList += "\n";
                                    }
                                    // Each entry is normalised to lower case without leading dots
                                    // and stored joined by '\n'. For example ".PDF\r\n.Tif"
                                    // becomes "pdf\ntif".
                                    formatList += values[i].Trim().ToLower().TrimStart(new char[] { '.' });
                                }
                                this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdCaptureFormats, formatList, new Dictionary<string, string>());
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The run mode, reset multiplier and reset interval are each saved only if their own
            /// control is found. A missing control leaves that node unchanged.
            /// </summary>
            protected void SaveScheduleOptionsToXml(XmlDocument xmlDoc, System.Web.UI.Control UI)
            {
                // WhenScheduledToRun
                System.Web.UI.WebControls.DropDownList whenScheduledToRunDDL = UI.FindControl(WorkflowTrigger.TriggerType.IdScheduleRun) as System.Web.UI.WebControls.DropDownList;
                if (whenScheduledToRunDDL != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdScheduleRun, whenScheduledToRunDDL.SelectedValue, new Dictionary<string, string>());
                }

                // Reset Multiplier and Reset Interval
                Infragistics.Web.UI.EditorControls.WebNumericEditor resetMultiplierTB = UI.FindControl(WorkflowTrigger.TriggerType.IdScheduleResetMultiplier) as Infragistics.Web.UI.EditorControls.WebNumericEditor;
                if (resetMultiplierTB != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdScheduleResetMultiplier, Convert.ToString(resetMultiplierTB.ValueInt), new Dictionary<string, string>());
                }

                System.Web.UI.WebControls.DropDownList resetIntervalDDL = UI.FindControl(WorkflowTrigger.TriggerType.IdScheduleResetInterval) as System.Web.UI.WebControls.DropDownList;
                if (resetIntervalDDL != null)
                {
                    this.UpdateXml(xmlDoc, WorkflowTrigger.TriggerType.IdScheduleResetInterval, resetIntervalDDL.SelectedValue, new Dictionary<string, string>());
                }
            }
            #endregion
        }
        #endregion
    }
}
