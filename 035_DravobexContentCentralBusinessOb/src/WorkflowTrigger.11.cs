/*
 * Defines trigger types for workflow rules: counts of capture items or logged-in users that must
 * reach a threshold, how long documents have waited in a work queue, and documents arriving in or
 * leaving a work queue. WorkQueueAge, WorkQueueArrival and WorkQueueDeparture each fill SubTypes
 * with Catalog, DocType and Global variants that share one WorkflowTrigger. The variants render
 * pickers for their scope, clear the scope ids that do not apply, and then pass saving, summaries
 * and secondary checks to the type from Trigger.GetTriggerType(Type). Settings are written to
 * Trigger.Xml in one pass on save and read back through the XML helpers. The work-queue and
 * live-user types return a fixed false or null from the entry points of the other event kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
	{
        #region SystemQuery Class

        public partial class SystemQuery : TriggerType
        {
            #region CaptureServiceItems Class

            public partial class CaptureServiceItems : TriggerType
            {
                #region GetObjectForScheduledEvent()  Method

                /// <summary>
                /// Returns the boxed item total for the rule's reset window when it reaches the
                /// configured threshold, and 0 otherwise. For example, with a threshold of 10, a
                /// window total of 7 returns 0 and a total of 12 returns 12.
                /// </summary>
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // Without both a reset interval and a multiplier there is no window to count
                    // over, so nothing is reported. The caller gets the same 0 here as for a total
                    // below the threshold.
                    if (!ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue) return 0;

                    // The threshold is read from the trigger's XML under the capture-queue total
                    // id. A missing value also yields 0, so an unconfigured trigger never fires.
                    int? totalItems = GetTotalItemsFromXml(IdSystemCaptureQueueTotalItems);
                    if (!totalItems.HasValue) return 0;

                    // The window is built from the reset interval, converted to a date part, and
                    // the multiplier. It is measured back from processDateTime, not from the
                    // current clock, and is scoped to this workflow rule's id.
                    int total = CaptureJobInputItemCollection.GetTotalForWorkflow(workflowRuleId, processDateTime, GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
                    // totalItems is known to have a value here, so the lifted comparison acts as a
                    // plain integer test, and a total equal to the threshold passes.
                    if (total < totalItems)
                        return 0;

                    return total;
                }

                #endregion
            }

            #endregion

            #region LiveUsers Class

            /// <summary>
            /// A scheduled, global trigger whose processed object is an integer count of logged-in
            /// users, offered only in the global admin scope.
            /// </summary>
            public class LiveUsers : TriggerType
            {
                #region Constructors

                /// <summary>
                /// All settings are fixed here. A single global scope is used, so there are no
                /// subtypes and no catalog or doc type pickers.
                /// </summary>
                public LiveUsers(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_SystemQuery_LiveUsers_Description;
                    DisplayInGlobalAdminScopeOnly = true;

                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }

                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// Renders the minimum-users input, a rule separator, and then the schedule
                /// selector with its extra fields switched on. postBackData is passed to each
                /// selector so that posted values can be shown again.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderTotalItemsSelector(postBackData, UI, IdSystemLiveUserTotal, LocalizedResources.SR_WorkflowTrigger_MinimumUsersLoggedIn);
                    GenerateRule(UI);
                    RenderScheduleSelector(postBackData, UI, includeAdvantageFields: true);
                }
                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Rebuilds the XML from scratch from the posted controls: first the user
                /// threshold, then the schedule options. Anything not written here is dropped from
                /// the stored settings.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    XmlDocument xml = GenerateXml();
                    SaveTotalItemsToXml(xml, UI, IdSystemLiveUserTotal);
                    SaveScheduleOptionsToXml(xml, UI);
                    // Trigger.Xml is assigned only after both parts are written, so the stored
                    // string always holds the threshold and the schedule together.
                    Trigger.Xml = xml.OuterXml;
                }

                #endregion

                #region GetAbstractDetails()  Method

                /// <summary>
                /// Builds the summary shown for the trigger. It holds at most one entry, the
                /// minimum user count, and is empty when no threshold was saved.
                /// </summary>
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    Dictionary<string, string> details = new Dictionary<string, string>();

                    Dictionary<string, string> parameters;
                    // parameters is an out argument of the loader and is not used here. Only the
                    // stored string value matters.
                    string totalItems = LoadPropertyFromXml(Trigger.Xml, IdSystemLiveUserTotal, out parameters);
                    // Adding only non-empty values keeps a blank entry out of the summary for a
                    // trigger that was never configured.
                    if(!string.IsNullOrEmpty(totalItems))
                        details.Add(LocalizedResources.SR_WorkflowTrigger_MinimumItems, totalItems);

                    return details;
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                /// <summary>
                /// As a scheduled trigger, this type never accepts a live event object.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;
                }

                #endregion

                #region SecondaryTriggerPasses()  Method

                /// <summary>
                /// Checks the current count of logged-in sessions against the threshold. Neither
                /// objectToProcess nor processDateTime is used, so the answer depends only on when
                /// the call is made.
                /// </summary>
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    int? totalItems = GetTotalItemsFromXml(IdSystemLiveUserTotal);
                    if (!totalItems.HasValue) return false;

                    // This is a live count from LoginSessionCollection, unlike
                    // GetObjectForScheduledEvent, which asks for a windowed total tied to the
                    // workflow rule.
                    int total = LoginSessionCollection.CountLoggedInSessions();
                    // A count equal to the threshold passes. With a threshold of 5, four sessions
                    // fail and five pass.
                    if (total < totalItems)
                        return false;

                    return true;
                }

                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns an empty list, so a live event adds no other trigger types to check.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                #endregion

                #region GetObjectForScheduledEvent()  Method

                /// <summary>
                /// Follows the same steps as CaptureServiceItems but counts live users for the
                /// rule's reset window. It returns the boxed total when the threshold is met, and 0
                /// for missing schedule settings, a missing threshold or a total below it.
                /// </summary>
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    if (!ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue) return 0;

                    int? totalItems = GetTotalItemsFromXml(IdSystemLiveUserTotal);
                    if (!totalItems.HasValue) return 0;

                    // The reset interval is converted to a date part and combined with the
                    // multiplier to define the window, measured back from processDateTime for this
                    // workflow rule.
                    int total = LoginSessionCollection.GetLiveUserTotalForWorkflow(workflowRuleId, processDateTime, GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
                    if (total < totalItems)
                        return 0;

                    return total;
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region WorkQueueAge Class

        /// <summary>
        /// The parent type for work-queue age triggers. It owns the shared save, summary and age
        /// check, while its Catalog, DocType and Global subtypes supply the scope, the UI and the
        /// scheduled object lookup.
        /// </summary>
        public class WorkQueueAge    : TriggerType
        {
            #region Constructors

            /// <summary>
            /// The three scope variants are built over the same Trigger, so a scope id they clear
            /// is cleared on the one object this parent then saves. Each is created with false for
            /// setTriggerToThisType.
            /// </summary>
            public WorkQueueAge(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueAge_Description;
                SubTypes = new List<TriggerType>();

                SubTypes.Add(new WorkQueueAge.Catalog (Trigger, false));
                SubTypes.Add(new WorkQueueAge.DocType (Trigger, false));
                SubTypes.Add(new WorkQueueAge.Global  (Trigger, false));
            }

            #endregion

            #region RenderUIDetails()  Method

            /// <summary>
            /// Intentionally empty. A subtype renders the whole UI, including the shared age
            /// options.
            /// </summary>
            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
                //NOTE:  Catalog and Doc Type filters are rendered in the sub-classes
            }

            #endregion

            #region SaveUIDetails()  Method

            /// <summary>
            /// Writes every age-trigger setting into a new XML document in this order: doc type
            /// field filter (optional), age, schedule, then the selected users and groups.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                //NOTE:  The catalog and doc type fields are set by the clicking the radio button to a sub-type... but we
                //       still need to clear them all

                CheckForAvailableCatalogsAndDocTypes();

                // A new document is created on each save, so options the current subtype did not
                // render are not carried over from earlier saves.
                XmlDocument xml = GenerateXml();
                SaveDocTypeFieldDetailsToXml(xml, UI, docTypeFieldIsOptional: true);
                SaveAgeToXml(xml, UI);
                SaveScheduleOptionsToXml(xml, UI);
                SaveUsersAndGroupsSelected(xml, UI);

                // The XML is stored only after all four sections are written.
                Trigger.Xml = xml.OuterXml;
            }

            #endregion

            #region GetAbstractDetails()  Method

            /// <summary>
            /// The summary lists the age entries before the doc type field entries. Both are read
            /// from the stored trigger settings by shared helpers.
            /// </summary>
            public override Dictionary<string, string> GetAbstractDetails()
            {
                Dictionary<string, string> details = new Dictionary<string, string>();

                AddAgeToDetails(details);
                AddDocTypeFieldDetailsToDetails(details);

                return details;
            }

            #endregion

            #region LiveEventObjectPasses()  Method

            /// <summary>
            /// Age triggers are scheduled, so a live event never passes.
            /// </summary>
            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;
            }

            #endregion

            #region SecondaryTriggerPasses()  Method

            /// <summary>
            /// Confirms that one document still meets the age condition at processDateTime.
            /// objectToProcess must be the document id as a string, and a nonzero count from the
            /// database check means the document passes.
            /// </summary>
            public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
            {
                // Without both age parts there is no cutoff to test, so the check fails instead of
                // matching every document.
                if (!AgeMultiplier .HasValue ||
                    !AgeInterval   .HasValue) return false;

                // Catalog-only matching is chosen by the active trigger type's scope: true for the
                // Catalog and Global scopes and false for any other, such as DocType.
                bool catalogEntriesOnly = Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog ||
                                          Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global;

                Guid documentId;
                // Anything that is not a string holding a valid Guid fails here. This covers a
                // non-string object, null and badly formed text such as "abc"; the cast or parse
                // error is caught and false is returned.
                try     { documentId = new Guid((string)objectToProcess); }
                catch   { return false; }


                // The query gets the doc type field filter, the users and groups, the catalog flag
                // and an age window: the interval converted to a date part and the multiplier,
                // measured back from processDateTime.
                int total = DocumentCollection.CheckWorkQueueAgeForSecondaryWorkflowTrigger(
                    documentId,
                    DocTypeFieldEvaluation,
                    Trigger.DocTypeFieldId,
                    catalogEntriesOnly,
                    DocTypeFieldValueType,
                    DocTypeFieldValuesAsList,
                    UserIdsAsList,
                    GroupIdsAsList,
                    processDateTime,
                    GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value);
                // Only zero is treated as no match. Any positive count means the document still
                // qualifies.
                if (total == 0)
                    return false;

                return true;
            }

            #endregion

            #region GetAdditionalTriggerTypesForLiveEvent()  Method

            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            #endregion


            #region GetObjectForScheduledEvent()  Method

            /// <summary>
            /// The parent returns no scheduled object. Each subtype gives its own result once its
            /// scope is checked.
            /// </summary>
            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;
            }

            #endregion


            #region Catalog Class

            /// <summary>
            /// The catalog-scoped, scheduled age trigger over documents, offered only in the global
            /// admin scope.
            /// </summary>
            public class Catalog : TriggerType
            {
                #region Constructors

                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueAge_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;

                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;

                }
                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// The catalog picker is drawn first. The age options and their rule appear only
                /// when RenderCatalogDropDown returns true, so with a false result the user sees
                /// the picker alone.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {

                    Table table        = GenerateTable();
                    // false is passed as the third argument here, while the other catalog pickers
                    // in this class pass true.
                    bool showQueueAge  = RenderCatalogDropDown(postBackData, table, false);
                    UI.Controls.Add(table);

                    if (showQueueAge)
                    {
                        GenerateRule(UI);
                        RenderWorkQueueAgeOptions(postBackData, UI);
                    }
                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Clears DocTypeId before saving, so a doc type picked under another scope is not
                /// kept with a catalog-scoped trigger. The save itself runs in the type from
                /// GetTriggerType(Type).
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.DocTypeId = null;
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;
				}

				#endregion

				#region SecondaryTriggerPasses()  Method

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
				}

				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent()  Method

				/// <summary>
				/// Returns a Global age type built without a trigger. DocType points to Catalog and
				/// Catalog points to Global, so following these lists from DocType reaches each
				/// wider scope once.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueAge.Global(null, false));
                    return types;
                }

                #endregion


				#region GetObjectForScheduledEvent()  Method

				/// <summary>
				/// Returns null when no catalog is chosen, so an incomplete catalog trigger yields
				/// no scheduled work. Otherwise the shared work-queue age lookup runs with the
				/// caller's row range.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    if (!Trigger.CatalogId.HasValue) return null;
                    return GetWorkQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
                }

                #endregion
            }

            #endregion

            #region DocType Class

            /// <summary>
            /// The doc-type-scoped, scheduled age trigger. Unlike its Catalog and Global siblings,
            /// it does not set DisplayInGlobalAdminScopeOnly.
            /// </summary>
            public class DocType : TriggerType
            {
                #region Constructors

                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueAge_DocType_Description;

                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// The age options are shown by default and are hidden only when the catalog picker
                /// returns false.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool showQueueAge = true;

                    // When the page is already scoped to a doc type, both pickers and the rule are
                    // skipped and only the age options are drawn.
                    if (!isDocType)
                    {
                        Table table = GenerateTable();
                        // Only the catalog picker's return value decides whether the age options
                        // appear. The doc type picker is always drawn next, in the same table.
                        showQueueAge = RenderCatalogDropDown(postBackData, table, true);
                        RenderDocTypeDropDown(postBackData, table, true);

                        UI.Controls.Add(table);

                        if (showQueueAge)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (showQueueAge)
                        RenderWorkQueueAgeOptions(postBackData, UI);
                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Neither scope id is cleared, because a doc type trigger keeps both its catalog
                /// and its doc type.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;
                }
                #endregion

                #region SecondaryTriggerPasses()  Method

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
	                return Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
                }

                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns the Catalog age type built without a trigger, the next wider scope after
                /// doc type.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueAge.Catalog(null, false));
                    return types;
                }

                #endregion


                #region GetObjectForScheduledEvent()  Method

                /// <summary>
                /// Returns null when no doc type is chosen. Otherwise it runs the same shared
                /// lookup that the Catalog and Global variants use.
                /// </summary>
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {                    
                    if (!Trigger.DocTypeId.HasValue) return null;
                    return GetWorkQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
                } 

                #endregion
            }

            #endregion

            #region Global Class

            /// <summary>
            /// The global, scheduled age trigger over documents, not tied to any catalog or doc
            /// type and offered only in the global admin scope.
            /// </summary>
            public class Global : TriggerType
            {
                #region Constructors

                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueAge_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;

                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }
                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// No pickers and no rule are drawn, only the age options, since there is no scope
                /// to choose.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderWorkQueueAgeOptions(postBackData, UI);
                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Both scope ids are cleared before delegating, so a global trigger never keeps a
                /// catalog or doc type picked earlier under another subtype.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;
                }
                #endregion

                #region SecondaryTriggerPasses()  Method

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
					return Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
                }
                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns an empty list, because Global is the widest scope and ends the chain
                /// from DocType to Catalog to Global.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                #endregion

                #region GetObjectForScheduledEvent()  Method

                /// <summary>
                /// Runs the lookup without checking any scope id, because a global trigger has
                /// none.
                /// </summary>
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return GetWorkQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
                } 
				#endregion
			}

            #endregion


        }

        #endregion

        #region WorkQueueArrival Class

        /// <summary>
        /// The parent type for work-queue arrival triggers. It owns the shared save and summary,
        /// while its live subtypes handle the UI and the live event checks.
        /// </summary>
        public class WorkQueueArrival : TriggerType
        {
            #region Constructors

            /// <summary>
            /// Builds the Catalog, DocType and Global arrival variants over the shared Trigger, in
            /// the same way as WorkQueueAge.
            /// </summary>
            public WorkQueueArrival(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueArrival_Description;
                SubTypes = new List<TriggerType>();

                SubTypes.Add(new WorkQueueArrival.Catalog (Trigger, false));
                SubTypes.Add(new WorkQueueArrival.DocType (Trigger, false));
                SubTypes.Add(new WorkQueueArrival.Global  (Trigger, false));
            }

            #endregion

            #region RenderUIDetails()  Method

            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
                //NOTE:  Catalog and Doc Type filters are rendered in the sub-classes
            }

            #endregion

            #region SaveUIDetails()  Method

            /// <summary>
            /// Unlike WorkQueueAge, this writes no age or schedule sections, only the optional doc
            /// type field filter and the selected users and groups, because arrival triggers fire
            /// on live events.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                //NOTE:  The catalog and doc type fields are set by the clicking the radio button to a sub-type... but we
                //       still need to clear them all
                CheckForAvailableCatalogsAndDocTypes();

                // A new document replaces the stored XML, so settings from an earlier trigger type
                // are dropped on save.
                XmlDocument xml = GenerateXml();
                SaveDocTypeFieldDetailsToXml(xml, UI, docTypeFieldIsOptional: true);
                SaveUsersAndGroupsSelected(xml, UI);

                Trigger.Xml = xml.OuterXml;
            }

            #endregion

            #region GetAbstractDetails()  Method

            /// <summary>
            /// The summary lists the doc type field entries first, then the selected users and
            /// groups.
            /// </summary>
            public override Dictionary<string, string> GetAbstractDetails()
            {
                Dictionary<string, string> details = new Dictionary<string, string>();

                AddDocTypeFieldDetailsToDetails(details);
                AddUsersAndGroupsSelectedtoDetails(details);

                return details;
            }

            #endregion

            #region LiveEventObjectPasses()  Method

            /// <summary>
            /// The parent itself never accepts a live event. The subtypes carry out the real
            /// checks.
            /// </summary>
            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;
            }

            #endregion

            #region SecondaryTriggerPasses()  Method

            /// <summary>
            /// Arrival triggers are live and have no secondary scheduled check.
            /// </summary>
            public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
            {
                return false;
            }

            #endregion

            #region GetAdditionalTriggerTypesForLiveEvent()  Method

            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            #endregion


            #region GetObjectForScheduledEvent()  Method

            /// <summary>
            /// Arrival triggers are live and yield no scheduled object.
            /// </summary>
            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;
            }

            #endregion


            #region Catalog Class

            /// <summary>
            /// The catalog-scoped arrival trigger. It is live, works on documents and is offered
            /// only in the global admin scope.
            /// </summary>
            public class Catalog : TriggerType
            {
                #region Constructors

                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueArrival_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;

                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;

                }
                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// Draws the catalog picker in its own table. The arrival options and their rule
                /// are added only when the picker returns true.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {

                    Table table = GenerateTable();
                    bool showQueueArrival = RenderCatalogDropDown(postBackData, table, true);
                    UI.Controls.Add(table);

                    if (showQueueArrival)
                    {
                        GenerateRule(UI);
                        // isDocType is passed to the arrival options so they can render for a page
                        // that is already scoped to a doc type.
                        RenderWorkQueueArrivalOptions(postBackData, UI, isDocType);
                    }

                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Clears DocTypeId before the shared save, for the same reason as the age Catalog
                /// variant.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.DocTypeId = null;
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                /// <summary>
                /// Applies three filters in order and stops at the first one that fails: the
                /// document's catalog must match, then its doc type field values, then the
                /// work-queue user and group selection. All must pass for the event to trigger.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    //CATALOG EVALUATION

                    if (!CatalogPasses(objectToProcess, parameters)) return false;
                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;
                    if (!WorkQueueUserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                #endregion

                #region SecondaryTriggerPasses()  Method

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                #endregion


                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns the Global arrival type built without a trigger, the next wider scope.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueArrival.Global(null, false));
                    return types;
                }

                #endregion


                #region GetObjectForScheduledEvent()  Method

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                } 

                #endregion
            }

            #endregion

            #region DocType Class

            /// <summary>
            /// The doc-type-scoped, live arrival trigger. Unlike Catalog and Global, it is not
            /// limited to the global admin scope.
            /// </summary>
            public class DocType : TriggerType
            {
                #region Constructors

                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueArrival_DocType_Description;

                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }
                #endregion

                #region RenderUIDetails()  Method

                /// <summary>
                /// Arrival options are shown unless the catalog picker, drawn when the page is not
                /// scoped to a doc type, returns false.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool showQueueArrival = true;

                    // On a page already scoped to a doc type, both pickers and the rule are
                    // skipped.
                    if (!isDocType)
                    {
                        Table table = GenerateTable();
                        showQueueArrival = RenderCatalogDropDown(postBackData, table, true);
                        RenderDocTypeDropDown(postBackData, table, true);

                        UI.Controls.Add(table);

                        if (showQueueArrival)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (showQueueArrival)
                    {
                        RenderWorkQueueArrivalOptions(postBackData, UI, isDocType);
                    }
                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Both scope ids are kept, since this scope needs the catalog and the doc type.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                /// <summary>
                /// Checks doc type first, then doc type fields, then users and groups, stopping at
                /// the first failure. There is no separate catalog check in this scope.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    //DOCTYPE EVALUATION
                    if (!DocTypePasses(objectToProcess, parameters)) return false;
                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;
                    if (!WorkQueueUserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }
                #endregion

                #region SecondaryTriggerPasses()  Method

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }
                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns the Catalog arrival type, so the chain runs from DocType to Catalog to
                /// Global.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueArrival.Catalog(null, false));
                    return types;
                }

                #endregion


                #region GetObjectForScheduledEvent()  Method

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }

                #endregion
            }

            #endregion

            #region Global Class

            /// <summary>
            /// The global, live arrival trigger, available only in the global admin scope, with no
            /// catalog or doc type restriction.
            /// </summary>
            public class Global : TriggerType
            {
                #region Constructors

                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueArrival_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;

                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }
                #endregion

                #region RenderUIDetails()  Method

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderWorkQueueArrivalOptions(postBackData, UI, isDocType);
                }

                #endregion

                #region SaveUIDetails()  Method

                /// <summary>
                /// Clears both scope ids so that a global trigger never carries over a catalog or
                /// doc type chosen under another subtype.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                #endregion

                #region GetAbstractDetails()  Method

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                #region LiveEventObjectPasses()  Method

                /// <summary>
                /// There is no catalog or doc type check, only the doc type field filter followed
                /// by the user and group check.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;
                    if (!WorkQueueUserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }
                #endregion

                #region SecondaryTriggerPasses()  Method

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }
                #endregion


                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns an empty list, because Global ends the chain of wider scopes.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                #endregion


                #region GetObjectForScheduledEvent()  Method

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                } 
				#endregion
			}

            #endregion
        }

        #endregion

        #region WorkQueueDeparture Class

        /// <summary>
        /// Departure triggers reuse all of the arrival behaviour (save, summary, UI and live
        /// checks) and change only the descriptions and the chain of wider scopes.
        /// </summary>
        public class WorkQueueDeparture : WorkQueueArrival
        {
            #region Constructors

            /// <summary>
            /// The base constructor first fills Description and SubTypes with the arrival variants,
            /// then this constructor replaces both. The order matters: assigning before the base
            /// call would leave the arrival values in place.
            /// </summary>
            public WorkQueueDeparture(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueDepature_Description;
                // A new list replaces the arrival subtypes, so only the departure variants are
                // offered.
                SubTypes = new List<TriggerType>();

                SubTypes.Add(new WorkQueueDeparture.Catalog (Trigger, false));
                SubTypes.Add(new WorkQueueDeparture.DocType (Trigger, false));
                SubTypes.Add(new WorkQueueDeparture.Global  (Trigger, false));
            }

            #endregion

            #region Catalog Class

            /// <summary>
            /// new hides the inherited WorkQueueArrival.Catalog name, so WorkQueueDeparture.Catalog
            /// refers to this class. The base constructor sets the live event type, document object
            /// type and catalog scope, and only the description is overwritten.
            /// </summary>
            public new class Catalog : WorkQueueArrival.Catalog
            {
                #region Constructors

                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueDepature_Catalog_Description;
                }
                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Points to the departure Global type instead of the arrival one, so the chain of
                /// wider scopes stays among departure triggers.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueDeparture.Global(null, false));
                    return types;
                }
                #endregion
            }

            #endregion

            #region DocType Class

            /// <summary>
            /// Hides the inherited DocType name. All behaviour comes from WorkQueueArrival.DocType,
            /// apart from the descriptions and the chain of wider scopes.
            /// </summary>
            public new class DocType : WorkQueueArrival.DocType
            {
                #region Constructors

                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueDepature_DocType_Description;
                    // A departure-specific DocTypeDescription is also set, which the arrival
                    // DocType does not set.
                    DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_WorkQueueDepature_DocType_DocTypeDescription;
                }
                #endregion

                #region GetAdditionalTriggerTypesForLiveEvent()  Method

                /// <summary>
                /// Returns the departure Catalog type, continuing the departure chain from DocType
                /// to Catalog to Global.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> types = new List<TriggerType>();
                    types.Add(new WorkflowTrigger.WorkQueueDeparture.Catalog(null, false));
                    return types;
                }
                #endregion
            }

            #endregion

            #region Global Class

            /// <summary>
            /// Hides the inherited Global name and changes only the description. The empty list
            /// from WorkQueueArrival.Global still ends the chain.
            /// </summary>
            public new class Global : WorkQueueArrival.Global
            {
                #region Constructors

                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_WorkQueueDepature_Global_Description;
                }
                #endregion
            }

            #endregion


        }

        #endregion
    }
}
