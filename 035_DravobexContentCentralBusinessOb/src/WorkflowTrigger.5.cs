/*
 * Defines the content-aged, coding-queue-aged, doc-type-change, content-delay and content-capture
 * trigger kinds for a workflow rule, each built from Catalog, DocType and Global variants that fix
 * scope, object type and whether the trigger fires on a schedule or on a live event.
 * CodingQueueAge, ContentDocTypeChange, ContentDelay and ContentCapture fill SubTypes with their
 * variants in their constructors, and the parent types shown here save settings by building one
 * XML document and storing its text in Trigger.Xml. The variants draw their own setup controls and
 * hand saving, summaries and secondary checks to the trigger type the owning trigger resolves for
 * Type. Catalog and Global variants clear the scope ids they do not use before that save, so a
 * saved trigger keeps only the ids its scope needs. GetAdditionalTriggerTypesForLiveEvent links
 * DocType to Catalog and Catalog to Global, and Global links to nothing, so each scope names the
 * next wider one within its kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Intuit.Ipp.QueryFilter;

using Dravobex.NetExt;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	//this is the the trigger details for a Workflow Rule
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region Content Aged

		public partial class ContentAge : TriggerType //CONTENT_AGE
		{
			#region Catalog

			public partial class Catalog : TriggerType //CONTENT_AGE_CATALOG_ID
			{
				#region TriggerType Overrides

				/// <summary>
				/// Defers the secondary age check to the trigger type the owning trigger resolves
				/// for Type, so this Catalog variant and the DocType and Global variants below
				/// share one rule.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime));
				}

				/// <summary>
				/// Names the next wider scope for a live event: a catalog-scoped content-age rule
				/// points at the global one. The entry is built with a null trigger and
				/// setTriggerToThisType false, so it only marks a type.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentAge.Global(null, false));

					return triggerTypes;
				}

				/// <summary>
				/// With no catalog chosen there is nothing to look up, so null is returned;
				/// otherwise the rule id, the row window rowStart to rowEnd and the process time go
				/// to GetContentAgeObject.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!Trigger.CatalogId.HasValue)
						return (null);

					return (GetContentAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
			#region DocType

			/// <summary>
			/// Scheduled, document-level content-age trigger for a single doc type; unlike the
			/// Catalog and Global variants it clears neither scope id when saved, and
			/// GetObjectForScheduledEvent depends on DocTypeId.
			/// </summary>
			public class DocType : TriggerType //CONTENT_AGE_DOCTYPE_ID
			{
				/// <summary>
				/// DocTypeDescription, a second text beside Description, is set only on the DocType
				/// variants in this file.
				/// </summary>
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentAge_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentAge_DocType_DocTypeDescription;
					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region TriggerType Overrides

				/// <summary>
				/// When isDocType is false the catalog and doc-type drop-downs are drawn into one
				/// table, and the bool from RenderCatalogDropDown decides whether the rule line and
				/// the age options follow. When isDocType is true the drop-downs are skipped and,
				/// since renderCatalogOptions stays true, the age options are drawn straight away.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					bool renderCatalogOptions = true;

					if (!isDocType)
					{
						Table table = GenerateTable();

						// Example: if this returns false, the table with both drop-downs is still
						// added to UI, but neither GenerateRule nor RenderContentAgeOptions runs.
						renderCatalogOptions = RenderCatalogDropDown(postBackData, table, true);

						RenderDocTypeDropDown(postBackData, table, true);

						UI.Controls.Add(table);

						if (renderCatalogOptions)
							GenerateRule(UI);
					}

					if (renderCatalogOptions)
						RenderContentAgeOptions(postBackData, UI);
				}

				/// <summary>
				/// Keeps CatalogId and DocTypeId as they are and lets the resolved trigger type
				/// save the controls.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				/// <summary>
				/// Content age is checked only on a schedule, so a live event never matches this
				/// variant.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return (false);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime));
				}

				/// <summary>
				/// A doc-type rule widens to the catalog scope on a live event; the Catalog variant
				/// in turn widens to Global.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentAge.Catalog(null, false));

					return triggerTypes;
				}

				/// <summary>
				/// With no doc type chosen there is nothing to age-check, so null is returned
				/// before GetContentAgeObject is reached.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!Trigger.DocTypeId.HasValue)
						return (null);

					return (GetContentAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
			#region Global

			/// <summary>
			/// Document-wide scheduled content-age trigger, shown only in the global admin scope,
			/// needing neither a catalog nor a doc type.
			/// </summary>
			public class Global : TriggerType //CONTENT_AGE_GLOBAL_ID
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentAge_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region TriggerType Overrides

				/// <summary>
				/// No drop-downs are drawn because this scope has no catalog or doc type to pick.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderContentAgeOptions(postBackData, UI);
				}

				/// <summary>
				/// Both scope ids are cleared before the shared save so a trigger moved here from a
				/// narrower scope does not keep an old catalog or doc type.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					Trigger.CatalogId = null;
					Trigger.DocTypeId = null;

					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return (false);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (Trigger.GetTriggerType(Type).SecondaryTriggerPasses(objectToProcess, processDateTime));
				}

				/// <summary>
				/// Global is the widest scope, so it names no further type.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return (new List<TriggerType>());
				}

				/// <summary>
				/// No scope id is required, so unlike Catalog and DocType this calls
				/// GetContentAgeObject every time.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return (GetContentAgeObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
		}

		#endregion
		#region Coding Queue Aged

		/// <summary>
		/// Reuses the content-age behaviour for post-scan documents: it derives from ContentAge and
		/// each variant derives from the matching ContentAge variant, changing only texts, object
		/// type and the live-event chain.
		/// </summary>
		public class CodingQueueAge : ContentAge //CODING_QUEUE_AGE
		{
			public CodingQueueAge(WorkflowTrigger trigger, bool setTriggerToThisType) :
				base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueAge_Description;
				// The base constructor has already run, so this new list replaces whatever
				// SubTypes held with the coding-queue variants.
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new CodingQueueAge.Catalog(Trigger, false));
				this.SubTypes.Add(new CodingQueueAge.DocType(Trigger, false));
				this.SubTypes.Add(new CodingQueueAge.Global(Trigger, false));
			}

			#region Catalog

			/// <summary>
			/// Inherits rendering, saving and the CatalogId check from ContentAge.Catalog; only the
			/// description and the PostScanDocument object type differ.
			/// </summary>
			public class Catalog : ContentAge.Catalog
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueAge_Catalog_Description;
					this.ObjectType = WorkflowRule.ObjectType.PostScanDocument;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Overridden so the wider scope is the coding-queue Global rather than
				/// ContentAge.Global, keeping the chain within this trigger kind.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new CodingQueueAge.Global(null, false));

					return triggerTypes;
				}

				#endregion
			}

			#endregion
			#region DocType

			public class DocType : ContentAge.DocType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueAge_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_CodingQueueAge_DocType_DocTypeDescription;
					this.ObjectType = WorkflowRule.ObjectType.PostScanDocument;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Points at the coding-queue Catalog so the widening chain stays DocType, Catalog,
				/// Global inside CodingQueueAge.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new CodingQueueAge.Catalog(null, false));

					return triggerTypes;
				}

				#endregion
			}

			#endregion
			#region Global

			/// <summary>
			/// Inherits the empty live-event list from ContentAge.Global, so only the description
			/// and object type change.
			/// </summary>
			public class Global : ContentAge.Global
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueAge_Global_Description;
					this.ObjectType = WorkflowRule.ObjectType.PostScanDocument;
				}
			}

			#endregion
		}

		#endregion
		#region Content Document Type Change

		/// <summary>
		/// Live trigger kind for doc-type changes; the parent draws nothing and matches nothing
		/// itself, while holding save and summary logic built from format, doc-type field and
		/// user/group settings.
		/// </summary>
		public class ContentDocTypeChange : TriggerType //CONTENT_DOCTYPE_CHANGE
		{
			public ContentDocTypeChange(WorkflowTrigger trigger, bool setTriggerToThisType) :
				base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDocTypeChange_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(Trigger, false));
				this.SubTypes.Add(new DocType(Trigger, false));
				this.SubTypes.Add(new Global(Trigger, false));
			}

			#region TriggerType Overrides

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			/// <summary>
			/// CheckForAvailableCatalogsAndDocTypes runs before the XML is built; then format,
			/// doc-type field details and chosen users and groups go into one new document whose
			/// text replaces Trigger.Xml, so earlier settings are overwritten, not merged.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				CheckForAvailableCatalogsAndDocTypes();

				XmlDocument xml = GenerateXml();

				SaveFormatToXml(xml, UI);
				SaveDocTypeFieldDetailsToXml(xml, UI, true);
				SaveUsersAndGroupsSelected(xml, UI);

				Trigger.Xml = xml.OuterXml;
			}

			/// <summary>
			/// Summary entries follow the same order as the saved sections: format, doc-type
			/// fields, then users and groups.
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();

				AddFormatToDetails(details);
				AddDocTypeFieldDetailsToDetails(details);
				AddUsersAndGroupsSelectedtoDetails(details);

				return (details);
			}

			/// <summary>
			/// The parent matches no live event and, being a live kind, has no secondary check and
			/// no scheduled object.
			/// </summary>
			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return (false);
			}

			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				return (false);
			}

			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return (new List<TriggerType>());
			}

			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return (null);
			}

			#endregion
			#region Catalog

			/// <summary>
			/// Live, catalog-scoped doc-type-change trigger shown only in the global admin scope.
			/// </summary>
			public class Catalog : TriggerType //CONTENT_DOCTYPE_CHANGE_CATALOG_ID
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDocTypeChange_Catalog_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = TriggerType.EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Catalog;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Only the catalog drop-down is drawn; when RenderCatalogDropDown returns false
				/// the table still appears but the rule and the format, field and user options are
				/// left out.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					Table table = GenerateTable();

					bool renderFormatFieldUserOptions = RenderCatalogDropDown(postBackData, table, true);

					UI.Controls.Add(table);

					if (renderFormatFieldUserOptions)
					{
						GenerateRule(UI);
						RenderFormatFieldUserOptions(postBackData, UI, isDocType, false);
					}
				}

				/// <summary>
				/// DocTypeId is cleared because this scope keys on the catalog alone; CatalogId is
				/// kept.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					Trigger.DocTypeId = null;

					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				/// <summary>
				/// Checks stop at the first failure: catalog, capture format, doc-type field
				/// values, then users and groups. Example: a document from another catalog returns
				/// false before the format, field or user checks run.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					if (!CatalogPasses(objectToProcess, parameters))
						return (false);
					if (!CaptureFormatPasses(parameters))
						return (false);
					if (!DocTypeFieldPasses(objectToProcess, parameters))
						return (false);
					if (!UserGroupEvaluationPasses(parameters))
						return (false);

					return (true);
				}

				/// <summary>
				/// Live triggers have no secondary check, so this returns false, and
				/// GetObjectForScheduledEvent below returns null.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				/// <summary>
				/// A catalog rule widens to the doc-type-change Global type on a live event.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentDocTypeChange.Global(null, false));

					return triggerTypes;
				}

				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return (null);
				}

				#endregion
			}

			#endregion
			#region DocType

			/// <summary>
			/// Live doc-type-change trigger for one doc type; unlike the Catalog and Global
			/// variants it is not limited to the global admin scope.
			/// </summary>
			public class DocType : TriggerType //CONTENT_DOCTYPE_CHANGE_DOCTYPE_ID
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDocTypeChange_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentDocTypeChange_DocType_DocTypeDescription;
					this.TriggerEventType = TriggerType.EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Same layout rule as the other DocType variants: drop-downs only when isDocType
				/// is false, and the format, field and user options only while
				/// RenderCatalogDropDown has not returned false.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					bool renderFormatFieldUserOptions = true;

					if (!isDocType)
					{
						Table table = GenerateTable();

						renderFormatFieldUserOptions = RenderCatalogDropDown(postBackData, table, true);

						RenderDocTypeDropDown(postBackData, table, true);

						UI.Controls.Add(table);

						if (renderFormatFieldUserOptions)
							GenerateRule(UI);
					}

					if (renderFormatFieldUserOptions)
						RenderFormatFieldUserOptions(postBackData, UI, isDocType, false);
				}

				/// <summary>
				/// Neither scope id is cleared, as the catalog and doc type picked above both stay
				/// part of the trigger.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				/// <summary>
				/// Same chain as the Catalog variant, with DocTypePasses in place of CatalogPasses
				/// as the first gate.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					if (!DocTypePasses(objectToProcess, parameters))
						return (false);

					if (!CaptureFormatPasses(parameters))
						return (false);
					if (!DocTypeFieldPasses(objectToProcess, parameters))
						return (false);
					if (!UserGroupEvaluationPasses(parameters))
						return (false);

					return (true);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentDocTypeChange.Catalog(null, false));

					return triggerTypes;
				}

				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return (null);
				}

				#endregion
			}

			#endregion
			#region Global

			/// <summary>
			/// Live doc-type-change trigger over all documents, shown only in the global admin
			/// scope.
			/// </summary>
			public class Global : TriggerType //CONTENT_DOCTYPE_CHANGE_GLOBAL_ID
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDocTypeChange_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = TriggerType.EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Only the format, field and user options are drawn; isDocType is passed on
				/// unchanged.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderFormatFieldUserOptions(postBackData, UI, isDocType, false);
				}

				public override void SaveUIDetails(Control UI)
				{
					Trigger.CatalogId = null;
					Trigger.DocTypeId = null;

					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				/// <summary>
				/// No scope check is made, so only capture format, doc-type field values and
				/// users/groups decide a match.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					if (!CaptureFormatPasses(parameters))
						return (false);
					if (!DocTypeFieldPasses(objectToProcess, parameters))
						return (false);
					if (!UserGroupEvaluationPasses(parameters))
						return (false);

					return (true);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return (new List<TriggerType>());
				}

				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return (null);
				}

				#endregion
			}

			#endregion
		}

		#endregion
		#region Content Delay

		public class ContentDelay : TriggerType //CONTENT_DELAY
		{
			public ContentDelay(WorkflowTrigger trigger, bool setTriggerToThisType) :
				base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDelay_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(Trigger, false));
				this.SubTypes.Add(new DocType(Trigger, false));
				this.SubTypes.Add(new Global(Trigger, false));
			}

			#region TriggerType Overrides

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			/// <summary>
			/// Order: available catalogs and doc types are checked, then field details, age and
			/// schedule options go into a fresh XML document whose text replaces Trigger.Xml.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				CheckForAvailableCatalogsAndDocTypes();

				XmlDocument xml = GenerateXml();

				SaveDocTypeFieldDetailsToXml(xml, UI, true);
				SaveAgeToXml(xml, UI);
				SaveScheduleOptionsToXml(xml, UI);

				Trigger.Xml = xml.OuterXml;
			}

			/// <summary>
			/// The summary lists the delay and the doc-type field details; schedule options are
			/// saved but not listed.
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();

				AddDelayToDetails(details);
				AddDocTypeFieldDetailsToDetails(details);

				return (details);
			}

			/// <summary>
			/// This parent matches no live event and has no secondary check; its Catalog, DocType
			/// and Global variants supply scheduled objects through GetContentDelayObject.
			/// </summary>
			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return (false);
			}

			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				return (false);
			}

			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return (new List<TriggerType>());
			}

			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return (null);
			}

			#endregion
			#region Catalog

			/// <summary>
			/// Catalog-scoped content-delay trigger shown only in the global admin scope.
			/// </summary>
			public class Catalog : TriggerType //CONTENT_DELAY_CATALOG_ID
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDelay_Catalog_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.NoSecondary = true;
					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Boolean;
					this.ScopeType = WorkflowRule.ScopeType.Catalog;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Unlike the other catalog drop-downs in this file, RenderCatalogDropDown gets
				/// false as its last argument here; its result still gates the rule line and the
				/// delay options.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					Table table = GenerateTable();

					bool renderContentDelayOptions = RenderCatalogDropDown(postBackData, table, false);

					UI.Controls.Add(table);

					if (renderContentDelayOptions)
					{
						GenerateRule(UI);
						RenderContentDelayOptions(postBackData, UI);
					}
				}

				/// <summary>
				/// Clears DocTypeId so the saved trigger carries only the catalog.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					Trigger.DocTypeId = null;

					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return (false);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentDelay.Global(null, false));

					return triggerTypes;
				}

				/// <summary>
				/// Null when no catalog is chosen; otherwise the rule id, row window and process
				/// time go to GetContentDelayObject.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!Trigger.CatalogId.HasValue)
						return (null);

					return (GetContentDelayObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
			#region DocType

			/// <summary>
			/// Doc-type-scoped content-delay trigger; it is not limited to the global admin scope
			/// and keeps both scope ids when saved.
			/// </summary>
			public class DocType : TriggerType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDelay_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentDelay_DocType_DocTypeDescription;
					this.NoSecondary = true;
					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Boolean;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region TriggerType Overrides

				/// <summary>
				/// Drop-downs appear only when isDocType is false; the delay options follow unless
				/// RenderCatalogDropDown returned false.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					bool renderContentDelayOptions = true;

					if (!isDocType)
					{
						Table table = GenerateTable();

						renderContentDelayOptions = RenderCatalogDropDown(postBackData, table, true);

						RenderDocTypeDropDown(postBackData, table, true);

						UI.Controls.Add(table);

						if (renderContentDelayOptions)
							GenerateRule(UI);
					}

					if (renderContentDelayOptions)
						RenderContentDelayOptions(postBackData, UI);
				}

				public override void SaveUIDetails(Control UI)
				{
					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return (false);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> triggerTypes = new List<TriggerType>();

					triggerTypes.Add(new ContentDelay.Catalog(null, false));

					return triggerTypes;
				}

				/// <summary>
				/// Null when no doc type is chosen, so the delay lookup runs only for a configured
				/// doc type.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					if (!Trigger.DocTypeId.HasValue)
						return (null);

					return (GetContentDelayObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
			#region Global

			/// <summary>
			/// Content-delay trigger over all content, shown only in the global admin scope.
			/// </summary>
			public class Global : TriggerType //CONTENT_DELAY_GLOBAL_ID
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType) :
					base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentDelay_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.NoSecondary = true;
					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Boolean;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region TriggerType Overrides

				public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
				{
					RenderContentDelayOptions(postBackData, UI);
				}

				public override void SaveUIDetails(Control UI)
				{
					// Both ids are cleared so the saved trigger holds no catalog or doc type.
					Trigger.CatalogId = null;
					Trigger.DocTypeId = null;

					Trigger.GetTriggerType(Type).SaveUIDetails(UI);
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return (Trigger.GetTriggerType(Type).GetAbstractDetails());
				}

				public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
				{
					return (false);
				}

				public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
				{
					return (false);
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return (new List<TriggerType>());
				}

				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					// The only content-delay variant that never returns null here, since it needs
					// no scope id.
					return (GetContentDelayObject(workflowRuleId, rowStart, rowEnd, processDateTime));
				}

				#endregion
			}

			#endregion
		}

		#endregion
		#region Content Captured

		public partial class ContentCapture : TriggerType //CONTENT_CAPTURE
		{
			/// <summary>
			/// Fills SubTypes with the capture trigger's Catalog, DocType and Global variants, each
			/// bound to this same trigger.
			/// </summary>
			public ContentCapture(WorkflowTrigger trigger, bool setTriggerToThisType) :
				base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentCapture_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(Trigger, false));
				this.SubTypes.Add(new DocType(Trigger, false));
				this.SubTypes.Add(new Global(Trigger, false));
			}

			#region TriggerType Overrides

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			/// <summary>
			/// After checking available catalogs and doc types, writes capture source, format,
			/// doc-type field details and chosen users and groups into a new XML document and
			/// stores its text in Trigger.Xml.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				CheckForAvailableCatalogsAndDocTypes();

				XmlDocument xml = GenerateXml();

				SaveSourceToXml(xml, UI);
				SaveFormatToXml(xml, UI);
				SaveDocTypeFieldDetailsToXml(xml, UI, true);
				SaveUsersAndGroupsSelected(xml, UI);

				Trigger.Xml = xml.OuterXml;
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();

				// Source is listed first under its localized label, using the text form of
				// CaptureSource, before the format, field and user/group entries.
				details.Add(LocalizedResources.SR_WorkflowTrigger_Source, this.CaptureSource.ToString());
				AddFormatToDetails(details);
				AddDocTypeFieldDetailsToDetails(details);
				AddUsersAndGroupsSelectedtoDetails(details);

				return (details);
			}

			/// <summary>
			/// The parent does no matching of its own: no live match, no secondary check and no
			/// scheduled object.
			/// </summary>
			public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				return (false);
			}

			public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
			{
				return (false);
			}

			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return (new List<TriggerType>());
			}

			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return (null);
			}

			#endregion

		}

		#endregion
	}
}
