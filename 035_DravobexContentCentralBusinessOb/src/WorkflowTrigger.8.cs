/*
 * Adds post-scan-document variants of the content query and content delete triggers, plus the
 * content-field trigger family. The coding-queue classes inherit all behaviour from ContentQuery
 * and ContentDelete. They change only descriptions, ObjectType and the types returned for
 * live-event widening, so that chain stays among coding-queue variants. ContentField groups four
 * subtypes: Age, a scheduled trigger that loads and checks objects by field age through collection
 * queries; Update, a live trigger that checks a field update, the field value and users and
 * groups; and two global-scope update variants. Age and Update render their options in the same
 * sequence and save them as XML into Trigger.Xml. Age checks its nullable field, age and schedule
 * settings before running any query.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{

    public partial class WorkflowTrigger : esWorkflowTrigger
    {

        #region Coding Queue

        #region CodingQueueQuery
        public partial class CodingQueueQuery : ContentQuery
        {
            #region DocType
            /// <summary>
            /// Inherits ContentQuery.DocType's rendering, saving and matching, and switches only
            /// the descriptions and the object type to PostScanDocument.
            /// </summary>
            public class DocType : ContentQuery.DocType
            {
                #region Constructor
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueQuery_DocType_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueQuery_DocType_DocTypeDescription;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                /// <summary>
                /// Overridden so widening continues with CodingQueueQuery.Catalog, created with no
                /// trigger, instead of whatever the base DocType returns.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    trigTypes.Add(new CodingQueueQuery.Catalog(null, false));
                    return trigTypes;
                }
                #endregion
            }
            #endregion

            #region Global
            /// <summary>
            /// Differs from ContentQuery.Global only in description and object type; its widening
            /// list is inherited unchanged.
            /// </summary>
            public class Global : ContentQuery.Global
            {
                #region Constructor
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueQuery_Global_Description;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region CodingQueueDelete
        /// <summary>
        /// Delete trigger for post-scan documents that reuses ContentDelete's XML save, summary and
        /// parent settings such as IsDelete.
        /// </summary>
        public class CodingQueueDelete : ContentDelete
        {
            #region Constructor
            public CodingQueueDelete(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueDelete_Description;
                // The base constructor has already filled SubTypes with ContentDelete variants.
                // Assigning a new list here discards those, so only the coding-queue Catalog,
                // DocType and Global are offered, in that order.
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new CodingQueueDelete.Catalog(Trigger, false));
                SubTypes.Add(new CodingQueueDelete.DocType(Trigger, false));
                SubTypes.Add(new CodingQueueDelete.Global(Trigger, false));
            }
            #endregion

            #region Catalog
            /// <summary>
            /// Keeps ContentDelete.Catalog's rendering, live checks and save, including clearing
            /// DocTypeId before delegating.
            /// </summary>
            public class Catalog : ContentDelete.Catalog
            {
                #region Constructor
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueDelete_Catalog_Description;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                /// <summary>
                /// Without this override the inherited method would yield a ContentDelete.Global,
                /// whose ObjectType is Document; this yields the coding-queue Global instead.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    trigTypes.Add(new CodingQueueDelete.Global(null, false));
                    return trigTypes;
                }
                #endregion
            }
            #endregion

            #region DocType
            public class DocType : ContentDelete.DocType
            {
                #region Constructor
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    // DocTypeDescription is replaced as well as Description, since the base
                    // DocType sets both.
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueDelete_DocType_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueDelete_DocType_DocTypeDescription;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                /// <summary>
                /// Widens to the coding-queue Catalog, which in turn widens to the coding-queue
                /// Global, mirroring the ContentDelete chain for post-scan documents.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    trigTypes.Add(new CodingQueueDelete.Catalog(null, false));
                    return trigTypes;
                }
                #endregion
            }
            #endregion

            #region Global
            /// <summary>
            /// Inherits ContentDelete.Global's empty widening list, so it ends the coding-queue
            /// chain, and its save still clears both CatalogId and DocTypeId.
            /// </summary>
            public class Global : ContentDelete.Global
            {
                #region Constructor
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueDelete_Global_Description;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #endregion

        #region ContentField
        public partial class ContentField : TriggerType
        {
            #region Constructor
            /// <summary>
            /// Builds the four field subtypes bound to this Trigger; the parent itself renders
            /// nothing, saves nothing and never fires.
            /// </summary>
            public ContentField(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_Description;
                SubTypes = new List<TriggerType>();

                SubTypes.Add(new ContentField.Age(Trigger, false));
                SubTypes.Add(new ContentField.Update(Trigger, false));
                SubTypes.Add(new ContentField.UpdateGlobalGlobal(Trigger, false));
                SubTypes.Add(new ContentField.UpdateGlobalDocTypeGlobal(Trigger, false));
            }
            #endregion

            #region RenderUIDetails
            public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
            {
                // no options
            }
            #endregion

            #region SaveUIDetails
            /// <summary>
            /// Unlike the ContentDelete parent, which writes user and group XML, this parent leaves
            /// Trigger.Xml untouched.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                // no options
            }
            #endregion

            #region GetAbstractDetails
            public override Dictionary<string, string> GetAbstractDetails()
            {
                return new Dictionary<string, string>();
            }
            #endregion

            #region LiveEventObjectPasses
            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false; // this is not a live event
            }
            #endregion
            #region InitialScheduledEventForSecondaryPasses
            public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
            {
                return false; // this is not a live event
            }
            #endregion
            #region GetAdditionalTriggerTypesForLiveEvent
            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>(); // there are no additional live types
            }
            #endregion

            #region GetObjectForScheduledEvent
            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null; //overriden for trigger types that are scheduled
            }
            #endregion

            #region Age
            /// <summary>
            /// Scheduled field-age trigger at document-type scope. It rejects live events, returns
            /// a page of matching objects from GetObjectForScheduledEvent and checks a single
            /// object in SecondaryTriggerPasses.
            /// </summary>
            public class Age : TriggerType
            {
                #region Constructor
                public Age(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_Age_Description;
                    // Scheduled, whereas the other three ContentField subtypes are all Live.
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    // Stays true when isDocType is set, so the field, age and schedule options
                    // render without the catalog and doctype tables.
                    bool renderAdditionalElements = true;
                    if (!isDocType)
                    {
                        // Catalog and DocType
                        Table table = GenerateTable();
                        renderAdditionalElements = RenderCatalogDropDown(postBackData, table, true);
                        RenderDocTypeDropDown(postBackData, table, true);
                        UI.Controls.Add(table);

                        if (renderAdditionalElements)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (renderAdditionalElements)
                    {
                        // When the document type has no fields, only the no-fields message is
                        // shown, and the early return skips every later option.
                        if (!DocTypeHasDocTypeFields)
                        {
                            RenderNoFieldsMessage(UI);
                            return;
                        }

                        // DocType Fields List, Evaluation and Values only (no Update)
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        // The evaluation dropdown is returned so its current selection decides
                        // what follows. The value selector appears only when that selection equals
                        // the Selected evaluation type's name.
                        DropDownList evalRadioButton = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);

                        if (evalRadioButton.SelectedValue == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            GenerateRule(UI);
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                        }

                        // Age
                        GenerateRule(UI);
                        // Age and then schedule options come last, each preceded by a rule.
                        RenderAgeSelector(postBackData, UI, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_Age);

                        GenerateRule(UI);
                        RenderScheduleSelector(postBackData, UI, true);

                    }
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // Both availability checks run before the XML is built. Field details, age and
                    // schedule options are then written in that order, and the result replaces
                    // Trigger.Xml.
                    CheckForAvailableCatalogsAndDocTypes();
                    CheckForAvailableFields();

                    XmlDocument xml = GenerateXml();
                    SaveDocTypeFieldDetailsToXml(xml, UI, false);
                    SaveAgeToXml(xml, UI);
                    SaveScheduleOptionsToXml(xml, UI);

                    Trigger.Xml = xml.OuterXml;
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    // Combines age and field details into a new dictionary; no user or group
                    // details are added because Age does not save any.
                    Dictionary<string, string> details = new Dictionary<string, string>();
                    AddAgeToDetails(details);
                    AddDocTypeFieldDetailsToDetails(details);
                    return details;
                }
                #endregion

                #region LiveEventObjectPasses
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false; //this is scheduled-only
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    // All three settings are required; if the field id, age multiplier or age
                    // interval is unset, the object is rejected rather than compared against
                    // defaults.
                    if (!Trigger.DocTypeFieldId.HasValue
                        || !AgeMultiplier.HasValue
                        || !AgeInterval.HasValue)
                    {
                        return false;
                    }

                    // Child objects are included when the trigger's active type has Catalog or
                    // Global scope. This reads Trigger.ActiveTriggerType, not this instance's own
                    // DocType scope.
                    bool includeChildObjects = Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog || Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global;

                    // Document and PostScanDocument objects each get an age check; any other
                    // ObjectType matches neither case and reaches the final return true.
                    switch (ObjectType)
                    {
                        case WorkflowRule.ObjectType.Document:
                            Guid documentId;
                            try
                            {
                                // objectToProcess must be a string holding a GUID. A non-string
                                // fails the cast, and null or malformed text makes the Guid
                                // constructor throw; the bare catch turns each of these into a
                                // rejection.
                                documentId = new Guid((string)objectToProcess);
                            }
                            catch
                            {
                                return false;
                            }

                            // The collection call returns a count computed from the field id,
                            // evaluation, value type, values, processDateTime and the age interval
                            // converted by GetDatePartFromAgeInterval together with AgeMultiplier.
                            // Zero rejects the object, and any other count lets it pass.
                            if (DocumentCollection.CheckDocumentFieldAgeForSecondaryWorkflowTrigger(documentId, Trigger.DocTypeFieldId.Value, includeChildObjects,
                                DocTypeFieldEvaluation, DocTypeFieldValueType, DocTypeFieldValuesAsList, processDateTime, GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value) == 0)
                            {
                                return false;
                            }


                            break;
                        case WorkflowRule.ObjectType.PostScanDocument:
                            Guid postScanId;
                            try
                            {
                                postScanId = new Guid((string)objectToProcess);
                            }
                            catch
                            {
                                return false;
                            }
                            // Post-scan counterpart of the document check. This call also takes
                            // DocTypeFieldEvaluation as its second argument, before the field id,
                            // and zero again means rejection.
                            if (PostScanDocumentCollection.CheckPostScanDocumentFieldAgeForWorkflow(postScanId, DocTypeFieldEvaluation, Trigger.DocTypeFieldId.Value,
                                includeChildObjects, DocTypeFieldEvaluation, DocTypeFieldValueType, DocTypeFieldValuesAsList, processDateTime, GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value) == 0)
                            {
                                return false;
                            }
                            break;
                    }

                    return true;
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>(); //this is scheduled-only
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // Besides the age settings, the schedule reset interval and multiplier must
                    // also be set; any missing value yields null instead of a collection.
                    if (!Trigger.DocTypeFieldId.HasValue
                        || !AgeMultiplier.HasValue
                        || !AgeInterval.HasValue
                        || !ScheduleResetInterval.HasValue
                        || !ScheduleResetMultiplier.HasValue)
                    {
                        return null;
                    }

                    switch (ObjectType)
                    {
                        case WorkflowRule.ObjectType.Document:

                            // A new collection is created per call and filled by the load below,
                            // so no results carry over between pages.
                            DocumentCollection coll = new DocumentCollection();

                            // Loads one page, rows rowStart to rowEnd, for this type's scope and
                            // the trigger's CatalogId and DocTypeId, either of which may be null.
                            // It passes the rule id, processDateTime, and the age and reset
                            // intervals, each converted by GetDatePartFromAgeInterval with its
                            // multiplier.
                            coll.LoadByDocumentFieldAgeForWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId, Trigger.DocTypeFieldId.Value, DocTypeFieldEvaluation, DocTypeFieldValueType,
                                DocTypeFieldValuesAsList, workflowRuleId, processDateTime, rowStart, rowEnd, GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
                                GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);

                            return coll;
                        case WorkflowRule.ObjectType.PostScanDocument:

                            PostScanDocumentCollection coll2 = new PostScanDocumentCollection();

                            // Post-scan page load with the same arguments plus
                            // DocTypeFieldEvaluation passed again before the field id.
                            coll2.LoadByPostScanDocumentFieldAgeForWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId, DocTypeFieldEvaluation,
                                Trigger.DocTypeFieldId.Value, DocTypeFieldEvaluation, DocTypeFieldValueType, DocTypeFieldValuesAsList, workflowRuleId, processDateTime, rowStart, rowEnd, GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
                                GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);

                            return coll2;
                    }

                    // Reached only for object types other than Document and PostScanDocument.
                    return null;
                }
                #endregion
            }
            #endregion

            #region Update
            /// <summary>
            /// Live field-update trigger at document-type scope. It renders the same field options
            /// as Age but ends with user and group options instead of age and schedule.
            /// </summary>
            public class Update : TriggerType
            {
                #region Constructor
                public Update(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_Update_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_Update_DocTypeDescription;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    bool renderAdditionalElements = true;
                    // When isDocType is set, the catalog and doctype tables are skipped and
                    // renderAdditionalElements stays true, so the field options still render.
                    if (!isDocType)
                    {
                        // Catalog and DocType
                        Table table = GenerateTable();
                        renderAdditionalElements = RenderCatalogDropDown(postBackData, table, true);
                        RenderDocTypeDropDown(postBackData, table, true);
                        UI.Controls.Add(table);

                        if (renderAdditionalElements)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (renderAdditionalElements)
                    {
                        // With no document-type fields, only the message is shown and the user and
                        // group options are skipped too.
                        if (!DocTypeHasDocTypeFields)
                        {
                            RenderNoFieldsMessage(UI);
                            return;
                        }

                        // DocType Fields List, Evaluation and Values and Update
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        // Same evaluation-driven value selector as Age: specific values are
                        // offered only for the Selected evaluation type.
                        DropDownList evalRadioButton = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);

                        if (evalRadioButton.SelectedValue == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            GenerateRule(UI);
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                        }

                        // User and Group Options
                        GenerateRule(UI);
                        RenderUserAndGroupOptions(postBackData, UI, "");
                    }
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // Saves field details and user and group selections, but not age or schedule;
                    // the new XML replaces Trigger.Xml.
                    CheckForAvailableCatalogsAndDocTypes();
                    CheckForAvailableFields();

                    XmlDocument xml = GenerateXml();
                    SaveDocTypeFieldDetailsToXml(xml, UI, false);
                    SaveUsersAndGroupsSelected(xml, UI);

                    Trigger.Xml = xml.OuterXml;
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    // Summary holds the field condition and the selected users and groups,
                    // matching what SaveUIDetails writes.
                    Dictionary<string, string> details = new Dictionary<string, string>();
                    AddDocTypeFieldDetailsToDetails(details);
                    AddUsersAndGroupsSelectedtoDetails(details);
                    return details;
                }
                #endregion

                #region LiveEventObjectPasses
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    // Three checks run in order and stop at the first failure: the field update
                    // check, then the field value check, then users and groups.
                    if (!DocTypeFieldUpdatePasses(objectToProcess, parameters)) { return false; }
                    if (!DocTypeFieldPasses(objectToProcess, parameters)) { return false; }
                    if (!UserGroupEvaluationPasses(parameters)) { return false; }

                    return true;
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false; // this is not a scheduled event
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    // An Update event also consults both global field-update variants, each
                    // created with no trigger.
                    trigTypes.Add(new ContentField.UpdateGlobalGlobal(null, false));
                    trigTypes.Add(new ContentField.UpdateGlobalDocTypeGlobal(null, false));
                    return trigTypes;
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null; // this is not a scheduled event
                }
                #endregion
            }
            #endregion

            #region UpdateGlobalGlobal
            /// <summary>
            /// Global-scope field-update trigger shown only in global admin scope. It depends on
            /// SystemHasGlobalFields rather than the document type's fields and draws no catalog or
            /// doctype tables.
            /// </summary>
            public class UpdateGlobalGlobal : TriggerType
            {
                #region Constructor
                public UpdateGlobalGlobal(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_UpdateGlobalGlobal_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    // Without global fields, only the message is shown. Otherwise the field
                    // dropdown is called with false, true for its first two flags, where Update
                    // passes true, false.
                    if (!SystemHasGlobalFields)
                    {
                        RenderNoFieldsMessage(UI);
                        return;
                    }

                    // Global Fields List, Evaluation and Values and Update
                    RenderDocTypeFieldDropDown(postBackData, UI, false, true, false, false);
                    GenerateRule(UI);

                    DropDownList evalRadioButton = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);

                    if (evalRadioButton.SelectedValue == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected.ToString())
                    {
                        GenerateRule(UI);
                        RenderDocTypeFieldValueSelector(postBackData, UI);
                    }

                    // User and Group Options
                    GenerateRule(UI);
                    RenderUserAndGroupOptions(postBackData, UI, "");
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // Both ids are cleared first, and only field availability is checked, because
                    // no catalog or document type is chosen at this scope.
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    CheckForAvailableFields();

                    XmlDocument xml = GenerateXml();
                    SaveDocTypeFieldDetailsToXml(xml, UI, false);
                    SaveUsersAndGroupsSelected(xml, UI);

                    Trigger.Xml = xml.OuterXml;
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    Dictionary<string, string> details = new Dictionary<string, string>();
                    AddDocTypeFieldDetailsToDetails(details);
                    AddUsersAndGroupsSelectedtoDetails(details);
                    return details;
                }
                #endregion

                #region LiveEventObjectPasses
                /// <summary>
                /// Same three ordered checks as Update, stopping at the first failure.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!DocTypeFieldUpdatePasses(objectToProcess, parameters)) { return false; }
                    if (!DocTypeFieldPasses(objectToProcess, parameters)) { return false; }
                    if (!UserGroupEvaluationPasses(parameters)) { return false; }

                    return true;
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false; // this is not a scheduled event
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    // Empty because this is already the global scope, so widening stops here.
                    return new List<TriggerType>();
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null; // this is not a scheduled event
                }
                #endregion
            }
            #endregion

            #region UpdateGlobalDocTypeGlobal
            public partial class UpdateGlobalDocTypeGlobal : TriggerType
            {
                #region Constructor
                /// <summary>
                /// Same constructor settings as UpdateGlobalGlobal: live, Document objects, global
                /// scope and global admin scope only.
                /// </summary>
                public UpdateGlobalDocTypeGlobal(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentField_UpdateGlobalDocTypeGlobal_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }
                #endregion
            }
            #endregion
        }
        #endregion

    }
}
