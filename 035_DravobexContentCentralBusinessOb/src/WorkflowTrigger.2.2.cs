/*
 * Defines the content-delete workflow trigger family: a parent ContentDelete grouping and three
 * scope variants, Catalog, DocType and Global. Each variant is a TriggerType that fires on live
 * events for Document objects. The parent constructor builds its SubTypes list from all three
 * variants, bound to the same WorkflowTrigger. The variants' save and summary methods hand off to
 * whatever type Trigger.GetTriggerType returns for Type, after clearing the ids their scope does
 * not use. Live matching runs scope checks before the user and group check, and each variant names
 * the next broader variant (DocType to Catalog to Global) to consult on a live event. None of
 * these types is scheduled, so their secondary checks return false and their scheduled lookups
 * return null.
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
        /// <summary>
        /// Parent entry that groups the three delete scopes; its constructor sets IsDelete but
        /// assigns no TriggerEventType, ObjectType or ScopeType of its own.
        /// </summary>
        public class ContentDelete : TriggerType
        {
            #region Constructor
            public ContentDelete(WorkflowTrigger trigger, bool setTriggerToThisType)
                : base(trigger, setTriggerToThisType)
            {
                Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentDelete_Description;
                IsDelete = true;
                // A fresh list is assigned before adding, so the subtypes are always Catalog,
                // DocType and Global in that order, each sharing this object's Trigger and built
                // with setTriggerToThisType false.
                SubTypes = new List<TriggerType>();

                SubTypes.Add(new Catalog(Trigger, false));
                SubTypes.Add(new DocType(Trigger, false));
                SubTypes.Add(new Global(Trigger, false));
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
            /// Availability of catalogs and document types is checked before any XML is built. The
            /// selected users and groups are then written into that XML, and its serialized form
            /// replaces Trigger.Xml outright rather than merging with earlier content.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                CheckForAvailableCatalogsAndDocTypes();

                XmlDocument xml = GenerateXml();
                SaveUsersAndGroupsSelected(xml, UI);

                Trigger.Xml = xml.OuterXml;
            }
            #endregion

            #region GetAbstractDetails
            /// <summary>
            /// Only the user and group selections appear in the summary; a new dictionary is built
            /// on each call.
            /// </summary>
            public override Dictionary<string, string> GetAbstractDetails()
            {
                Dictionary<string, string> details = new Dictionary<string, string>();
                AddUsersAndGroupsSelectedtoDetails(details);
                return details;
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

            #region Catalog
            /// <summary>
            /// Catalog-scoped delete trigger; like Global it sets DisplayInGlobalAdminScopeOnly,
            /// which DocType leaves unset.
            /// </summary>
            public class Catalog : TriggerType
            {
                #region Constructor
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentDelete_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    IsDelete = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    // RenderCatalogDropDown fills this table, and its boolean result decides
                    // whether the rule and the user and group options follow; when it is false,
                    // only the catalog table reaches UI.
                    Table table = GenerateTable();

                    // Catalog
                    bool renderOtherOptions = RenderCatalogDropDown(postBackData, table, true);

                    // The table is added before the check, so the catalog picker appears even when
                    // nothing else is rendered.
                    UI.Controls.Add(table);

                    if (renderOtherOptions)
                    {
                        GenerateRule(UI);

                        // User and Group Options
                        RenderUserAndGroupOptions(postBackData, UI, "");
                    }
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // Catalog scope has no document type, so DocTypeId is cleared before the save
                    // is handed off, while CatalogId is kept.
                    Trigger.DocTypeId = null;

                    // Hands the save to whatever TriggerType Trigger.GetTriggerType returns for
                    // Type; the cleared id is already on the trigger when that runs.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }
                #endregion

                #region LiveEventObjectPasses
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    // Checks short-circuit in order: the user and group evaluation runs only after
                    // the catalog check passes, and either failure rejects the event.
                    if (!CatalogPasses(objectToProcess, parameters)) { return false; }
                    if (!UserGroupEvaluationPasses(parameters)) { return false; }

                    return true;
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false; // this isn't scheduled
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    // On a live event the catalog variant also yields a Global delete type built
                    // with no trigger. Global adds nothing further, which ends the widening chain.
                    trigTypes.Add(new ContentDelete.Global(null, false));
                    return trigTypes;
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
                #endregion
            }
            #endregion

            #region DocType
            /// <summary>
            /// Document-type-scoped delete trigger; it also sets DocTypeDescription and, unlike
            /// Catalog and Global, is not limited to the global admin scope.
            /// </summary>
            public class DocType : TriggerType
            {
                #region Constructor
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentDelete_DocType_Description;
                    DocTypeDescription = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentDelete_DocType_DocTypeDescription;
                    IsDelete = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    // Starts true so that when isDocType skips the selection tables, the user and
                    // group options still render.
                    bool renderAdditionalElements = true;

                    if (!isDocType) //no catalog or doctype selection for DocTypeAdmin
                    {
                        Table table = GenerateTable();

                        // Catalog and DocType
                        renderAdditionalElements = RenderCatalogDropDown(postBackData, table, true);

                        // The doctype dropdown is rendered whatever the catalog result was; only
                        // the rule and the later options depend on that result.
                        RenderDocTypeDropDown(postBackData, table, true);

                        UI.Controls.Add(table);

                        if (renderAdditionalElements)
                        {
                            GenerateRule(UI);
                        }

                    }

                    if (renderAdditionalElements)
                    {
                        // User and Group Options
                        RenderUserAndGroupOptions(postBackData, UI, "");
                    }
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // No ids are cleared here, so both CatalogId and DocTypeId stay as chosen
                    // before the save is delegated.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }
                #endregion

                #region LiveEventObjectPasses
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    // The document type must match before users and groups are evaluated; failing
                    // either rejects the event.
                    if (!DocTypePasses(objectToProcess, parameters)) { return false; }
                    if (!UserGroupEvaluationPasses(parameters)) { return false; }

                    return true;
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false; // this isn't scheduled
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> trigTypes = new List<TriggerType>();
                    // Widening step: a DocType event also consults a Catalog delete type, which in
                    // turn yields Global.
                    trigTypes.Add(new ContentDelete.Catalog(null, false));
                    return trigTypes;
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
                #endregion
            }
            #endregion

            #region Global
            /// <summary>
            /// Global delete scope whose only UI is the user and group options; it binds to no
            /// catalog or document type.
            /// </summary>
            public class Global : TriggerType
            {
                #region Constructor
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType)
                    : base(trigger, setTriggerToThisType)
                {
                    Description = ResourceFiles.LocalizedResources.SR_WorkflowTrigger_ContentDelete_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    IsDelete = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }
                #endregion

                #region RenderUIDetails
                public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
                {
                    // User and Group Options
                    RenderUserAndGroupOptions(postBackData, UI, "");
                }
                #endregion

                #region SaveUIDetails
                public override void SaveUIDetails(Control UI)
                {
                    // Global scope uses neither a catalog nor a document type, so both ids are
                    // cleared before the save is handed off.
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }
                #endregion

                #region GetAbstractDetails
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }
                #endregion

                #region LiveEventObjectPasses
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    // Only the user and group evaluation applies here; no catalog or doctype
                    // filter is checked.
                    if (!UserGroupEvaluationPasses(parameters)) { return false; }

                    return true;
                }
                #endregion
                #region InitialScheduledEventForSecondaryPasses
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false; // this isn't scheduled
                }
                #endregion
                #region GetAdditionalTriggerTypesForLiveEvent
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    // Empty because Global is the widest scope, so nothing further is consulted.
                    return new List<TriggerType>();
                }
                #endregion

                #region GetObjectForScheduledEvent
                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
                #endregion
            }
            #endregion
        }
    }
}
