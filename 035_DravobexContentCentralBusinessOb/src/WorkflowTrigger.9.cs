/*
 * Defines WorkflowTrigger trigger types for a content workflow. Each one draws its settings as Web
 * Forms controls, saves them into the trigger's Xml and fields, summarizes them as label/value
 * pairs, and says whether the trigger fires, either on a live event (LiveEventObjectPasses) or on
 * a scheduled pass (GetObjectForScheduledEvent fetches the object, then SecondaryTriggerPasses
 * tests it). Parent types such as PacketQuery, QueueItems and CodingQueueField fill SubTypes with
 * child instances that share the same Trigger, and return empty, null or false from their own
 * overrides. Each child's constructor sets its Description and, where needed, its event, object
 * and scope kinds. Rendering and saving must use the same control id constants, because the save
 * methods find controls by id in the posted UI.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
        public partial class ContentField : TriggerType
        {
            /// <summary>Trigger for when a global doc type field is updated
            /// </summary>
            public partial class UpdateGlobalDocTypeGlobal : TriggerType
            {
                /// <summary>
                /// Puts the catalog and doc type pickers in one table and adds it before anything
                /// else. Everything after the first rule depends on renderNext. Which field
                /// controls appear also depends on the posted data. For example, when the
                /// evaluation drop-down posts back Selected, the value selector is added. Any other
                /// choice leaves it out on that render.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    //Display the catalog/doc type
                    Table tbl = GenerateTable();
                    // Only the catalog drop-down's result gates further rendering. The doc type
                    // drop-down's return value, if any, is not used.
                    bool renderNext = RenderCatalogDropDown(postBackData, tbl, true);
                    RenderDocTypeDropDown(postBackData, tbl, true);
                    UI.Controls.Add(tbl);
                    GenerateRule(UI);
                    if (renderNext)
                    {
                        //Render a drop down of all global doc type fields - this might mean we will render a warning, if there are no global doc type fields to choose from
                        if (!DocTypeHasGlobalDocTypeFields)
                        {
                            // With no global doc type fields to choose from, a message is shown
                            // instead. No field, evaluation or user/group controls are added, so
                            // the save path below finds nothing to save and throws instead.
                            RenderNoFieldsMessage(UI);
                        }
                        else
                        {
                            RenderDocTypeFieldDropDown(postBackData, UI, false, false, true, false);
                            GenerateRule(UI);
                            DropDownList evalDropDown = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                            // The posted selection is compared as text against the enum name, so
                            // the list's values must be the DocTypeFieldEvaluationType names.
                            if (evalDropDown.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                            {
                                GenerateRule(UI);
                                RenderDocTypeFieldValueSelector(postBackData, UI);
                            }
                            GenerateRule(UI);
                            // The user and group options come last, after a rule, and only in the
                            // branch where fields exist.
                            RenderUserAndGroupOptions(postBackData, UI, "");
                        }
                    }
                }

                /// <summary>
                /// CatalogId is cleared before the check, so the in-memory trigger has lost its
                /// catalog even when the exception is thrown. DocTypeId is cleared only on the
                /// success path. The chosen catalog and doc type are kept inside the Xml under the
                /// selection ids rather than in the trigger's columns, which leaves the trigger
                /// itself with no catalog or doc type.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.CatalogId = null;
                    if (!DocTypeHasGlobalDocTypeFields)
                    {
                        // Stops the save with a localized message when no global doc type fields
                        // exist. Trigger.Xml is left as it was.
                        throw new Exception(ResourceFiles.LocalizedResources.SR_WorkflowTrigger_NoAvailableGlobalDocTypeFieldsExistInSystem1);
                    }
                    else
                    {
                        Trigger.DocTypeId = null;
                        // Starts a fresh document, so anything saved earlier in Trigger.Xml is
                        // replaced wholesale when OuterXml is assigned at the end.
                        XmlDocument doc = GenerateXml();

                        //Save the desired catalog
                        DropDownList dropDown = UI.FindControl(IdCatalog) as DropDownList;
                        // If the catalog drop-down was not rendered, no catalog selection is
                        // written. The save goes on without it.
                        if (dropDown != null)
                        {
                            UpdateXml(doc, IdCatalogIdForSelection, dropDown.SelectedValue, new Dictionary<String, String>());
                        }

                        //Save the desired doc type
                        dropDown = UI.FindControl(IdDocType) as DropDownList;
                        if (dropDown != null)
                        {
                            // Stores the doc type selection the same way as the catalog, under its
                            // own selection id. This step is likewise skipped when the control is
                            // absent.
                            UpdateXml(doc, IdDocTypeIdForSelection, dropDown.SelectedValue, new Dictionary<String, String>());
                        }

                        //Save the field details
                        SaveDocTypeFieldDetailsToXml(doc, UI, false);

                        //Save the users and groups selected
                        SaveUsersAndGroupsSelected(doc, UI);

                        //Save the modified doc into the Xml
                        Trigger.Xml = doc.OuterXml;
                    }
                }

                /// <summary>
                /// The summary gathers the doc type field details and then the selected users and
                /// groups into a single new dictionary. It reads only what those helpers add.
                /// </summary>
                public override Dictionary<String, String> GetAbstractDetails()
                {
                    Dictionary<String, String> details = new Dictionary<string, string>();
                    AddDocTypeFieldDetailsToDetails(details);
                    AddUsersAndGroupsSelectedtoDetails(details);
                    return details;
                }

                /// <summary>
                /// All three checks must pass, and they run in order: the global field update test,
                /// the doc type field test, then the user/group test. The first one that fails
                /// returns false, so the later ones are not run for that object.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!GlobalDocTypeFieldUpdatePasses(objectToProcess, parameters))
                    {
                        return false;
                    }
                    if (!DocTypeFieldPasses(objectToProcess, parameters))
                    {
                        return false;
                    }
                    if (!UserGroupEvaluationPasses(parameters))
                    {
                        return false;
                    }
                    return true;
                }

                /// <summary>
                /// This type is only tested on live events, so a scheduled pass never fires it.
                /// </summary>
                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    return triggerTypes;
                }

                /// <summary>
                /// A live-event trigger has nothing to fetch on a schedule, hence null.
                /// </summary>
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }
        }

        /// <summary>Triggers for coding queue documents
        /// </summary>
        public class CodingQueueField : ContentField
        {
            /// <summary>
            /// The base constructor runs first. SubTypes is then replaced with a new list, so any
            /// sub types the ContentField constructor set up are dropped in favour of these two.
            /// Both children share this Trigger and are built with false, so they do not set the
            /// trigger to their own type.
            /// </summary>
            public CodingQueueField(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueField_Description;
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new CodingQueueField.Age(Trigger, false));
                SubTypes.Add(new CodingQueueField.Update(Trigger, false));
            }

            /// <summary>
            /// Keeps all of ContentField.Age's behavior. Only the description and the object kind
            /// differ.
            /// </summary>
            public class Age : ContentField.Age
            {
                public Age(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueField_Age_Description;
                    // Assigned after the base constructor, so PostScanDocument overrides whatever
                    // object kind ContentField.Age set.
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
            }

            public class Update : ContentField.Update
            {
                public Update(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CodingQueueField_Update_Description;
                    // As in Age, this replaces the inherited object kind so the update trigger
                    // applies to post-scan documents.
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
            }
        }

        /// <summary>Trigger for when a packet is complete
        /// </summary>
        public class PacketQuery : TriggerType
        {
            /// <summary>
            /// The parent packet trigger is shown only in global admin scope. Its two children
            /// cover the complete and incomplete cases of the same packet query.
            /// </summary>
            public PacketQuery(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_PacketQuery_Description;
                DisplayInGlobalAdminScopeOnly = true;
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new PacketQuery.Complete(Trigger, false));
                SubTypes.Add(new PacketQuery.InComplete(Trigger, false));
            }

            /// <summary>This base type doesn't render anything, as it's just a parent
            /// </summary>
            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
            }
            /// <summary>
            /// Writes a new Xml document holding only the schedule options. Any earlier Xml on the
            /// trigger is replaced.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                XmlDocument doc = GenerateXml();
                SaveScheduleOptionsToXml(doc, UI);
                Trigger.Xml = doc.OuterXml;
            }

            public override Dictionary<String, String> GetAbstractDetails()
            {
                Dictionary<String, String> details = new Dictionary<string, string>();
                // The summary has exactly one entry: the localized packet template label mapped to
                // the name of the packet template referenced by the trigger. That reference has to
                // resolve for the summary to be built.
                details.Add(ResourceFiles.LocalizedResources.SR_WorkflowTrigger_PacketTemplate, Trigger.UpToPacketTemplateByPacketTemplateId.Name);
                return details;
            }

            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;   //Base has nothing to render per above, this should never happen, child handles
            }

            public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
            {
                return false;   //Base has nothing to render per above, this should never happen, child handles
            }

            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;    //Base has nothing to render per above, this should never happen, child handles
            }

            public class Complete : TriggerType
            {
                /// <summary>
                /// A scheduled, globally scoped trigger over packets. It never fires on a live
                /// event. Instead, each scheduled run fetches packets through
                /// GetObjectForScheduledEvent and tests each one with SecondaryTriggerPasses.
                /// </summary>
                public Complete(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_PacketQuery_Complete_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Packet;
                    ScopeType = WorkflowRule.ScopeType.Global; //Works for global types, but need to know the per-packet template to know the overall scope!
                }

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderPacketQueryOptions(postBackData, UI);
                }
                /// <summary>
                /// The steps run in this order. CheckForAvailablePacketTemplates runs before
                /// anything on Trigger changes. Catalog and doc type are cleared. The type returned
                /// by GetTriggerType(Type) saves its own details. Then a fresh Xml document with
                /// the field test and schedule is built and assigned. Because Trigger.Xml is
                /// assigned last, any Xml written by the delegated save is replaced. Column values
                /// it set, such as a packet template id, are kept.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    CheckForAvailablePacketTemplates();
                    Trigger.CatalogId = null;   //No catalog
                    Trigger.DocTypeId = null;   //No doctype
                    // SecondaryTriggerPasses needs Trigger.PacketTemplateId, so whatever sets it
                    // must happen on this save path.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                    XmlDocument doc = GenerateXml();
                    SaveDocTypeFieldDetailsToXml(doc, UI, true);
                    SaveScheduleOptionsToXml(doc, UI);
                    Trigger.Xml = doc.OuterXml;
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    // The summary comes entirely from the type returned by GetTriggerType(Type).
                    // No Complete-specific entries are added.
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing fires on the live event, it's the inverse on the scheduled type.
                }

                /// <summary>
                /// Checks run in order, and any failed step returns false. There must be a packet
                /// template id. The object must be a string that parses as a Guid. When a field
                /// test applies, the packet's key field value must exist and pass that test. Last,
                /// the packet must count as complete for the template.
                /// </summary>
                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    if (!Trigger.PacketTemplateId.HasValue)
                    {
                        return false;
                    }

                    //Verify the condition doc type field value passes the test (if applicable)
                    Guid packetId;
                    // The bare catch turns every failure into false. For example, a boxed Guid
                    // (not a string) fails the cast, "abc" fails parsing, and null is rejected by
                    // the Guid constructor. None of these throws out of this method.
                    try { packetId = new Guid((String)objectToProcess); }
                    catch { return false; }
                    // The field test applies only when a doc type field is chosen and the
                    // evaluation is Selected. Otherwise control goes straight to the completion
                    // check at the end.
                    if ((Trigger.DocTypeFieldId.HasValue) && (DocTypeFieldEvaluation == DocTypeFieldEvaluationType.Selected))
                    {
                        //This packet must have a document with a field on it
                        Document packet = new Document();
                        // The packet id is used as a Document primary key, so the packet is loaded
                        // as a document. An id with no matching row returns false.
                        if (!packet.LoadByPrimaryKey(packetId))
                        {
                            return false;
                        }
                        //The doc must have the packet template's key field
                        Guid keyDocTypeFieldGlobalId = Trigger.UpToPacketTemplateByPacketTemplateId.KeyDocTypeFieldId.Value;
                        // The template's key field is stored as a global field id.
                        // LoadByGlobalField resolves it to the field on this packet's own doc
                        // type. The template must have a key field, because reading .Value of an
                        // empty Nullable on the line above throws InvalidOperationException, and
                        // that is outside the try.
                        DocTypeField packetDocTypeField = new DocTypeField();
                        if (!packetDocTypeField.LoadByGlobalField(packet.DocTypeId.Value, keyDocTypeFieldGlobalId))
                        {
                            return false;
                        }
                        //It must provide a value for the key field
                        string keyFieldValue = packet.GetFieldData(packetDocTypeField.Id.Value, null);
                        // A key value that is null or an empty string means no match. The packet
                        // then cannot fire here, whatever its completion state.
                        if (String.IsNullOrEmpty(keyFieldValue))
                        {
                            return false;
                        }

                        //Now evaluate the tigger's test to see if the packet can pass in regards to the required field value
                        if (!DocumentCollection.PacketPassesDocTypeFieldEvaluation(Trigger.PacketTemplateId.Value, keyFieldValue, DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList))
                        {
                            // Reached when PacketPassesDocTypeFieldEvaluation, given the template,
                            // the key value and the trigger's field, evaluation type, value type
                            // and value list, rejects the packet.
                            return false;
                        }
                    }

                    // The final answer comes from the completion check with
                    // PacketCompletionType.Complete. This argument is the only thing that
                    // separates this method from the one in InComplete.
                    return DocumentCollection.CheckPacketCompletionForSecondaryWorkflowTrigger(packetId, Trigger.PacketTemplateId.Value, PacketCompletionType.Complete);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // Passes the rule id, row window and run time through unchanged, with Complete
                    // as the completion type. The caller's rowStart and rowEnd bound which packets
                    // are fetched for this run.
                    return GetPacketQueryObject(workflowRuleId, rowStart, rowEnd, processDateTime, PacketCompletionType.Complete);
                }
            }

            /// <summary>
            /// Mirrors Complete step for step. The one difference is that it passes
            /// PacketCompletionType.Incomplete to the scheduled fetch and to the final completion
            /// check.
            /// </summary>
            public class InComplete : TriggerType
            {
                public InComplete(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_PacketQuery_InComplete_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Packet;
                    ScopeType = WorkflowRule.ScopeType.Global; //Works for global types, but need to know the per-packet template to know the overall scope!
                }

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderPacketQueryOptions(postBackData, UI);
                }
                public override void SaveUIDetails(Control UI)
                {
                    // Same order as in Complete: template check, clearing catalog and doc type,
                    // delegated save, then a fresh Xml document that replaces whatever the
                    // delegated save wrote to Trigger.Xml.
                    CheckForAvailablePacketTemplates();
                    Trigger.CatalogId = null;   //No catalog
                    Trigger.DocTypeId = null;   //No doctype
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                    XmlDocument doc = GenerateXml();
                    SaveDocTypeFieldDetailsToXml(doc, UI, true);
                    SaveScheduleOptionsToXml(doc, UI);
                    Trigger.Xml = doc.OuterXml;
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing fires on the live event, it's the inverse on the scheduled type.
                }

                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    if (!Trigger.PacketTemplateId.HasValue)
                    {
                        return false;
                    }

                    //Verify the condition doc type field value passes the test (if applicable)
                    Guid packetId;
                    // As in Complete, a non-string, null or badly formed id returns false instead
                    // of throwing.
                    try { packetId = new Guid((String)objectToProcess); }
                    catch { return false; }
                    if ((Trigger.DocTypeFieldId.HasValue) && (DocTypeFieldEvaluation == DocTypeFieldEvaluationType.Selected))
                    {
                        //This packet must have a document with a field on it
                        Document packet = new Document();
                        if (!packet.LoadByPrimaryKey(packetId))
                        {
                            return false;
                        }
                        //The doc must have the packet template's key field
                        Guid keyDocTypeFieldGlobalId = Trigger.UpToPacketTemplateByPacketTemplateId.KeyDocTypeFieldId.Value;
                        DocTypeField packetDocTypeField = new DocTypeField();
                        if (!packetDocTypeField.LoadByGlobalField(packet.DocTypeId.Value, keyDocTypeFieldGlobalId))
                        {
                            return false;
                        }
                        //It must provide a value for the key field
                        string keyFieldValue = packet.GetFieldData(packetDocTypeField.Id.Value, null);
                        if (String.IsNullOrEmpty(keyFieldValue))
                        {
                            return false;
                        }

                        //Now evaluate the tigger's test to see if the packet can pass in regards to the required field value
                        if (!DocumentCollection.PacketPassesDocTypeFieldEvaluation(Trigger.PacketTemplateId.Value, keyFieldValue, DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList))
                        {
                            return false;
                        }
                    }

                    // Fires only when the completion check reports the packet as incomplete for
                    // the template.
                    return DocumentCollection.CheckPacketCompletionForSecondaryWorkflowTrigger(packetId, Trigger.PacketTemplateId.Value, PacketCompletionType.Incomplete);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // Fetches candidate packets with Incomplete as the completion type, keeping
                    // the same row window as the caller.
                    return GetPacketQueryObject(workflowRuleId, rowStart, rowEnd, processDateTime, PacketCompletionType.Incomplete);
                }
            }
        }

        /// <summary>Triggers for the total items in a queue
        /// </summary>
        public partial class QueueItems : TriggerType
        {
            /// <summary>
            /// Nine children are set up: coding, approval and work queues, each at catalog, doc
            /// type and global scope. All share this Trigger and are built with false.
            /// </summary>
            public QueueItems(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_Description;
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new QueueItems.CodingCatalog(Trigger, false));
                SubTypes.Add(new QueueItems.CodingDocType(Trigger, false));
                SubTypes.Add(new QueueItems.CodingGlobal(Trigger, false));
                SubTypes.Add(new QueueItems.ApprovalCatalog(Trigger, false));
                SubTypes.Add(new QueueItems.ApprovalDocType(Trigger, false));
                SubTypes.Add(new QueueItems.ApprovalGlobal(Trigger, false));
                SubTypes.Add(new QueueItems.WorkCatalog(Trigger, false));
                SubTypes.Add(new QueueItems.WorkDocType(Trigger, false));
                SubTypes.Add(new QueueItems.WorkGlobal(Trigger, false));
            }

            /// <summary>This base type doesn't render or save anything, as it's just a parent - so these are no-ops
            /// </summary>
            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
            }
            /// <summary>
            /// Left empty on purpose. Saving the parent changes neither Trigger nor its Xml.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
            }

            public override Dictionary<String, String> GetAbstractDetails()
            {
                return new Dictionary<string, string>(); //Child needs to render
            }

            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;   //Base has nothing to check, child handles
            }

            public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
            {
                return false;	//Base has nothing to render, child handles
            }

            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;	//Base has nothing to render, child handles
            }

            /// <summary>Coding queue total items - size of the coding queue
            /// </summary>
            public class CodingCatalog : TriggerType
            {
                /// <summary>
                /// A scheduled trigger whose object is an Integer, the size of the coding queue. It
                /// is scoped to one catalog and shown only in global admin scope.
                /// </summary>
                public CodingCatalog(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_CodingCatalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }

                /// <summary>
                /// Only a catalog picker is shown, and no doc type picker. The minimum item count
                /// and the schedule appear only once the catalog drop-down reports that rendering
                /// should go on.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    Table tbl = GenerateTable();
                    bool renderNext = RenderCatalogDropDown(postBackData, tbl, true);
                    UI.Controls.Add(tbl);
                    if (renderNext)
                    {
                        GenerateRule(UI);
                        // The same id constant, IdCodingQueueTotalItems, is given to the save and
                        // summary helpers, so all three refer to the same setting.
                        RenderQueueItemsOptions(postBackData, UI, IdCodingQueueTotalItems, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_MinimumItemsInCodingQueue);
                        GenerateRule(UI);
                        RenderScheduleSelector(postBackData, UI, true);
                    }
                }

                /// <summary>
                /// DocTypeId is cleared so that only the catalog scopes this trigger. CatalogId is
                /// left for the save helper to handle.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.DocTypeId = null;
                    SaveQueueUIDetails(UI, IdCodingQueueTotalItems);
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return GetQueueAbstractDetails(IdCodingQueueTotalItems);
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing to verify on the live event
                }

                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    // Without a catalog there is nothing to count, so the trigger cannot fire.
                    if (!Trigger.CatalogId.HasValue)
                    {
                        return false;
                    }

                    return CheckCodingQueueItemsForSecondaryTrigger(processDateTime);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // The extra type is a CodingGlobal built with a null WorkflowTrigger, so it is
                    // not bound to any saved trigger. Together with CodingDocType, which returns a
                    // CodingCatalog, this links doc type to catalog to global.
                    triggerTypes.Add(new QueueItems.CodingGlobal(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // The guard mirrors SecondaryTriggerPasses. With no catalog, a boxed zero is
                    // returned instead of null, which keeps the result an int to match the Integer
                    // object kind.
                    if (!Trigger.CatalogId.HasValue)
                    {
                        return (int)0;
                    }

                    return GetCodingQueueItemsObject(workflowRuleId, processDateTime);
                }
            }

            /// <summary>Coding queue total items - size of the coding queue
            /// </summary>
            public class CodingDocType : TriggerType
            {
                /// <summary>
                /// Unlike the catalog and global versions, this type is not limited to global admin
                /// scope. It also sets DocTypeDescription, which the other coding queue types leave
                /// alone.
                /// </summary>
                public CodingDocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_CodingDocType_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_CodingDocType_DocTypeDescription;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                /// <summary>
                /// When isDocType is true, the catalog and doc type pickers are skipped and
                /// renderNext stays true, so the count and schedule controls are always shown.
                /// Otherwise those controls depend on the catalog drop-down, just as in
                /// CodingCatalog.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool renderNext = true;
                    if (!isDocType)
                    {
                        Table tbl = GenerateTable();
                        renderNext = RenderCatalogDropDown(postBackData, tbl, true);
                        RenderDocTypeDropDown(postBackData, tbl, true);
                        UI.Controls.Add(tbl);
                        if (renderNext)
                        {
                            // The rule is added only when more controls follow it, so a stopped
                            // render does not end with a trailing rule.
                            GenerateRule(UI);
                        }
                    }
                    if (renderNext)
                    {
                        RenderQueueItemsOptions(postBackData, UI, IdCodingQueueTotalItems, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_MinimumItemsInCodingQueue);
                        GenerateRule(UI);
                        RenderScheduleSelector(postBackData, UI, true);
                    }
                }

                /// <summary>
                /// Unlike the catalog and global versions, neither CatalogId nor DocTypeId is
                /// cleared first. Both are left for the save helper.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    SaveQueueUIDetails(UI, IdCodingQueueTotalItems);
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return GetQueueAbstractDetails(IdCodingQueueTotalItems);
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing to verify on the live event
                }

                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    // A doc type is required. A trigger without one never fires, even if a catalog
                    // is set.
                    if (!Trigger.DocTypeId.HasValue)
                    {
                        return false;
                    }

                    return CheckCodingQueueItemsForSecondaryTrigger(processDateTime);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // The linked type is the catalog-scoped coding count, built unbound with a
                    // null trigger.
                    triggerTypes.Add(new QueueItems.CodingCatalog(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // Returns a boxed zero instead of querying when no doc type is set, as
                    // CodingCatalog does for a missing catalog.
                    if (!Trigger.DocTypeId.HasValue)
                    {
                        return (int)0;
                    }

                    return GetCodingQueueItemsObject(workflowRuleId, processDateTime);
                }
            }

            /// <summary>Coding queue total items - size of the coding queue
            /// </summary>
            public class CodingGlobal : TriggerType
            {
                /// <summary>
                /// The global coding count has no catalog or doc type, so none of its methods check
                /// for one.
                /// </summary>
                public CodingGlobal(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_CodingGlobal_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }

                /// <summary>
                /// No pickers are shown. The minimum count and the schedule are the only settings,
                /// separated by a rule.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderQueueItemsOptions(postBackData, UI, IdCodingQueueTotalItems, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_MinimumItemsInCodingQueue);
                    GenerateRule(UI);
                    RenderScheduleSelector(postBackData, UI, true);
                }

                /// <summary>
                /// Both scope columns are cleared before the queue settings are saved, so a trigger
                /// switched to this type keeps no leftover catalog or doc type.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;
                    SaveQueueUIDetails(UI, IdCodingQueueTotalItems);
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return GetQueueAbstractDetails(IdCodingQueueTotalItems);
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing to verify on the live event
                }

                /// <summary>
                /// There is no scope guard here. Every scheduled pass goes straight to the coding
                /// queue count check.
                /// </summary>
                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    return CheckCodingQueueItemsForSecondaryTrigger(processDateTime);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    // This type is the end of the link chain, so no extra types are returned.
                    return new List<TriggerType>();
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return GetCodingQueueItemsObject(workflowRuleId, processDateTime);
                }
            }

            /// <summary>Approval queue total items - size of the approval queue
            /// </summary>
            public class ApprovalCatalog : TriggerType
            {
                /// <summary>
                /// This is the approval-queue version of CodingCatalog. The flow is the same, but
                /// it uses IdApprovalQueueTotalItems, the approval minimum label, and the approval
                /// check and fetch helpers.
                /// </summary>
                public ApprovalCatalog(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_ApprovalCatalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    Table tbl = GenerateTable();
                    bool renderNext = RenderCatalogDropDown(postBackData, tbl, true);
                    UI.Controls.Add(tbl);
                    if (renderNext)
                    {
                        GenerateRule(UI);
                        RenderQueueItemsOptions(postBackData, UI, IdApprovalQueueTotalItems, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_MinimumItemsInApprovalQueue);
                        GenerateRule(UI);
                        RenderScheduleSelector(postBackData, UI, true);
                    }
                }

                /// <summary>
                /// As in CodingCatalog, DocTypeId is cleared so that the catalog alone scopes the
                /// approval count.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.DocTypeId = null;
                    SaveQueueUIDetails(UI, IdApprovalQueueTotalItems);
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return GetQueueAbstractDetails(IdApprovalQueueTotalItems);
                }

                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing to verify on the live event
                }

                public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
                {
                    // A missing catalog means false, with no approval queue lookup.
                    if (!Trigger.CatalogId.HasValue)
                    {
                        return false;
                    }

                    return CheckApprovalQueueItemsForSecondaryTrigger(processDateTime);
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Links to the global approval count, built unbound with a null trigger, just
                    // as CodingCatalog links to CodingGlobal.
                    triggerTypes.Add(new QueueItems.ApprovalGlobal(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    // A boxed zero stands in for the count when no catalog is set.
                    if (!Trigger.CatalogId.HasValue)
                    {
                        return (int)0;
                    }

                    return GetApprovalQueueItemsObject(workflowRuleId, processDateTime);
                }
            }

            /// <summary>Approval queue total items - size of the approval queue
            /// </summary>
            public partial class ApprovalDocType : TriggerType
            {
                /// <summary>
                /// This is the approval-queue version of CodingDocType. It carries the doc type
                /// description and is not limited to global admin scope.
                /// </summary>
                public ApprovalDocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_ApprovalDocType_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_QueueItems_ApprovalDocType_DocTypeDescription;
                    TriggerEventType = EventType.Scheduled;
                    ObjectType = WorkflowRule.ObjectType.Integer;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                /// <summary>
                /// As in CodingDocType, isDocType skips the pickers and always shows the count and
                /// schedule. Otherwise the catalog drop-down gates them.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool renderNext = true;
                    if (!isDocType)
                    {
                        Table tbl = GenerateTable();
                        renderNext = RenderCatalogDropDown(postBackData, tbl, true);
                        RenderDocTypeDropDown(postBackData, tbl, true);
                        UI.Controls.Add(tbl);
                        if (renderNext)
                        {
                            GenerateRule(UI);
                        }
                    }
                    if (renderNext)
                    {
                        RenderQueueItemsOptions(postBackData, UI, IdApprovalQueueTotalItems, ResourceFiles.LocalizedResources.SR_WorkflowTrigger_MinimumItemsInApprovalQueue);
                        GenerateRule(UI);
                        RenderScheduleSelector(postBackData, UI, true);

                    }
                }

                /// <summary>
                /// Neither CatalogId nor DocTypeId is cleared here. The queue save helper handles
                /// both, using the approval queue id.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    SaveQueueUIDetails(UI, IdApprovalQueueTotalItems);
                }

                public override Dictionary<String, String> GetAbstractDetails()
                {
                    return GetQueueAbstractDetails(IdApprovalQueueTotalItems);
                }

                /// <summary>
                /// Scheduled only, so a live event never fires this trigger.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    return false;   //Nothing to verify on the live event
                }
            }
        }
    }
}
