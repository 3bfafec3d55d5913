/*
 * Defines workflow trigger kinds for document check-out, revision upload, scheduled content
 * queries and coding-queue queries. Each kind is split into Catalog, DocType and Global scope
 * variants. A parent kind lists its three variants in SubTypes. A variant renders its own settings
 * controls, clears whichever of CatalogId and DocTypeId its scope omits, then forwards saving and
 * summarizing through Trigger.GetTriggerType(this.Type); the parent kinds' SaveUIDetails builds
 * the XML and stores it in Trigger.Xml. Live events are matched by the variants'
 * LiveEventObjectPasses, and GetAdditionalTriggerTypesForLiveEvent links each scope to the next
 * wider one. Scheduled content queries fetch objects through GetObjectForScheduledEvent and
 * recheck each one in SecondaryTriggerPasses.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		/// <summary>
		/// Revision upload inherits everything from ContentCheckIn and its scope variants. Only the
		/// descriptions and the live-event links that follow the variants differ.
		/// </summary>
		public class ContentRevisionUpload : ContentCheckIn
		{
			public ContentRevisionUpload(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentRevisionUpload_Description;
				// Assigning a new list replaces whatever SubTypes the ContentCheckIn constructor
				// set, so the revision-upload variants below are listed instead of the check-in
				// ones.
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(this.Trigger, false));
				this.SubTypes.Add(new DocType(this.Trigger, false));
				this.SubTypes.Add(new Global(this.Trigger, false));
			}

			public class Catalog : ContentCheckIn.Catalog
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentRevisionUpload_Catalog_Description;
				}

				/// <summary>
				/// A catalog-level upload event goes on to the Global level only. The instance is
				/// built with a null trigger and false, so it is not tied to any WorkflowTrigger.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					types = new List<TriggerType>();
					types.Add(new Global(null, false));
					return types;
				}
			}

			public class DocType : ContentCheckIn.DocType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentRevisionUpload_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentRevisionUpload_DocType_DocTypeDescription;
				}

				/// <summary>
				/// The doc type level names Catalog as the next level, and Catalog in turn names
				/// Global, so following the links from a doc type event covers all three scopes.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					types = new List<TriggerType>();
					types.Add(new Catalog(null, false));
					return types;
				}
			}

			public class Global : ContentCheckIn.Global
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentRevisionUpload_Global_Description;
				}
			}
		}

		/// <summary>
		/// Check-out as a parent kind renders nothing and never matches or supplies an object by
		/// itself. Its work is the XML save and the user/group summary, which the scope variants
		/// reach by forwarding through Trigger.GetTriggerType(this.Type).
		/// </summary>
		public class ContentCheckOut : TriggerType
		{
			public ContentCheckOut(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckedOut_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(this.Trigger, false));
				this.SubTypes.Add(new DocType(this.Trigger, false));
				this.SubTypes.Add(new Global(this.Trigger, false));
			}

			#region RenderUIDetails
			public override void RenderUIDetails(Control UI, bool isDocType,
				NameValueCollection postBackData)
			{
				// Do nothing
			}
			#endregion

			#region SaveUIDetails
			/// <summary>
			/// The order matters: the availability check runs first, then a fresh document from
			/// GenerateXml gets the selected users and groups read from UI. Trigger.Xml is
			/// overwritten only as the last step, so an exception in any earlier step leaves the
			/// stored XML unchanged.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				XmlDocument doc;

				this.CheckForAvailableCatalogsAndDocTypes();
				doc = this.GenerateXml();
				this.SaveUsersAndGroupsSelected(doc, UI);
				this.Trigger.Xml = doc.OuterXml;
			}
			#endregion

			#region GetAbstractDetails
			/// <summary>
			/// The check-out summary holds only the selected users and groups. No catalog or doc
			/// type line is added here.
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details;

				details = new Dictionary<string, string>();
				this.AddUsersAndGroupsSelectedtoDetails(details);
				return details;
			}
			#endregion

			#region LiveEventObjectPasses
			/// <summary>
			/// Always false. Live check-out events are matched by the Catalog, DocType and Global
			/// variants below, each with its own filter.
			/// </summary>
			public override bool LiveEventObjectPasses(object objectToProcess,
				Dictionary<string, string> parameters)
			{
				return false;
			}
			#endregion

			#region SecondaryTriggerPasses
			public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
			{
				return false;
			}
			#endregion

			#region GetAdditionalTriggerTypesForLiveEvent
			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<TriggerType>();
			}
			#endregion

			#region GetObjectForScheduledEvent
			/// <summary>
			/// Check-out has no scheduled form, so no object is ever supplied for a scheduled run.
			/// </summary>
			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
				int rowEnd, DateTime processDateTime)
			{
				return null;
			}
			#endregion

			/// <summary>
			/// Catalog-scoped check-out reacts live to document events inside one catalog. It is
			/// offered only in global admin scope.
			/// </summary>
			public class Catalog : TriggerType
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckedOut_Catalog_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Catalog;
				}

				#region RenderUIDetails
				/// <summary>
				/// Only the catalog picker is added until RenderCatalogDropDown reports a
				/// selection. After that, the rule and the user and group options follow it.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					Table table;
					bool catalogSelected;

					table = this.GenerateTable();
					catalogSelected = this.RenderCatalogDropDown(postBackData, table, true);
					UI.Controls.Add(table);
					if (catalogSelected)
					{
						// Workflow Rule
						this.GenerateRule(UI);
						this.RenderUserAndGroupOptions(postBackData, UI, "");
					}
				}
				#endregion

				#region SaveUIDetails
				/// <summary>
				/// DocTypeId is cleared before forwarding, so a catalog-scoped trigger stores no
				/// doc type id, even one left over from a doc type setup.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				/// <summary>
				/// The catalog test runs first. A document outside the catalog is rejected before
				/// the user and group evaluation looks at parameters. Both tests must pass.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess,
				Dictionary<string, string> parameters)
				{
					// Catalog must pass
					if (!this.CatalogPasses(objectToProcess, parameters))
						return false;

					if (!this.UserGroupEvaluationPasses(parameters))
						return false;

					return true;
				}
				#endregion

				#region SecondaryTriggerPasses
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return false;
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				/// <summary>
				/// From catalog scope, the links continue to the Global level only.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					types = new List<TriggerType>();
					types.Add(new Global(null, false));
					return types;
				}
				#endregion

				#region GetObjectForScheduledEvent
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					return null;
				}
				#endregion
			}

			/// <summary>
			/// Doc type scope has no DisplayInGlobalAdminScopeOnly setting, unlike the Catalog and
			/// Global variants.
			/// </summary>
			public class DocType : TriggerType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckedOut_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentCheckedOut_DocType_DocTypeDescription;
					this.TriggerEventType = EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region RenderUIDetails
				/// <summary>
				/// When isDocType is true, the table and rule are skipped and selectedCatalog stays
				/// true, so the user and group options render directly. Otherwise they render only
				/// when RenderCatalogDropDown reports a selection. RenderDocTypeDropDown's return
				/// value is not used.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					Table table;
					bool selectedCatalog;

					selectedCatalog = true;
					if (!isDocType)
					{
						table = this.GenerateTable();
						selectedCatalog = this.RenderCatalogDropDown(postBackData, table, true);
						this.RenderDocTypeDropDown(postBackData, table, true);
						UI.Controls.Add(table);
						// Workflow Rule
						if (selectedCatalog)
						{
							this.GenerateRule(UI);
						}
					}

					if (selectedCatalog)
					{
						this.RenderUserAndGroupOptions(postBackData, UI, "");
					}
				}
				#endregion

				#region SaveUIDetails
				/// <summary>
				/// Neither id is cleared here, so a doc type trigger keeps both CatalogId and
				/// DocTypeId, unlike the Catalog and Global variants.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				/// <summary>
				/// The document must match the doc type, then the users and groups. Either test
				/// failing returns false.
				/// </summary>
				public override bool LiveEventObjectPasses(object objectToProcess,
				Dictionary<string, string> parameters)
				{
					if (!this.DocTypePasses(objectToProcess, parameters))
						return false;

					if (!this.UserGroupEvaluationPasses(parameters))
						return false;

					return true;
				}
				#endregion

				#region SecondaryTriggerPasses
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return false;
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					// Just add the next level up as the parent has already been evaluated
					types = new List<TriggerType>();
					types.Add(new Catalog(null, false));
					return types;
				}
				#endregion

				#region GetObjectForScheduledEvent
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					return null;
				}
				#endregion
			}

			/// <summary>
			/// Global check-out has no catalog or doc type filter. Only the user and group
			/// evaluation decides whether an event matches.
			/// </summary>
			public class Global : TriggerType
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckedOut_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region RenderUIDetails
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					this.RenderUserAndGroupOptions(postBackData, UI, "");
				}
				#endregion

				#region SaveUIDetails
				/// <summary>
				/// Both ids are cleared so a global trigger stores no scope ids before the
				/// forwarded save builds its XML.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.CatalogId = null;
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				public override bool LiveEventObjectPasses(object objectToProcess,
				Dictionary<string, string> parameters)
				{
					if (!this.UserGroupEvaluationPasses(parameters))
						return false;

					return true;
				}
				#endregion

				#region SecondaryTriggerPasses
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return false;
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				/// <summary>
				/// Global is the widest level, so an empty list ends the chain of additional types
				/// here.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<TriggerType>();
				}
				#endregion

				#region GetObjectForScheduledEvent
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					return null;
				}
				#endregion
			}
		}

		/// <summary>
		/// Content query is a scheduled kind. Its variants pick objects in
		/// GetObjectForScheduledEvent and forward SecondaryTriggerPasses through
		/// Trigger.GetTriggerType. The version here reads scope and object type from the trigger's
		/// ActiveTriggerType, not from this instance.
		/// </summary>
		public class ContentQuery : TriggerType
		{
			public ContentQuery(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ContentQuery_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(this.Trigger, false));
				this.SubTypes.Add(new DocType(this.Trigger, false));
				this.SubTypes.Add(new Global(this.Trigger, false));
			}

			#region RenderUIDetails
			public override void RenderUIDetails(Control UI, bool isDocType,
				NameValueCollection postBackData)
			{
				// Do nothing
			}
			#endregion

			#region SaveUIDetails
			/// <summary>
			/// Every query setting depends on the query-type dropdown. If FindControl does not
			/// return a DropDownList, no query type, return type, limit, text or field values are
			/// written, and DocTypeFieldId is left as it was.
			/// </summary>
			public override void SaveUIDetails(Control UI)
			{
				XmlDocument doc;
				DropDownList queryTypeControl;
				DropDownList returnTypeControl;
				WebNumericEditor maxRecordsControl;
				TextBox fullTextStringControl;
				ContentQueryType queryType;

				this.CheckForAvailableCatalogsAndDocTypes();
				doc = this.GenerateXml();

				// Content Query
				queryTypeControl = UI.FindControl(IdContentQueryType) as DropDownList;
				if (queryTypeControl != null)
				{
					this.UpdateXml(doc, IdContentQueryType, queryTypeControl.SelectedValue,
						new Dictionary<string, string>());

					returnTypeControl = UI.FindControl(IdContentQueryReturnType) as DropDownList;
					if (returnTypeControl != null)
					{
						this.UpdateXml(doc, IdContentQueryReturnType, returnTypeControl.SelectedValue,
							new Dictionary<string, string>());
					}

					// Enum.Parse throws on any SelectedValue that is neither a ContentQueryType
					// name nor a number. That aborts the save before Trigger.Xml is assigned.
					queryType = (ContentQueryType)Enum.Parse(typeof(ContentQueryType), queryTypeControl.SelectedValue);
					// All has no case and stores only the query and return types. AllLimited adds
					// the record limit. FullText adds the search text and limit. FieldValue adds
					// the doc type field settings. FieldValueLimited adds the field settings and
					// limit.
					switch (queryType)
					{
						case ContentQueryType.AllLimited:
							maxRecordsControl = UI.FindControl(IdMaxRecordsToProcess) as WebNumericEditor;
							if (maxRecordsControl != null)
							{
								this.UpdateXml(doc, IdMaxRecordsToProcess,
									maxRecordsControl.ValueInt.ToString(), new Dictionary<string, string>());
							}
							break;

						case ContentQueryType.FullText:
							fullTextStringControl = UI.FindControl(IdContentQueryFullTextString) as TextBox;
							if (fullTextStringControl != null)
							{
								// An empty full-text string throws a localized exception. Because
								// Trigger.Xml is assigned only at the end, the stored XML keeps
								// its previous value. The check runs only when the text box
								// exists.
								if (string.IsNullOrEmpty(fullTextStringControl.Text))
									throw new Exception(LocalizedResources.SR_WorkflowTrigger_ContentQuery_SaveUIDetails_SpecifyFullTextQuery);
								this.UpdateXml(doc, IdContentQueryFullTextString, fullTextStringControl.Text,
									new Dictionary<string, string>());
							}

							maxRecordsControl = UI.FindControl(IdMaxRecordsToProcess) as WebNumericEditor;
							if (maxRecordsControl != null)
							{
								this.UpdateXml(doc, IdMaxRecordsToProcess,
									maxRecordsControl.ValueInt.ToString(), new Dictionary<string, string>());
							}
							break;

						case ContentQueryType.FieldValue:
							// The false argument is passed through to SaveDocTypeFieldDetailsToXml
							// unchanged; FieldValueLimited below makes the same call.
							this.SaveDocTypeFieldDetailsToXml(doc, UI, false);
							break;

						case ContentQueryType.FieldValueLimited:
							this.SaveDocTypeFieldDetailsToXml(doc, UI, false);
							maxRecordsControl = UI.FindControl(IdMaxRecordsToProcess) as WebNumericEditor;
							if (maxRecordsControl != null)
							{
								this.UpdateXml(doc, IdMaxRecordsToProcess,
									maxRecordsControl.ValueInt.ToString(), new Dictionary<string, string>());
							}
							break;
					}
					// Only clear if we updated it, must still evaluate empty list
					if (queryType != ContentQueryType.FieldValue && queryType != ContentQueryType.FieldValueLimited)
						this.Trigger.DocTypeFieldId = null;
				}

				#region Save Format
				// Format and schedule options are saved for every query type. They are also saved
				// when the query-type dropdown was missing and no query details were written.
				this.SaveFormatToXml(doc, UI);
				#endregion

				#region Save Limits
				this.SaveScheduleOptionsToXml(doc, UI);
				#endregion

				// The XML is replaced in one assignment after every value has been gathered.
				this.Trigger.Xml = doc.OuterXml;
			}
			#endregion

			#region GetAbstractDetails
			/// <summary>
			/// The summary is built from the stored XML rather than from controls. It adds the
			/// query type as its stored string, then the full-text query or the doc type field
			/// details, a return line only for Newest, and the display format.
			/// </summary>
			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details;
				string queryType;
				string queryString;
				string returnType;
				Dictionary<string, string> parameters;
				ContentQueryType enumQueryType;

				details = new Dictionary<string, string>();
				// Content Query
				queryType = this.LoadPropertyFromXml(this.Trigger.Xml, IdContentQueryType,
					out parameters);
				if (!string.IsNullOrEmpty(queryType))
				{
					details.Add(LocalizedResources.SR_WorkflowTrigger_QueryType, queryType);
					// A stored value that is not a ContentQueryType makes Enum.Parse throw, so the
					// summary fails instead of skipping that line.
					enumQueryType = (ContentQueryType)Enum.Parse(typeof(ContentQueryType), queryType);
					switch (enumQueryType)
					{
						case ContentQueryType.FullText:
							queryString = this.LoadPropertyFromXml(this.Trigger.Xml, IdContentQueryFullTextString,
								out parameters);
							if (!string.IsNullOrEmpty(queryString))
								details.Add(LocalizedResources.SR_WorkflowTrigger_Query, queryString);
							break;

						case ContentQueryType.FieldValue:
						case ContentQueryType.FieldValueLimited:
							this.AddDocTypeFieldDetailsToDetails(details);
							break;
					}
				}
				// The return type is read even when no query type was stored. Any value other than
				// Newest adds no line, while a value that is not a ContentQueryReturnType throws.
				returnType = this.LoadPropertyFromXml(this.Trigger.Xml, IdContentQueryReturnType,
					out parameters);
				if (!string.IsNullOrEmpty(returnType))
				{
					ContentQueryReturnType enumReturnType = (ContentQueryReturnType)Enum.Parse(typeof(ContentQueryReturnType), returnType);
					if (enumReturnType == ContentQueryReturnType.Newest)
						details.Add(LocalizedResources.SR_WorkflowTrigger_Return, LocalizedResources.SR_WorkflowTrigger_NewestItem);
				}

				#region Display Format
				this.AddFormatToDetails(details);
				#endregion

				return details;
			}
			#endregion

			#region LiveEventObjectPasses
			/// <summary>
			/// Content queries run on a schedule (their variants set EventType.Scheduled), so the
			/// live-event check never matches.
			/// </summary>
			public override bool LiveEventObjectPasses(object objectToProcess,
				Dictionary<string, string> parameters)
			{
				return false;
			}
			#endregion

			#region SecondaryTriggerPasses
			/// <summary>
			/// Rechecks one object that the scheduled query returned. objectToProcess is cast to
			/// string, so a non-string object throws InvalidCastException, while null or text that
			/// is not a Guid returns false.
			/// </summary>
			public override bool SecondaryTriggerPasses(object objectToProcess,
			DateTime processDateTime)
			{
				WorkflowRule.ObjectType objectType;
				bool applyToAllDocs;
				Guid id;

				// applyToAllDocs is true for Catalog and Global scope and false for DocType scope.
				// It is passed unchanged to both collection checks.
				applyToAllDocs = (this.Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog ||
					this.Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global);

				// The object type comes from the active variant. For example, when a
				// CodingQueueQuery catalog is active, PostScanDocument is read here and the
				// post-scan branch runs.
				objectType = this.Trigger.ActiveTriggerType.ObjectType;
				switch (objectType)
				{
					case WorkflowRule.ObjectType.Document:
						if (!Guid.TryParse((string)objectToProcess, out id))
							return false;

						switch (this.ContentQuery)
						{
							case ContentQueryType.All:
							case ContentQueryType.AllLimited:
							case ContentQueryType.FieldValue:
							case ContentQueryType.FieldValueLimited:
								// A result of zero means the document did not meet the query and
								// the trigger fails. Any other count passes. Only the Document
								// branch supplies CaptureFormats.
								if (DocumentCollection.CheckForContentQuerySecondaryWorkflowTrigger(
									id, this.DocTypeFieldEvaluation, this.Trigger.DocTypeFieldId, applyToAllDocs,
									this.DocTypeFieldValueType, this.DocTypeFieldValuesAsList,
									this.CaptureFormats) == 0)
									return false;
								return true;

							// A full-text query is decided by SearchPasses on the parsed id alone.
							case ContentQueryType.FullText:
								return this.SearchPasses(id);
						}
						break;

					case WorkflowRule.ObjectType.PostScanDocument:
						if (!Guid.TryParse((string)objectToProcess, out id))
							return false;

						switch (this.ContentQuery)
						{
							case ContentQueryType.All:
							case ContentQueryType.AllLimited:
							case ContentQueryType.FieldValue:
							case ContentQueryType.FieldValueLimited:
								// This check takes no CaptureFormats, and this switch has no
								// FullText case.
								if (PostScanDocumentCollection.CheckForContentQuerySecondaryWorkflowTrigger(
									id, this.DocTypeFieldEvaluation, this.Trigger.DocTypeFieldId, applyToAllDocs,
									this.DocTypeFieldValueType, this.DocTypeFieldValuesAsList) == 0)
									return false;
								return true;
						}
						break;

					default:
						return false;
				}
				// Reached only when an inner switch has no case for the query kind: for Document,
				// any value outside the five listed; for PostScanDocument, also FullText. Both
				// cases end here with true.
				return true;
			}
			#endregion

			#region GetAdditionalTriggerTypesForLiveEvent
			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<TriggerType>();
			}
			#endregion

			#region GetObjectForScheduledEvent
			public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
				int rowEnd, DateTime processDateTime)
			{
				return null;
			}
			#endregion

			/// <summary>
			/// Catalog-scoped scheduled query over documents. Unlike the check-out catalog, it
			/// passes false as RenderCatalogDropDown's third argument.
			/// </summary>
			public class Catalog : TriggerType
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentQuery_Catalog_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Catalog;
				}

				#region RenderUIDetails
				/// <summary>
				/// The rule and the content query options appear only after RenderCatalogDropDown
				/// reports that a catalog is chosen.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					Table table;
					bool catalogSelected;

					table = this.GenerateTable();
					catalogSelected = this.RenderCatalogDropDown(postBackData, table, false);
					UI.Controls.Add(table);
					if (catalogSelected)
					{
						// Workflow Rule
						this.GenerateRule(UI);
						this.RenderContentQueryOptions(postBackData, UI);
					}
				}
				#endregion

				#region SaveUIDetails
				/// <summary>
				/// DocTypeId is cleared before the forwarded save, so a catalog query keeps only
				/// its catalog id.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				public override bool LiveEventObjectPasses(object objectToProcess,
					Dictionary<string, string> parameters)
				{
					return false;
				}
				#endregion

				#region SecondaryTriggerPasses
				/// <summary>
				/// Nothing is checked here. The recheck is whatever SecondaryTriggerPasses the type
				/// resolved for this.Type does.
				/// </summary>
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(
						objectToProcess, processDateTime);
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					types = new List<TriggerType>();
					types.Add(new Global(null, false));
					return types;
				}
				#endregion

				#region GetObjectForScheduledEvent
				/// <summary>
				/// For example, after a Global save has cleared CatalogId, this returns null and no
				/// query runs for this rule.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					// Catalog can proceed if it appears in xml
					if (!this.Trigger.CatalogId.HasValue)
						return null;

					return this.GetContentQueryObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
				#endregion
			}

			/// <summary>
			/// Doc type scoped scheduled query. GetObjectForScheduledEvent needs both CatalogId and
			/// DocTypeId to be set.
			/// </summary>
			public class DocType : TriggerType
			{
				public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentQuery_DocType_Description;
					this.DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentQuery_DocType_DocTypeDescription;
					this.TriggerEventType = EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region RenderUIDetails
				/// <summary>
				/// docTypeSelected holds RenderCatalogDropDown's result, and
				/// RenderDocTypeDropDown's return value is not checked. So the options render once
				/// a catalog is chosen. With isDocType true, the table is skipped and the options
				/// render directly.
				/// </summary>
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					Table table;
					bool docTypeSelected;

					docTypeSelected = true;
					if (!isDocType)
					{
						table = this.GenerateTable();
						docTypeSelected = this.RenderCatalogDropDown(postBackData, table, true);
						this.RenderDocTypeDropDown(postBackData, table, true);
						UI.Controls.Add(table);
						// Workflow Rule
						if (docTypeSelected)
						{
							this.GenerateRule(UI);
						}
					}

					if (docTypeSelected)
					{
						this.RenderContentQueryOptions(postBackData, UI);
					}
				}
				#endregion

				#region SaveUIDetails
				/// <summary>
				/// Both ids are kept here, and GetObjectForScheduledEvent below requires both.
				/// </summary>
				public override void SaveUIDetails(Control UI)
				{
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				public override bool LiveEventObjectPasses(object objectToProcess,
					Dictionary<string, string> parameters)
				{
					return false;
				}
				#endregion

				#region SecondaryTriggerPasses
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(
						objectToProcess, processDateTime);
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					// Just add the next level up as the parent has already been evaluated
					types = new List<TriggerType>();
					types.Add(new Catalog(null, false));
					return types;
				}
				#endregion

				#region GetObjectForScheduledEvent
				/// <summary>
				/// For example, with CatalogId set but DocTypeId null, as a Catalog save leaves it,
				/// this returns null and nothing is processed.
				/// </summary>
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					// DocType and Catalog can proceed if they appear in xml
					if (!this.Trigger.DocTypeId.HasValue || !this.Trigger.CatalogId.HasValue)
						return null;

					return this.GetContentQueryObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
				#endregion
			}

			/// <summary>
			/// Global scheduled query over documents, offered only in global admin scope.
			/// </summary>
			public class Global : TriggerType
			{
				public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ContentQuery_Global_Description;
					this.DisplayInGlobalAdminScopeOnly = true;
					this.TriggerEventType = EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region RenderUIDetails
				public override void RenderUIDetails(Control UI, bool isDocType,
					NameValueCollection postBackData)
				{
					// Global scope has no catalog or doc type pickers and no GenerateRule call.
					// Only the query options render.
					this.RenderContentQueryOptions(postBackData, UI);
				}
				#endregion

				#region SaveUIDetails
				public override void SaveUIDetails(Control UI)
				{
					// Both ids are cleared before forwarding. GetObjectForScheduledEvent below
					// checks neither of them.
					this.Trigger.CatalogId = null;
					this.Trigger.DocTypeId = null;
					this.Trigger.GetTriggerType(this.Type).SaveUIDetails(UI);
				}
				#endregion

				#region GetAbstractDetails
				public override Dictionary<string, string> GetAbstractDetails()
				{
					return this.Trigger.GetTriggerType(this.Type).GetAbstractDetails();
				}
				#endregion

				#region LiveEventObjectPasses
				public override bool LiveEventObjectPasses(object objectToProcess,
					Dictionary<string, string> parameters)
				{
					return false;
				}
				#endregion

				#region SecondaryTriggerPasses
				public override bool SecondaryTriggerPasses(object objectToProcess,
				DateTime processDateTime)
				{
					return this.Trigger.GetTriggerType(this.Type).SecondaryTriggerPasses(
						objectToProcess, processDateTime);
				}
				#endregion

				#region GetAdditionalTriggerTypesForLiveEvent
				/// <summary>
				/// Widest scope, so there is no further level to add.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<TriggerType>();
				}
				#endregion

				#region GetObjectForScheduledEvent
				public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart,
					int rowEnd, DateTime processDateTime)
				{
					return this.GetContentQueryObject(workflowRuleId, rowStart, rowEnd, processDateTime);
				}
				#endregion
			}
		}

		public partial class CodingQueueQuery : ContentQuery
		{
			/// <summary>
			/// CodingQueueQuery keeps ContentQuery's save, summary and recheck logic. SubTypes is
			/// replaced after the ContentQuery constructor filled it, so the list holds the
			/// Catalog, DocType and Global types resolved inside this class.
			/// </summary>
			public CodingQueueQuery(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueQuery_Description;
				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Catalog(this.Trigger, false));
				this.SubTypes.Add(new DocType(this.Trigger, false));
				this.SubTypes.Add(new Global(this.Trigger, false));
			}

			/// <summary>
			/// Same as the content query catalog, except that it targets post-scan documents.
			/// </summary>
			public class Catalog : ContentQuery.Catalog
			{
				public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueQuery_Catalog_Description;
					// This runs after the base constructor set ObjectType to Document, so
					// PostScanDocument is the value that stays. When this variant is active,
					// SecondaryTriggerPasses uses PostScanDocumentCollection.
					this.ObjectType = WorkflowRule.ObjectType.PostScanDocument;
				}

				/// <summary>
				/// From catalog scope, the links continue to the Global level only.
				/// </summary>
				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					List<TriggerType> types;

					types = new List<TriggerType>();
					types.Add(new Global(null, false));
					return types;
				}
			}
		}
	}
}
