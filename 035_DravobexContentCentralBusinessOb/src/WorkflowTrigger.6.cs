/*
 * Defines workflow trigger kinds for content capture, coding queue arrival, coding queue commit
 * and content check-in. Each kind splits into Catalog, DocType and Global scope subtypes, which
 * the parent lists in SubTypes. Each subtype sets its description, event type, object type and
 * scope in its constructor and renders its settings form from base TriggerType helpers. For saving
 * and summaries, a subtype first clears any catalog or doc type id its scope does not keep, then
 * hands the work to the instance Trigger.GetTriggerType returns for its Type. At event time,
 * LiveEventObjectPasses runs a chain of base checks that stops at the first failure, and
 * GetAdditionalTriggerTypesForLiveEvent names the next broader scope: DocType leads to Catalog,
 * Catalog to Global, and Global to nothing. Coding queue arrival reuses the content capture
 * subtypes and changes only the descriptions and the object type.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ASPNET.Controls;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using Dravobex.NetExt;
using System.Security.Policy;
using System.Resources;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        #region ContentCapture

        public partial class ContentCapture : TriggerType
        {
            #region Catalog

            /// <summary>
            /// Content capture trigger limited to one catalog. It is live, document-based and shown
            /// only in the global admin scope. CodingQueueArrival.Catalog derives from it and
            /// inherits everything below except the description, the object type and the
            /// additional-type list.
            /// </summary>
            public class Catalog : TriggerType
            {
                /// <summary>
                /// The base constructor runs first with trigger and setTriggerToThisType, so these
                /// assignments overwrite any values it gave these properties. Every scope subtype
                /// in this file follows the same pattern.
                /// </summary>
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCapture_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }

                #region UI Manipulation

                /// <summary>
                /// The page is built top to bottom: the catalog table, then the rule, then the
                /// source, format, field and user options. The last two are shown only once the
                /// catalog check passes.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    Table table = GenerateTable();
                    // The catalog drop-down goes into a fresh table, and its bool result decides
                    // whether anything beyond the table is rendered.
                    bool catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                    // The table is added even when catalogPassed is false, so the drop-down stays
                    // on the page for a choice to be made. Only the rule and the options are
                    // withheld.
                    UI.Controls.Add(table);

                    if (catalogPassed)
                    {                        
                        // Adding GenerateRule before the options places it between the catalog
                        // table and the options in UI.Controls.
                        GenerateRule(UI);
                        // Every content capture scope passes true as the last argument here. The
                        // coding queue commit scopes pass false for the same argument.
                        RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, true);
                    }
                }

                /// <summary>
                /// Catalog scope keeps CatalogId but drops DocTypeId, so no doc type id from an
                /// earlier scope is saved with a catalog-scoped trigger.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any DocType
                    Trigger.DocTypeId = null;

                    // Saving is done by the instance Trigger.GetTriggerType returns for Type. The
                    // clear above must come first so that this save sees DocTypeId as null.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                /// <summary>
                /// The summary pairs also come from the delegated instance; this scope class adds
                /// no entries of its own.
                /// </summary>
                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// All five checks must pass, and the method returns false at the first one that
                /// fails. For example, an object in another catalog fails at CatalogPasses, and the
                /// format, field, source and user/group checks are never run.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!CatalogPasses(objectToProcess, parameters)) return false;
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                /// <summary>
                /// These types set TriggerEventType to Live. The secondary hook returns a fixed
                /// false and the scheduled hook below returns null.
                /// </summary>
                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                /// <summary>
                /// Names the next broader scope for a live event. Inside ContentCapture.Catalog,
                /// Global binds to ContentCapture.Global, built here with a null trigger and a
                /// false flag.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    triggerTypes.Add(new Global(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region DocType

            /// <summary>
            /// Content capture trigger limited to one doc type. Unlike Catalog and Global, it does
            /// not set DisplayInGlobalAdminScopeOnly, and it adds a DocTypeDescription.
            /// </summary>
            public class DocType : TriggerType
            {
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCapture_DocType_Description;
                    DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentCapture_DocType_DocTypeDescription;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                #region UI Manipulation

                /// <summary>
                /// With isDocType true, the catalog and doc type pickers are skipped and
                /// catalogPassed stays true, so only the options are rendered. With isDocType
                /// false, both drop-downs share one table.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool catalogPassed = true;

                    //Catalog and DocType
                    if (!isDocType)
                    {
                        Table table = GenerateTable();
                        // The catalog result gates only the rule and the options, not the doc type
                        // drop-down rendered just below.
                        catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                        // The doc type drop-down is rendered into the same table whether or not
                        // the catalog check passed.
                        RenderDocTypeDropDown(postBackData, table, true);

                        // The table is added before the rule and the options, so the pickers
                        // appear first on the page.
                        UI.Controls.Add(table);

                        if (catalogPassed)
                        {                            
                            GenerateRule(UI);
                        }
                    }

                    // Reached in both branches. With isDocType true this always runs; with false
                    // it runs only after a passing catalog.
                    if (catalogPassed)
                    {
                        RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, true);
                    }
                }

                /// <summary>
                /// No ids are cleared here, so both CatalogId and DocTypeId are kept. Saving is
                /// delegated the same way as in Catalog.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// Same chain as Catalog, except DocTypePasses replaces CatalogPasses as the first
                /// gate. An object of another doc type returns false before any format or field
                /// check runs.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!DocTypePasses(objectToProcess, parameters)) return false;
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Uses ContentCapture.Catalog explicitly, so a doc type event also brings in
                    // the catalog scope, which in turn names Global. CodingQueueArrival.DocType
                    // overrides this method to use its own Catalog.
                    triggerTypes.Add(new ContentCapture.Catalog(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region Global

            /// <summary>
            /// Content capture trigger with no catalog or doc type limit; it is shown only in the
            /// global admin scope.
            /// </summary>
            public class Global : TriggerType
            {
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCapture_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }

                #region UI Manipulation

                /// <summary>
                /// There are no scope pickers and no catalog gate here, so the options are always
                /// rendered.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, true);
                }

                /// <summary>
                /// Both CatalogId and DocTypeId are cleared before delegating, so no leftover
                /// catalog or doc type is saved with a global-scope trigger.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any Catalog & DocType
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    // The clears above must run before this call so that the delegated save sees
                    // both ids as null.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// With no catalog or doc type gate, evaluation starts at the capture format check
                /// and then follows the same order as the narrower scopes.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                /// <summary>
                /// The broadest scope ends the chain of additional types with an empty list.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion
        }

        #endregion

        #region Coding Queue Arrival

        /// <summary>
        /// Coding queue arrival reuses the content capture scope behaviour. Only the descriptions
        /// change, and the object type becomes PostScanDocument.
        /// </summary>
        public class CodingQueueArrival : ContentCapture
        {
            public CodingQueueArrival(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueArrival_Description;             

                // SubTypes gets a new list. Catalog, DocType and Global in this constructor bind
                // to the nested classes below, not to the ContentCapture ones.
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new Catalog(Trigger, false));
                SubTypes.Add(new DocType(Trigger, false));
                SubTypes.Add(new Global(Trigger, false));
            }

            #region Catalog

            /// <summary>
            /// Inherits rendering, saving, the clearing of DocTypeId and the check chain from
            /// ContentCapture.Catalog. Only the description and the object type differ.
            /// </summary>
            public new class Catalog : ContentCapture.Catalog
            {
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueArrival_Catalog_Description;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }

                /// <summary>
                /// This override is needed because inside this class Global binds to
                /// CodingQueueArrival.Global. The inherited method would hand back
                /// ContentCapture.Global, whose object type is Document.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    triggerTypes.Add(new Global(null, false));
                    return triggerTypes;
                }
            }

            #endregion

            #region DocType

            /// <summary>
            /// Inherits the picker rendering and the DocTypePasses chain from
            /// ContentCapture.DocType, with its own descriptions and object type PostScanDocument.
            /// </summary>
            public new class DocType : ContentCapture.DocType
            {
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueArrival_DocType_Description;
                    DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_CodingQueueArrival_DocType_DocTypeDescription;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }

                /// <summary>
                /// Catalog here binds to CodingQueueArrival.Catalog, replacing the base method's
                /// explicit ContentCapture.Catalog so the chain stays on PostScanDocument types.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    triggerTypes.Add(new Catalog(null, false));
                    return triggerTypes;
                }
            }

            #endregion

            #region Global

            /// <summary>
            /// Inherits the global behaviour, including clearing both ids on save. It needs no
            /// additional-types override because the base returns an empty list.
            /// </summary>
            public new class Global : ContentCapture.Global
            {
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueArrival_Global_Description;
                    ObjectType = WorkflowRule.ObjectType.PostScanDocument;
                }
            }

            #endregion
        }

        #endregion

        #region Coding Queue Commit

        /// <summary>
        /// Coding queue commit trigger. Unlike coding queue arrival, its scope subtypes derive
        /// directly from TriggerType and pass false as the last options argument.
        /// </summary>
        public class CodingQueueCommit : TriggerType
        {
            public CodingQueueCommit(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueCommit_Description;
              
                // SubTypes gets a new list; the names bind to CodingQueueCommit's own nested
                // Catalog, DocType and Global.
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new Catalog(Trigger, false));
                SubTypes.Add(new DocType(Trigger, false));
                SubTypes.Add(new Global(Trigger, false));
            }

            #region UI Manipulation

            /// <summary>
            /// The parent renders nothing; the settings form comes from its scope subtypes.
            /// </summary>
            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
                return;
            }

            /// <summary>
            /// Builds the trigger's settings XML. CheckForAvailableCatalogsAndDocTypes runs first,
            /// then each Save call below writes its section into the same XmlDocument.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                CheckForAvailableCatalogsAndDocTypes();

                XmlDocument doc = GenerateXml();

                // Source, format, doc type field and user/group sections are written in this order
                // into doc. The doc type field section is passed true.
                SaveSourceToXml(doc, UI);
                SaveFormatToXml(doc, UI);
                SaveDocTypeFieldDetailsToXml(doc, UI, true);
                SaveUsersAndGroupsSelected(doc, UI);

                // Trigger.Xml is a string snapshot of OuterXml, so it must be set after every
                // section is written; setting it earlier would store XML without the later
                // sections.
                Trigger.Xml = doc.OuterXml;
            }

            /// <summary>
            /// The Source entry is taken from CaptureSource.ToString(). The format, doc type field
            /// and user/group entries are then added to the same dictionary.
            /// </summary>
            public override Dictionary<string, string> GetAbstractDetails()
            {
                Dictionary<string, string> abstractDetails = new Dictionary<string, string> 
                                    { { LocalizedResources.SR_WorkflowTrigger_Source, CaptureSource.ToString() } };
                AddFormatToDetails(abstractDetails);
                AddDocTypeFieldDetailsToDetails(abstractDetails);
                AddUsersAndGroupsSelectedtoDetails(abstractDetails);
                
                return abstractDetails;
            }

            #endregion

            #region Event Evaluation

            /// <summary>
            /// The parent type itself never matches a live event; matching is done by the scope
            /// subtypes.
            /// </summary>
            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;
            }

            public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
            {
                return false;
            }

            /// <summary>
            /// The parent names no broader scope; each scope subtype sets up its own chain.
            /// </summary>
            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;
            }

            #endregion

            #region Catalog

            /// <summary>
            /// Same shape as ContentCapture.Catalog but a separate class, with its own descriptions
            /// and object type Document.
            /// </summary>
            public new class Catalog : TriggerType
            {
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueCommit_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }

                #region UI Manipulation

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    Table table = GenerateTable();
                    // The table is added to UI even when the catalog check fails, so the drop-down
                    // stays visible while the rule and options are withheld.
                    bool catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                    UI.Controls.Add(table);

                    if (catalogPassed)
                    {
                        GenerateRule(UI);
                        // Passes false as the last argument, where the content capture scopes pass
                        // true.
                        RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, false);
                    }
                }

                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any DocType
                    Trigger.DocTypeId = null;

                    // Only DocTypeId is cleared, and it must be cleared before the delegated save.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// Catalog, format, doc type field, source and user/group checks run in this order,
                /// stopping at the first failure.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!CatalogPasses(objectToProcess, parameters)) return false;
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Global binds to CodingQueueCommit.Global, so the chain stays within the
                    // commit trigger types.
                    triggerTypes.Add(new Global(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region DocType

            /// <summary>
            /// Doc type scope for coding queue commit. Like the other DocType classes, it does not
            /// set DisplayInGlobalAdminScopeOnly.
            /// </summary>
            public new class DocType : TriggerType
            {
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueCommit_DocType_Description;
                    DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_CodingQueueCommit_DocType_DocTypeDescription;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                #region UI Manipulation

                /// <summary>
                /// isDocType true skips both pickers and leaves catalogPassed true. isDocType false
                /// renders both drop-downs into one table and shows the rule and options only after
                /// a passing catalog.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool catalogPassed = true;

                    //Catalog and DocType
                    if (!isDocType)
                    {
                        Table table = GenerateTable();
                        catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                        RenderDocTypeDropDown(postBackData, table, true);

                        UI.Controls.Add(table);

                        if (catalogPassed)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (catalogPassed)
                    {
                        // Same false last argument as the other commit scopes.
                        RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, false);
                    }
                }

                /// <summary>
                /// Keeps CatalogId and DocTypeId and only delegates the save.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// DocTypePasses is the first gate; the remaining checks match the catalog scope.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!DocTypePasses(objectToProcess, parameters)) return false;
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Catalog binds to CodingQueueCommit.Catalog, which in turn names
                    // CodingQueueCommit.Global.
                    triggerTypes.Add(new Catalog(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region Global

            /// <summary>
            /// Commit trigger with no catalog or doc type limit, shown only in the global admin
            /// scope.
            /// </summary>
            public new class Global : TriggerType
            {
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_CodingQueueCommit_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }

                #region UI Manipulation

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    // The options are always rendered because there is no scope picker to gate
                    // them.
                    RenderSourceFormatFieldUserOptions(postBackData, UI, isDocType, false);
                }

                /// <summary>
                /// Both ids are cleared before delegating, so a global-scope commit trigger is
                /// saved with neither.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any Catalog & DocType
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// Evaluation starts at the capture format check, since there is no scope gate.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!CaptureFormatPasses(parameters)) return false;

                    if (!DocTypeFieldPasses(objectToProcess, parameters)) return false;

                    if (!CaptureSourcePasses(parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                /// <summary>
                /// The broadest commit scope returns an empty list.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion
        }

        #endregion

        #region Content Check-in

        /// <summary>
        /// Content check-in trigger. Its only setting is the user and group selection; it renders
        /// no source, format or field options.
        /// </summary>
        public class ContentCheckIn : TriggerType
        {
            public ContentCheckIn(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
            {
                Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckIn_Description;
                
                // SubTypes gets a new list; the names bind to ContentCheckIn's own nested classes.
                SubTypes = new List<TriggerType>();
                SubTypes.Add(new Catalog(Trigger, false));
                SubTypes.Add(new DocType(Trigger, false));
                SubTypes.Add(new Global(Trigger, false));
            }

            #region UI Manipulation

            /// <summary>
            /// The parent renders nothing; its scope subtypes build the form.
            /// </summary>
            public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
            {
                return;
            }

            /// <summary>
            /// Same order as the commit save: CheckForAvailableCatalogsAndDocTypes, then a fresh
            /// XmlDocument, then only the user/group section, then Trigger.Xml.
            /// </summary>
            public override void SaveUIDetails(Control UI)
            {
                CheckForAvailableCatalogsAndDocTypes();

                XmlDocument doc = GenerateXml();

                SaveUsersAndGroupsSelected(doc, UI);

                Trigger.Xml = doc.OuterXml;
            }

            /// <summary>
            /// Starts with an empty dictionary, and only user/group entries are added to it.
            /// </summary>
            public override Dictionary<string, string> GetAbstractDetails()
            {
                Dictionary<string, string> abstractDetails = new Dictionary<string, string>();
                
                AddUsersAndGroupsSelectedtoDetails(abstractDetails);

                return abstractDetails;
            }

            #endregion

            #region Event Evaluation

            /// <summary>
            /// The parent never matches a live event itself.
            /// </summary>
            public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
            {
                return false;
            }

            public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
            {
                return false;
            }

            public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
            {
                return new List<TriggerType>();
            }

            public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                return null;
            }

            #endregion

            #region Catalog

            /// <summary>
            /// Catalog scope for check-in. It renders the catalog picker and the user/group
            /// options.
            /// </summary>
            public new class Catalog : TriggerType
            {
                public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckIn_Catalog_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Catalog;
                }

                #region UI Manipulation

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    Table table = GenerateTable();
                    // The table is added even when the catalog check fails; only the rule and the
                    // user/group options depend on catalogPassed.
                    bool catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                    UI.Controls.Add(table);

                    if (catalogPassed)
                    {
                        GenerateRule(UI);
                        
                        // Every check-in scope passes an empty string as the third argument.
                        RenderUserAndGroupOptions(postBackData, UI, "");
                    }
                }

                /// <summary>
                /// DocTypeId is cleared before delegating, so it is saved as null.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any DocType
                    Trigger.DocTypeId = null;                    

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion
                
                /// <summary>
                /// Only two gates apply: the catalog, then users and groups. There are no format,
                /// field or source checks for check-in.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!CatalogPasses(objectToProcess, parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Global binds to ContentCheckIn.Global.
                    triggerTypes.Add(new Global(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region DocType

            /// <summary>
            /// Doc type scope for check-in.
            /// </summary>
            public new class DocType : TriggerType
            {
                public DocType(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckIn_DocType_Description;
                    DocTypeDescription = LocalizedResources.SR_WorkflowTrigger_ContentCheckIn_DocType_DocTypeDescription;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.DocType;
                }

                #region UI Manipulation

                /// <summary>
                /// isDocType true skips both pickers so that only the user/group options render.
                /// isDocType false shows both drop-downs and gates the rule and options on the
                /// catalog result.
                /// </summary>
                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    bool catalogPassed = true;

                    //Catalog and DocType
                    if (!isDocType)
                    {
                        Table table = GenerateTable();
                        catalogPassed = RenderCatalogDropDown(postBackData, table, true);

                        // The doc type drop-down is rendered whether or not the catalog check
                        // passed.
                        RenderDocTypeDropDown(postBackData, table, true);

                        UI.Controls.Add(table);

                        if (catalogPassed)
                        {
                            GenerateRule(UI);
                        }
                    }

                    if (catalogPassed)
                    {
                        RenderUserAndGroupOptions(postBackData, UI, "");
                    }
                }

                public override void SaveUIDetails(Control UI)
                {
                    // Keeps both ids and delegates the save.
                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// The doc type is checked first, then users and groups.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!DocTypePasses(objectToProcess, parameters)) return false;

                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    List<TriggerType> triggerTypes = new List<TriggerType>();
                    // Catalog binds to ContentCheckIn.Catalog, which in turn names
                    // ContentCheckIn.Global.
                    triggerTypes.Add(new Catalog(null, false));
                    return triggerTypes;
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion

            #region Global

            /// <summary>
            /// Check-in trigger with no catalog or doc type limit.
            /// </summary>
            public new class Global : TriggerType
            {
                public Global(WorkflowTrigger trigger, bool setTriggerToThisType) : base(trigger, setTriggerToThisType)
                {
                    Description = LocalizedResources.SR_WorkflowTrigger_ContentCheckIn_Global_Description;
                    DisplayInGlobalAdminScopeOnly = true;
                    TriggerEventType = EventType.Live;
                    ObjectType = WorkflowRule.ObjectType.Document;
                    ScopeType = WorkflowRule.ScopeType.Global;
                }

                #region UI Manipulation

                public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
                {
                    // Only the user/group options are rendered, and nothing gates them.
                    RenderUserAndGroupOptions(postBackData, UI, "");
                }

                /// <summary>
                /// Both ids are cleared before delegating, so a global-scope check-in trigger is
                /// saved with neither.
                /// </summary>
                public override void SaveUIDetails(Control UI)
                {
                    //Clear Any Catalog & DocType
                    Trigger.CatalogId = null;
                    Trigger.DocTypeId = null;

                    Trigger.GetTriggerType(Type).SaveUIDetails(UI);
                }

                public override Dictionary<string, string> GetAbstractDetails()
                {
                    return Trigger.GetTriggerType(Type).GetAbstractDetails();
                }

                #endregion

                /// <summary>
                /// With no scope gate, the result depends solely on UserGroupEvaluationPasses.
                /// </summary>
                public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
                {
                    if (!UserGroupEvaluationPasses(parameters)) return false;

                    return true;
                }

                public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
                {
                    return false;
                }

                /// <summary>
                /// The broadest check-in scope returns an empty list.
                /// </summary>
                public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
                {
                    return new List<TriggerType>();
                }

                public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
                {
                    return null;
                }
            }

            #endregion
        }

        #endregion        
    }
}
