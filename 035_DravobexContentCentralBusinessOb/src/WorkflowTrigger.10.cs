/*
 * Defines the scheduled workflow trigger types nested in WorkflowTrigger. They cover approval and
 * work queue item counts, report schedules, signature queue age and capture service queue counts.
 * Each type's constructor sets its description, event type, object type and scope. RenderUIDetails
 * then adds ASP.NET controls to the supplied UI, and SaveUIDetails writes the chosen ids and
 * settings back onto the owning Trigger or into its Xml string. At run time,
 * SecondaryTriggerPasses decides whether a scheduled run fires, and GetObjectForScheduledEvent
 * supplies the value to process. Reports, SignatureQueueAge and SystemQuery act as parents: they
 * fill SubTypes with their concrete variants, and the signature queue age variants route saving,
 * summaries and checks through Trigger.GetTriggerType.
 */
using System;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Collections.Specialized;

using EpicorRestAPI;
using Newtonsoft.Json.Linq;

using Dravobex;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
        public partial class QueueItems : WorkflowTrigger.TriggerType
        {
		    public partial class ApprovalDocType : WorkflowTrigger.TriggerType
		    {
			    /// <summary>
			    /// A doc type scoped approval trigger can never pass without a doc type id. Once
			    /// one is set, the decision rests wholly on the shared approval queue check for
			    /// this processing time.
			    /// </summary>
			    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			    {
				    if (!this.Trigger.DocTypeId.HasValue)
				    {
					    return false;
				    }
				    return this.CheckApprovalQueueItemsForSecondaryTrigger(processDateTime);
			    }

			    /// <summary>
			    /// Returns the next wider scope for this trigger, a single catalog scoped approval
			    /// type. It is built with a null trigger and setTriggerToThisType false, so it is
			    /// not bound to this rule's Trigger.
			    /// </summary>
			    public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			    {
				    List<WorkflowTrigger.TriggerType> types = new List<WorkflowTrigger.TriggerType>();
				    types.Add(new WorkflowTrigger.QueueItems.ApprovalCatalog(null, false));
				    return types;
			    }

			    /// <summary>
			    /// Returns a boxed integer 0, not null, when no doc type is chosen. Otherwise it
			    /// asks the shared helper for the approval queue value tied to this rule and time;
			    /// rowStart and rowEnd are not used.
			    /// </summary>
			    public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			    {
				    if (!this.Trigger.DocTypeId.HasValue)
				    {
					    return 0;
				    }
				    return GetApprovalQueueItemsObject(workflowRuleId, processDateTime);
			    }
		    }

		    /// <summary>
		    /// Approval queue count trigger with global scope, so it carries no catalog or doc type
		    /// id.
		    /// </summary>
		    public class ApprovalGlobal : WorkflowTrigger.TriggerType
		    {
			    /// <summary>
			    /// Flags the type for global admin scope only and marks it as scheduled, with an
			    /// integer object type and global scope.
			    /// </summary>
			    public ApprovalGlobal(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					    base(trigger, setTriggerToThisType)
			    {
				    this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_ApprovalGlobal_Description;
				    this.DisplayInGlobalAdminScopeOnly = true;
				    this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
				    this.ObjectType = WorkflowRule.ObjectType.Integer;
				    this.ScopeType = WorkflowRule.ScopeType.Global;
			    }

			    /// <summary>
			    /// Global scope needs no catalog or doc type drop-downs, so the page goes straight
			    /// to the minimum item count field, a rule and the schedule selector.
			    /// </summary>
			    public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			    {
				    RenderQueueItemsOptions(postBackData, UI, 
						    IdApprovalQueueTotalItems,
						    LocalizedResources.SR_WorkflowTrigger_MinimumItemsInApprovalQueue);

				    // Better to have it on a separate row to put it apart from the item count
				    GenerateRule(UI);

				    // Add the scheduler
				    RenderScheduleSelector(postBackData, UI, true);
			    }

			    /// <summary>
			    /// Both ids are cleared before saving, so a rule moved here from a narrower scope
			    /// keeps no stale catalog or doc type. The shared queue save then stores the count
			    /// under the approval queue id.
			    /// </summary>
			    public override void SaveUIDetails(Control UI)
			    {
				    this.Trigger.CatalogId = null;
				    this.Trigger.DocTypeId = null;

				    this.SaveQueueUIDetails(UI, IdApprovalQueueTotalItems);
			    }

			    public override Dictionary<string, string> GetAbstractDetails()
			    {
				    return GetQueueAbstractDetails(IdApprovalQueueTotalItems);
			    }

			    /// <summary>
			    /// Scheduled only, so a live event object never satisfies this trigger.
			    /// </summary>
			    public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			    {
				    return false;
			    }

			    /// <summary>
			    /// No id is required at global scope, so the result comes straight from the shared
			    /// approval queue check.
			    /// </summary>
			    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			    {
				    return this.CheckApprovalQueueItemsForSecondaryTrigger(processDateTime);
			    }

			    public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			    {
				    return new List<WorkflowTrigger.TriggerType>();
			    }

			    /// <summary>
			    /// Unlike the doc type variant, there is no id to test, so a value is always
			    /// requested from the shared helper.
			    /// </summary>
			    public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			    {
				    return GetApprovalQueueItemsObject(workflowRuleId, processDateTime);
			    }
		    }

		    /// <summary>
		    /// Work queue count trigger scoped to one catalog chosen from a drop-down.
		    /// </summary>
		    public class WorkCatalog : WorkflowTrigger.TriggerType
		    {
			    public WorkCatalog(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					    base(trigger, setTriggerToThisType)
			    {
				    this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_WorkCatalog_Description;
				    this.DisplayInGlobalAdminScopeOnly = true;
				    this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
				    this.ObjectType = WorkflowRule.ObjectType.Integer;
				    this.ScopeType = WorkflowRule.ScopeType.Catalog;
			    }

			    /// <summary>
			    /// The catalog drop-down goes into its own table, which is always added. The rule,
			    /// item count field and schedule selector follow only when RenderCatalogDropDown
			    /// returns true; otherwise the page shows just the drop-down.
			    /// </summary>
			    public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			    {
				    Table table = GenerateTable();

				    bool isControlGenerated = RenderCatalogDropDown(postBackData, table, true);
				    UI.Controls.Add(table);

				    if (isControlGenerated)
				    {
					    GenerateRule(UI);

					    RenderQueueItemsOptions(postBackData, UI, 
							    IdWorkQueueTotalItems,
							    LocalizedResources.SR_WorkflowTrigger_MinimumItemsInWorkQueue);

					    // Better to have it on a separate row to put it apart from the item count
					    GenerateRule(UI);

					    // Add the scheduler
					    RenderScheduleSelector(postBackData, UI, true);
				    }
			    }

			    /// <summary>
			    /// Only the doc type is cleared, which keeps the catalog picked in the drop-down.
			    /// The count is saved under the work queue id, so it shares storage with the other
			    /// work queue variants.
			    /// </summary>
			    public override void SaveUIDetails(Control UI)
			    {
				    this.Trigger.DocTypeId = null;

				    this.SaveQueueUIDetails(UI, IdWorkQueueTotalItems);
			    }

			    public override Dictionary<string, string> GetAbstractDetails()
			    {
				    return GetQueueAbstractDetails(IdWorkQueueTotalItems);
			    }

			    /// <summary>
			    /// Always false, because this type only runs on a schedule.
			    /// </summary>
			    public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			    {
				    return false;
			    }

			    /// <summary>
			    /// Without a catalog id the trigger cannot pass. With one, the shared work queue
			    /// check for this processing time decides.
			    /// </summary>
			    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			    {
				    if (!this.Trigger.CatalogId.HasValue)
				    {
					    return false;
				    }
				    return this.CheckWorkQueueItemsForSecondaryTrigger(processDateTime);
			    }

			    /// <summary>
			    /// Lists the global work queue type as the wider scope above catalog, built unbound
			    /// with a null trigger.
			    /// </summary>
			    public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			    {
				    List<WorkflowTrigger.TriggerType> types = new List<WorkflowTrigger.TriggerType>();
				    types.Add(new WorkflowTrigger.QueueItems.WorkGlobal(null, false));
				    return types;
			    }

			    /// <summary>
			    /// Returns boxed 0 when no catalog is chosen, matching the approval doc type
			    /// variant's empty result.
			    /// </summary>
			    public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			    {
				    if (!this.Trigger.CatalogId.HasValue)
				    {
					    return 0;
				    }
				    return this.GetWorkQueueItemsObject(workflowRuleId, processDateTime);
			    }
		    }

		    /// <summary>
		    /// Work queue count trigger scoped to a doc type; it sets a DocTypeDescription as well
		    /// as a Description.
		    /// </summary>
		    public class WorkDocType : WorkflowTrigger.TriggerType
		    {
			    public WorkDocType(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					    base(trigger, setTriggerToThisType)
			    {
				    this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_WorkDocType_Description;
				    this.DocTypeDescription = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_WorkDocType_DocTypeDescription;
				    this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
				    this.ObjectType = WorkflowRule.ObjectType.Integer;
				    this.ScopeType = WorkflowRule.ScopeType.DocType;
			    }

			    /// <summary>
			    /// When isDocType is true the doc type is already fixed by the caller, so the
			    /// drop-downs are skipped and the queue options always render. When it is false,
			    /// the catalog and doc type drop-downs are drawn first. For example, isDocType
			    /// false with no catalog selected leaves only the drop-down table on the page.
			    /// </summary>
			    public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			    {
				    bool isControlGenerated = true;
				    if (!isDocType)
				    {
					    Table table = GenerateTable();

					    bool catalogSelected = RenderCatalogDropDown(postBackData, table, true);
					    RenderDocTypeDropDown(postBackData, table, true);
					    UI.Controls.Add(table);

					    // The doc type drop-down result is ignored; only the catalog selection
					    // gates the rest of the options.
					    if (catalogSelected)
					    {
						    GenerateRule(UI);
					    }
					    else
					    {
						    isControlGenerated = false;
					    }
				    }

				    if (isControlGenerated)
				    {
					    RenderQueueItemsOptions(postBackData, UI, 
							    IdWorkQueueTotalItems,
							    LocalizedResources.SR_WorkflowTrigger_MinimumItemsInWorkQueue);

					    // Better to have it on a separate row to put it apart from the item count
					    GenerateRule(UI);

					    // Add the scheduler
					    RenderScheduleSelector(postBackData, UI, true);
				    }
			    }

			    /// <summary>
			    /// Both ids are left as the drop-downs set them, because a doc type scope needs the
			    /// catalog and doc type.
			    /// </summary>
			    public override void SaveUIDetails(Control UI)
			    {
				    this.SaveQueueUIDetails(UI, IdWorkQueueTotalItems);
			    }

			    public override Dictionary<string, string> GetAbstractDetails()
			    {
				    return GetQueueAbstractDetails(IdWorkQueueTotalItems);
			    }

			    public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			    {
				    return false;
			    }

			    /// <summary>
			    /// Passing requires a doc type id; the work queue count check then decides.
			    /// </summary>
			    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			    {
				    if (!this.Trigger.DocTypeId.HasValue)
				    {
					    return false;
				    }
				    return this.CheckWorkQueueItemsForSecondaryTrigger(processDateTime);
			    }

			    /// <summary>
			    /// The next wider scope above doc type is the catalog scoped work queue type.
			    /// </summary>
			    public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			    {
				    List<WorkflowTrigger.TriggerType> types = new List<WorkflowTrigger.TriggerType>();
				    types.Add(new WorkflowTrigger.QueueItems.WorkCatalog(null, false));
				    return types;
			    }

			    /// <summary>
			    /// Returns boxed 0 without a doc type id, otherwise the shared work queue value for
			    /// this rule and time.
			    /// </summary>
			    public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			    {
				    if (!this.Trigger.DocTypeId.HasValue)
				    {
					    return 0;
				    }
				    return this.GetWorkQueueItemsObject(workflowRuleId, processDateTime);
			    }
		    }

		    /// <summary>
		    /// Work queue count trigger across all catalogs, the widest of the three work queue
		    /// scopes.
		    /// </summary>
		    public class WorkGlobal : WorkflowTrigger.TriggerType
		    {
			    public WorkGlobal(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					    base(trigger, setTriggerToThisType)
			    {
				    this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_WorkGlobal_Description;
				    this.DisplayInGlobalAdminScopeOnly = true;
				    this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
				    this.ObjectType = WorkflowRule.ObjectType.Integer;
				    this.ScopeType = WorkflowRule.ScopeType.Global;
			    }

			    /// <summary>
			    /// Same layout as the global approval type, but it uses the work queue count id and
			    /// label.
			    /// </summary>
			    public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			    {
				    RenderQueueItemsOptions(postBackData, UI, 
						    IdWorkQueueTotalItems,
						    LocalizedResources.SR_WorkflowTrigger_MinimumItemsInWorkQueue);

				    // Better to have it on a separate row to put it apart from the item count
				    GenerateRule(UI);

				    // Add the scheduler
				    RenderScheduleSelector(postBackData, UI, true);
			    }

			    /// <summary>
			    /// Clears both ids so that a global rule saves no catalog or doc type, then stores
			    /// the count under the work queue id.
			    /// </summary>
			    public override void SaveUIDetails(Control UI)
			    {
				    this.Trigger.CatalogId = null;
				    this.Trigger.DocTypeId = null;

				    this.SaveQueueUIDetails(UI, IdWorkQueueTotalItems);
			    }

			    public override Dictionary<string, string> GetAbstractDetails()
			    {
				    return GetQueueAbstractDetails(IdWorkQueueTotalItems);
			    }

			    public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			    {
				    return false;
			    }

			    /// <summary>
			    /// No id precondition at global scope; the work queue check alone decides.
			    /// </summary>
			    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			    {
				    return this.CheckWorkQueueItemsForSecondaryTrigger(processDateTime);
			    }

			    /// <summary>
			    /// Global is the widest scope, so no further types are listed.
			    /// </summary>
			    public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			    {
				    return new List<WorkflowTrigger.TriggerType>();
			    }

			    /// <summary>
			    /// Always asks the shared helper for the work queue value.
			    /// </summary>
			    public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			    {
				    return this.GetWorkQueueItemsObject(workflowRuleId, processDateTime);
			    }
		    }
        }

		/// <summary>
		/// Parent type for report triggers. Its own overrides do nothing, and the only real
		/// behaviour is in the ReportSchedule subtype it registers.
		/// </summary>
		public class Reports : WorkflowTrigger.TriggerType
		{
			public Reports(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					base(trigger, setTriggerToThisType)
			{
				this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_Reports_Description;
				// SubTypes holds exactly one entry, bound to this parent's Trigger but not set as
				// the active type.
				this.SubTypes = new List<WorkflowTrigger.TriggerType>();
				this.SubTypes.Add(new WorkflowTrigger.Reports.ReportSchedule(this.Trigger, false));
			}
			
			/// <summary>
			/// No controls are rendered for the parent itself.
			/// </summary>
			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			public override void SaveUIDetails(Control UI)
			{
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return new Dictionary<string, string>();
			}

			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return false;
			}

			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				return false;
			}

			public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<WorkflowTrigger.TriggerType>();
			}

			/// <summary>
			/// Returns null, so the parent supplies no object for a scheduled run.
			/// </summary>
			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return null;
			}

			/**************************************************************************/
			// Report Trigger Sub-Types
			/**************************************************************************/

			public class ReportSchedule : WorkflowTrigger.TriggerType
			{
				/// <summary>
				/// Scheduled report trigger with global scope and the Report object type.
				/// </summary>
				public ReportSchedule(WorkflowTrigger trigger, bool setTriggerToThisType) : 
						base(trigger, setTriggerToThisType)
				{
					this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ReportSchedule_Description;
					this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Report;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}
			
				/// <summary>
				/// Renders only the schedule selector. It passes false where every queue and
				/// capture type passes true.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderScheduleSelector(postBackData, UI, false);
				}

				/// <summary>
				/// Builds a fresh XML document holding only the schedule options and replaces the
				/// whole Trigger.Xml, so any earlier settings stored there are dropped.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					// Record the data
					XmlDocument xDoc = GenerateXml();
					SaveScheduleOptionsToXml(xDoc, UI);
					this.Trigger.Xml = xDoc.OuterXml;
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return new Dictionary<string, string>();
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				/// <summary>
				/// Always false, and GetObjectForScheduledEvent returns null. Neither method adds a
				/// condition or value for this type.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return false;
				}

				public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<WorkflowTrigger.TriggerType>();
				}

				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Parent for signature queue age triggers. It registers the catalog, doc type and global
		/// variants, in that order, and holds the save, summary and age check logic. Those variants
		/// route these calls through Trigger.GetTriggerType.
		/// </summary>
		public class SignatureQueueAge : WorkflowTrigger.TriggerType
		{
			public SignatureQueueAge(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					base(trigger, setTriggerToThisType)
			{
				this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SignatureQueueAge_Description;
				this.SubTypes = new List<WorkflowTrigger.TriggerType>();
				this.SubTypes.Add(new WorkflowTrigger.SignatureQueueAge.Catalog(this.Trigger, false));
				this.SubTypes.Add(new WorkflowTrigger.SignatureQueueAge.DocType(this.Trigger, false));
				this.SubTypes.Add(new WorkflowTrigger.SignatureQueueAge.Global(this.Trigger, false));
			}

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			/// <summary>
			/// Checks for available catalogs and doc types before anything is written. It then adds
			/// the doc type field details, the age and the schedule options to one new XML
			/// document, which replaces Trigger.Xml in full.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				this.CheckForAvailableCatalogsAndDocTypes();

				// Record the data
				XmlDocument xDoc = GenerateXml();
				SaveDocTypeFieldDetailsToXml(xDoc, UI, true);
				SaveAgeToXml(xDoc, UI);
				SaveScheduleOptionsToXml(xDoc, UI);
				this.Trigger.Xml = xDoc.OuterXml;
			}

			/// <summary>
			/// The summary lists the age first and the doc type field details after it.
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				AddAgeToDetails(details);
				AddDocTypeFieldDetailsToDetails(details);

				return details;
			}

			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return false;
			}

			/// <summary>
			/// Both AgeMultiplier and AgeInterval must be set, or the trigger cannot pass. The
			/// object to process must be a document id given as a GUID string. The age interval is
			/// turned into a date part, and the multiplier is passed alongside it, so an interval
			/// with multiplier 3 asks about an age of three such parts.
			/// </summary>
			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				if (!this.AgeMultiplier.HasValue || !this.AgeInterval.HasValue)
				{
					return false;
				}

				// The scope comes from the trigger's active type, not from this instance. Catalog
				// and Global scopes both count as catalog mode, so only DocType scope makes this
				// false.
				bool usingCatalog = (this.Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog)
						|| (this.Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global);
					
				Guid docId;
				// A null object ends as a null string, which the Guid constructor rejects. A
				// non-string fails the cast, and a malformed string fails parsing. Every one of
				// these is caught and treated as not passing.
				try
				{
					docId = new Guid((string)objectToProcess);
				}
				catch
				{
					return false;
				}

				// The check returns a number, and only zero means failure; any non-zero result
				// lets the trigger pass.
				if (DocumentCollection.CheckSignatureQueueAgeForSecondaryWorkflowTrigger(docId, this.DocTypeFieldEvaluation, this.Trigger.DocTypeFieldId,
						usingCatalog, this.DocTypeFieldValueType, this.DocTypeFieldValuesAsList, 
						this.UserIdsAsList, this.GroupIdsAsList, processDateTime, GetDatePartFromAgeInterval(this.AgeInterval.Value), this.AgeMultiplier.Value) == 0)
				{
					return false;
				}

				return true;
			}

			public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<WorkflowTrigger.TriggerType>();
			}

			/// <summary>
			/// The parent supplies no object; the scoped variants below return the signature queue
			/// age value.
			/// </summary>
			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return null;
			}

			/// <summary>
			/// Signature queue age trigger scoped to a catalog, flagged for global admin scope
			/// only.
			/// </summary>
			public class Catalog : WorkflowTrigger.TriggerType
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : 
						base(trigger, setTriggerToThisType)
				{
					this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SignatureQueueAge_Catalog_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Catalog;
				}
			
				/// <summary>
				/// The catalog drop-down is drawn with false here, where the doc type variant
				/// passes true. The age options appear only when a catalog control was generated.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					Table table = GenerateTable();

					bool isControlGenerated = RenderCatalogDropDown(postBackData, table, false);
					UI.Controls.Add(table);

					if (isControlGenerated)
					{
						GenerateRule(UI);
						RenderSignatureQueueAgeOptions(postBackData, UI);
					}
				}

				/// <summary>
				/// The doc type is cleared first so that a catalog scope stores none. Saving then
				/// goes to the type that Trigger.GetTriggerType resolves for this.Type.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}

				/// <summary>
				/// The summary also comes from the type that Trigger.GetTriggerType resolves for
				/// this.Type.
				/// </summary>
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}
			
				/// <summary>
				/// The pass decision is delegated the same way, with the same object and time.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
				}

				/// <summary>
				/// Lists the global signature queue age type as the wider scope.
				/// </summary>
				public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<WorkflowTrigger.TriggerType> types = new List<WorkflowTrigger.TriggerType>();
					types.Add(new WorkflowTrigger.SignatureQueueAge.Global(null, false));
					return types;
				}

				/// <summary>
				/// Returns null, not 0 as the queue types do, when no catalog is chosen. Unlike the
				/// queue types, it passes rowStart and rowEnd on to the helper.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!this.Trigger.CatalogId.HasValue)
					{
						return null;
					}

					return GetSignatureQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
			}

			/// <summary>
			/// Signature queue age trigger scoped to a doc type.
			/// </summary>
			public class DocType : WorkflowTrigger.TriggerType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : 
						base(trigger, setTriggerToThisType)
				{
					this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SignatureQueueAge_DocType_Description;
					this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				/// <summary>
				/// Same gating as the work queue doc type type: drop-downs appear only when the doc
				/// type is not already fixed, and a missing catalog selection hides the age
				/// options.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					bool displaySignatureQueueAgeOptions = true;

					if (!isDocType)
					{
						Table table = GenerateTable();

						bool catalogSelected = RenderCatalogDropDown(postBackData, table, true);
						RenderDocTypeDropDown(postBackData, table, true);

						UI.Controls.Add(table);

						if (catalogSelected)
						{
							GenerateRule(UI);
						}
						else
						{
							displaySignatureQueueAgeOptions = false;
						}
					}

					if (displaySignatureQueueAgeOptions)
					{
						RenderSignatureQueueAgeOptions(postBackData, UI);
					}
				}

				/// <summary>
				/// Both ids are kept as set, and the save is delegated to the resolved trigger
				/// type.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				/// <summary>
				/// Delegates the pass decision. Because this scope is DocType, the parent check
				/// runs with catalog mode off when this is the active type.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
				}
			
				/// <summary>
				/// Lists the catalog scoped signature queue age type as the next wider scope.
				/// </summary>
				public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<WorkflowTrigger.TriggerType> types = new List<WorkflowTrigger.TriggerType>();
					types.Add(new WorkflowTrigger.SignatureQueueAge.Catalog(null, false));
					return types;
				}

				/// <summary>
				/// Returns null without a doc type id, otherwise the row range from the shared
				/// helper.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!this.Trigger.DocTypeId.HasValue)
					{
						return null;
					}
					return GetSignatureQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
			}

			/// <summary>
			/// Signature queue age trigger across all catalogs, flagged for global admin scope
			/// only.
			/// </summary>
			public class Global : WorkflowTrigger.TriggerType
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType) : 
						base(trigger, setTriggerToThisType)
				{
					this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SignatureQueueAge_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				/// <summary>
				/// Only the age options are rendered, since global scope has no drop-downs.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderSignatureQueueAgeOptions(postBackData, UI);
				}

				/// <summary>
				/// Clears both ids before delegating the save, so no catalog or doc type is stored
				/// for a global rule.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.CatalogId = null;
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				/// <summary>
				/// Delegates to the resolved type; global scope sets catalog mode in the parent
				/// check.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(objectToProcess, processDateTime);
				}
			
				public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<WorkflowTrigger.TriggerType>();
				}

				/// <summary>
				/// No id precondition, so the helper is always called with the given row range.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return GetSignatureQueueAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
			}
		}

		public partial class SystemQuery : WorkflowTrigger.TriggerType
		{
			/// <summary>
			/// Parent for system query triggers, flagged for global admin scope only. It registers
			/// the capture service item and live user subtypes, and its own overrides do nothing.
			/// </summary>
			public SystemQuery(WorkflowTrigger trigger, bool setTriggerToThisType) : 
					base(trigger, setTriggerToThisType)
			{
				this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SystemQuery_Description;
				this.DisplayInGlobalAdminScopeOnly = true;
				this.SubTypes = new List<WorkflowTrigger.TriggerType>();
				this.SubTypes.Add(new WorkflowTrigger.SystemQuery.CaptureServiceItems(this.Trigger, false));
				this.SubTypes.Add(new WorkflowTrigger.SystemQuery.LiveUsers(this.Trigger, false));
			}
			
			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			public override void SaveUIDetails(Control UI)
			{
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return new Dictionary<string, string>();
			}

			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return false;
			}

			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				return false;
			}

			public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<WorkflowTrigger.TriggerType>();
			}

			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return null;
			}

			/**************************************************************************/
			// Capture Queue Related Classes
			/**************************************************************************/
			
			public partial class CaptureServiceItems : WorkflowTrigger.TriggerType
			{
				/// <summary>
				/// Capture service queue count trigger with global scope, scheduled, using the
				/// integer object type.
				/// </summary>
				public CaptureServiceItems(WorkflowTrigger trigger, bool setTriggerToThisType) : 
						base(trigger, setTriggerToThisType)
				{
					this.Description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_SystemQuery_CaptureServiceItems_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = WorkflowTrigger.TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Integer;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}
			
				/// <summary>
				/// Renders the minimum item count field under the capture queue id, then a rule and
				/// the schedule selector.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderTotalItemsSelector(postBackData, UI, 
							IdSystemCaptureQueueTotalItems,
							LocalizedResources.SR_WorkflowTrigger_MinimumItemsInCaptureQueue);

					GenerateRule(UI);
					RenderScheduleSelector(postBackData, UI, true);
				}

				/// <summary>
				/// Writes the item count and then the schedule options into a fresh XML document,
				/// which replaces Trigger.Xml in full.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					// Record the data
					XmlDocument xDoc = GenerateXml();
					SaveTotalItemsToXml(xDoc, UI, IdSystemCaptureQueueTotalItems);
					SaveScheduleOptionsToXml(xDoc, UI);
					this.Trigger.Xml = xDoc.OuterXml;
				}

				/// <summary>
				/// Reads the stored count back out of Trigger.Xml. It adds one entry only when the
				/// value is non-empty, so a trigger never saved yields an empty dictionary.
				/// </summary>
				public override Dictionary<string, string> GetAbstractDetails()
				{
					Dictionary<string, string> details = new Dictionary<string, string>();

					string totalItems;

					Dictionary<string, string> parameters;
					totalItems = LoadPropertyFromXml(this.Trigger.Xml, IdSystemCaptureQueueTotalItems, out parameters);
							
					if (!string.IsNullOrEmpty(totalItems))
					{
						details.Add(LocalizedResources.SR_WorkflowTrigger_MinimumItems, totalItems);
					}

					return details;
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				/// <summary>
				/// Without a stored minimum the trigger cannot pass. Otherwise the current capture
				/// job input item count is compared with that minimum.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					int? totalItems = GetTotalItemsFromXml(IdSystemCaptureQueueTotalItems);
					if (!totalItems.HasValue)
					{
						return false;
					}
				
					int queueCount = CaptureJobInputItemCollection.GetCount();

					// If the queue count does not reach the minimum number of items - return false
					if (queueCount < totalItems)
					{
						return false;
					}

					return true;
				}

				public override List<WorkflowTrigger.TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<WorkflowTrigger.TriggerType>();
				}
			}
		}
	}
}
