/*
 * Extends the DocTypeField entity with key propagation after saves, query handling, some shared
 * static values, and a nested helper that builds ASP.NET/Infragistics input controls for one
 * field. ApplyPostSaveKeys and ApplyPostOneSaveKeys copy this entity's Id into newly added related
 * rows held in its loaded child collections and one-to-one references. The Query property,
 * GetDynamicQuery, QueryReset and Load all share the single query field, which is created lazily
 * and passed through InitQuery. WebControlOperations wraps one DocTypeField whose Id is set and
 * not empty. Set ControlUsage before calling CreateControl, which picks a dropdown or an editor
 * from the field's flags and then applies capture-entry defaults.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Globalization;
    using System.ComponentModel;
    using EntitySpaces.Interfaces;
    using Infragistics.Web.UI;
    using Infragistics.Web.UI.Framework.Web;
    using Infragistics.Web.UI.EditorControls;
    using Infragistics.Web.UI.GridControls;
    using Infragistics.Web.UI.ListControls;
    using System.Collections.Generic;
    using Dravobex.ASPNET.Controls;
    using System.Data;
    using LocalizedResourceManager = ResourceFiles.LocalizedResources;

	public partial class DocTypeField : esDocTypeField
	{
        /// <summary>
        /// Pushes this field's Id into the foreign-key property of every child row that is still
        /// marked as added. Each related collection is handled by the same null check and loop, so
        /// a child created alongside a new field ends up pointing at it. Rows that already existed
        /// keep their current key, because only es.IsAdded rows are touched.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
            // A null collection was never loaded or created on this instance, so it is skipped and
            // nothing is fetched just to walk it.
            if (this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId != null)
            {
                foreach (ApprovalProcessMemberFieldPermission obj in this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId)
                {
                    // Only added rows get the key. Rewriting the key on an existing row would mark
                    // it modified and could move it away from the field it already references.
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            // CaptureJob is reached through many separate collections, one per email-related link
            // column. Each collection sets only its own property. A job held in several of them
            // receives this Id in each matching column.
            if (this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailCcAddressDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailCcNameDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailCcNameDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailCcNameDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailSubjectDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailSubjectDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailSubjectDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailFromAddressDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailDateTimeDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailBodyDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailBodyDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailBodyDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailFromNameDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailFromNameDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailFromNameDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailToDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailToDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailToDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailToAddressDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailToAddressDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailToAddressDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailToNameDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailToNameDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailToNameDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailCcDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailCcDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailCcDocTypeFieldId = this.Id;
                }
            }
            if (this._CaptureJobCollectionByEmailFromDocTypeFieldId != null)
            {
                foreach (CaptureJob obj in this._CaptureJobCollectionByEmailFromDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.EmailFromDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeDefaultAdminSearchField obj in this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeDefaultAdminSearchResultField obj in this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeDefaultUserSearchField obj in this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeDefaultUserSearchResultField obj in this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            // DocTypeField refers to itself here. Other fields that depend on this one for
            // required entry, global field, duplicate checks or choice lists receive this field's
            // Id in the matching column.
            if (this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId != null)
            {
                foreach (DocTypeField obj in this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.RequiredEntryDependsOnDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldCollectionByGlobalDocTypeFieldId != null)
            {
                foreach (DocTypeField obj in this._DocTypeFieldCollectionByGlobalDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.GlobalDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId != null)
            {
                foreach (DocTypeField obj in this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DuplicateValueDependsOnDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId != null)
            {
                foreach (DocTypeField obj in this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.FieldChoicesDependOnDocTypeFieldId = this.Id;
                }
            }
            // The choice-list filter has two links to DocTypeField, owner and source. The two
            // collections are kept apart, so a filter gets the Id only in the column for the
            // collection that holds it.
            if (this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId != null)
            {
                foreach (DocTypeFieldChoiceListFilter obj in this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.OwnerDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId != null)
            {
                foreach (DocTypeFieldChoiceListFilter obj in this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.SourceDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFieldExternalLookupItem obj in this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId != null)
            {
                foreach (DocTypeFieldExternalLookupSelectItem obj in this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DestinationDocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFieldRecognitionZone obj in this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFieldRecognitionZoneCondition obj in this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFieldSelectiveFieldChoices obj in this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFieldSpentNumericValue obj in this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFileBuildItemCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFileBuildItem obj in this._DocTypeFileBuildItemCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocTypeFolderBuildItemCollectionByDocTypeFieldId != null)
            {
                foreach (DocTypeFolderBuildItem obj in this._DocTypeFolderBuildItemCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._DocumentFieldCollectionByDocTypeFieldId != null)
            {
                foreach (DocumentField obj in this._DocumentFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._ExportDataElementCollectionByDocTypeFieldId != null)
            {
                foreach (ExportDataElement obj in this._ExportDataElementCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend != null)
            {
                foreach (ExportDataTemplate obj in this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldIdForFilenameAppend = this.Id;
                }
            }
            // PacketTemplate links to this field in three roles: key, primary sort and secondary
            // sort. Each role has its own collection and its own target property.
            if (this._PacketTemplateCollectionByKeyDocTypeFieldId != null)
            {
                foreach (PacketTemplate obj in this._PacketTemplateCollectionByKeyDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.KeyDocTypeFieldId = this.Id;
                }
            }
            if (this._PacketTemplateCollectionByPrimarySortGlobalFieldId != null)
            {
                foreach (PacketTemplate obj in this._PacketTemplateCollectionByPrimarySortGlobalFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.PrimarySortGlobalFieldId = this.Id;
                }
            }
            if (this._PacketTemplateCollectionBySecondarySortGlobalFieldId != null)
            {
                foreach (PacketTemplate obj in this._PacketTemplateCollectionBySecondarySortGlobalFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.SecondarySortGlobalFieldId = this.Id;
                }
            }
            if (this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId != null)
            {
                foreach (PacketTemplateDocType obj in this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.FinalSortDocTypeFieldId = this.Id;
                }
            }
            if (this._PostScanDocumentFieldCollectionByDocTypeFieldId != null)
            {
                foreach (PostScanDocumentField obj in this._PostScanDocumentFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._ReportColumnCollectionByDocTypeFieldId != null)
            {
                foreach (ReportColumn obj in this._ReportColumnCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId != null)
            {
                foreach (ReportFilterDocTypeField obj in this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._ReportSegmentCollectionByDocTypeFieldId != null)
            {
                foreach (ReportSegment obj in this._ReportSegmentCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            // WorkflowAction has three field columns, DocTypeFieldId, DocTypeFieldId2 and
            // DocTypeFieldId3, and three collections. The suffix on each collection name matches
            // the property it sets.
            if (this._WorkflowActionCollectionByDocTypeFieldId != null)
            {
                foreach (WorkflowAction obj in this._WorkflowActionCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
            if (this._WorkflowActionCollectionByDocTypeFieldId2 != null)
            {
                foreach (WorkflowAction obj in this._WorkflowActionCollectionByDocTypeFieldId2)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId2 = this.Id;
                }
            }
            if (this._WorkflowActionCollectionByDocTypeFieldId3 != null)
            {
                foreach (WorkflowAction obj in this._WorkflowActionCollectionByDocTypeFieldId3)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId3 = this.Id;
                }
            }
            if (this._WorkflowTriggerCollectionByDocTypeFieldId != null)
            {
                foreach (WorkflowTrigger obj in this._WorkflowTriggerCollectionByDocTypeFieldId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldId = this.Id;
                }
            }
        }
        /// <summary>
        /// Same key propagation for the one-to-one references. Each reference is updated only when
        /// it is non-null and its row is newly added, so an existing current-value or field-choices
        /// row is left unchanged.
        /// </summary>
        protected override void ApplyPostOneSaveKeys()
        {
            if (this._DocTypeFieldCurrentNumericValue != null && this._DocTypeFieldCurrentNumericValue.es.IsAdded)
                this._DocTypeFieldCurrentNumericValue.DocTypeFieldId = this.Id;
            if (this._DocTypeFieldFieldChoices != null && this._DocTypeFieldFieldChoices.es.IsAdded)
                this._DocTypeFieldFieldChoices.DocTypeFieldId = this.Id;
        }
		#region Custom Methods
        string example = "";

        public DocTypeField()
        {
        }

        /// <summary>
        /// Builds the entity from an existing DataRow by handing the row to the base constructor.
        /// No extra state is set up here.
        /// </summary>
        public DocTypeField(DataRow row)
            : base(row)
        {
        }

        #region Convenience Properties

        /// <summary>
        /// Supplies the metadata object used for this entity's columns, taken from
        /// DocTypeFieldMetadata.Meta() each time it is read.
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return DocTypeFieldMetadata.Meta();
            }
        }

        /// <summary>
        /// Returns the same query instance as the Query property, because both read and write
        /// this.query. The first call creates the query and runs InitQuery on it, and later calls
        /// reuse it until QueryReset clears the field.
        /// </summary>
        protected override esDocTypeFieldQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocTypeFieldQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public DocTypeFieldQuery Query
        {
            get
            {
                // Lazy creation keeps one query per entity. InitQuery runs only when the object is
                // created, so any criteria the caller builds up are kept across reads.
                if (this.query == null)
                {
                    this.query = new DocTypeFieldQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query. The next read of Query or GetDynamicQuery builds and initializes
        /// a new, empty one, so earlier criteria do not leak into the next load.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts a query the caller built elsewhere and binds it to this entity through InitQuery
        /// before loading. The result is the bool returned by the query's Load.
        /// </summary>
        public Boolean Load(DocTypeFieldQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            // Reading Query here returns the same object just assigned, because the field is no
            // longer null.
            return this.Query.Load();
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Public shared key string, exposed as a static so other code can refer to the same value.
        /// </summary>
        public static readonly string ChoiceListColumnKey = "choice";

        /// <summary>
        /// Seven result-field names, each starting with an asterisk. Being static readonly only
        /// fixes the array reference, so its elements can still be reassigned by any caller.
        /// </summary>
        public static readonly string[] SpecialResultsFields = new string[] { "*Catalog", "*DocType", "*DocName", "*DocSize", "*FriendlyName", "*Hits", "*Relevance" };

        /// <summary>
        /// Static, so one lock object is shared by every DocTypeField in the process.
        /// </summary>
        private static object _refreshIntegrationFieldListLockObject = new object();

        /// <summary>
        /// Static set of Guids shared across all instances. HashSet&lt;T&gt; does not synchronize
        /// itself, so concurrent access needs an outside lock such as the object above.
        /// </summary>
        private static HashSet<Guid> _refreshIntegrationFieldListLocks = new HashSet<Guid>();

        /// <summary>
        /// Fixed at three hours for the whole process.
        /// </summary>
        private static readonly TimeSpan IntegrationFieldCacheExpirationTime = TimeSpan.FromHours(3);
        #endregion
        #endregion

        #region DravobexWebControls Methods

        /// <summary>
        /// Provides all of the methods and properties needed to create a
        /// WebControl for a DocTypeField instance.
        /// </summary>
        [Serializable]
        public partial class WebControlOperations
        {
            /// <summary>
            /// Initializes an instance of this class.
            /// </summary>
            /// <param name="field">
            /// The field for which we need to create a WebControl.
            /// </param>
            public WebControlOperations(DocTypeField field)
            {
                // Id is a nullable Guid. Both a missing value and Guid.Empty are rejected, so
                // every instance is tied to a field with a real key.
                if (field.Id == null || field.Id == Guid.Empty)
                {
                    // The message comes from the localized resource class, so its text follows the
                    // resource culture in use.
                    throw new System.InvalidOperationException(LocalizedResourceManager.SR_InfragisticsWebControlOperations_InfragisticsWebControlOperations_CatalogFieldIdNotValid);
                }

                // The wrapped field is fixed at construction. Every later call reads its flags and
                // format from this same instance.
                this.thisField = field;
                this.choicesText = LocalizedResourceManager.SR_InfragisticsWebControlOperations_Choices;
            }

            #region Fields

            /// <summary>
            /// The field whose settings drive control creation.
            /// </summary>
            private DocTypeField thisField;
            /// <summary>
            /// The last control created by CreateControl or passed to SetControl. Other members of
            /// this class act on this reference.
            /// </summary>
            private System.Web.UI.WebControls.WebControl thisControl;
            /// <summary>
            /// SearchEntry is the default. It enables the free-text branch in CreateEditControl and
            /// skips the capture defaults in CreateControl.
            /// </summary>
            IGControlUsage controlUsage = IGControlUsage.SearchEntry;
            private const string choicesKey = "Choices";
            private string choicesText;

            #endregion

            #region Properties

            /// <summary>
            /// Set this before CreateControl. Changing it afterwards does not rebuild or alter a
            /// control already created.
            /// </summary>
            public IGControlUsage ControlUsage
            {
                get
                {
                    return controlUsage;
                }
                set { controlUsage = value; }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Creates the appropriate control for the DocTypeField object.
            /// </summary>
            /// <param name="page">
            /// The working Page instance.
            /// </param>
            /// <param name="parent">
            /// The parent web control.
            /// </param>
            /// <param name="id">
            /// The id to assign to the new control.
            /// </param>
            /// <returns></returns>
            public System.Web.UI.WebControls.WebControl CreateControl(
                System.Web.UI.Page page,
                System.Web.UI.Control parent,
                string id,
                bool docTypeChanged)
            {
                // UseEntryList decides between a choice dropdown and a typed editor. Reading
                // .Value on a nullable bool with no value throws InvalidOperationException.
                if (thisField.UseEntryList.Value)
                {
                    // thisControl is replaced on every call, so only the most recent control stays
                    // tracked.
                    thisControl = CreateListControl(page, parent, id);
                }
                else
                {
                    thisControl = CreateEditControl(parent, id);
                }
                // Default values are applied only when capturing entries, never for search entry.
                if (ControlUsage == IGControlUsage.CaptureEntry)
                {
                    bool postBack = false;
                    // Postback state is read from the current request's handler, not from the page
                    // argument. With no HTTP context, or a handler that is not a Page, postBack
                    // stays false and the request is treated as a first load.
                    System.Web.HttpContext context = System.Web.HttpContext.Current;
                    if (context != null)
                    {
                        System.Web.UI.Page page_ = context.Handler as System.Web.UI.Page;
                        if (page_ != null)
                            postBack = page_.IsPostBack;
                    }
                    // A default-current-date field is filled on every call, postback or not. The
                    // timestamp is formatted with the field's Format string under
                    // InvariantCulture, so month and day names do not follow the user's culture.
                    if (thisField.DefaultCurrentDate.Value)
                    {
                        // set default date to now
                        this.Text = DateTime.Now.ToString(
                            thisField.Format,
                            CultureInfo.InvariantCulture);
                    }
                    else if ((!postBack || docTypeChanged) && !string.IsNullOrEmpty(thisField.DefaultEntryValue))
                    {
                        // The default entry value is applied only on a first load or after the
                        // document type changed. A plain postback leaves the posted value alone.
                        // An empty or null default is ignored.
                        this.Text = thisField.DefaultEntryValue;
                    }
                }
                return thisControl;
            }

            /// <summary>
            /// Builds an OnDemandComboBox filled with the field's local or shared choices. Paging
            /// and multi-select come from the DocPropsSettings values and the field's own flag.
            /// </summary>
            private System.Web.UI.WebControls.WebControl CreateListControl(
                System.Web.UI.Page page,
                System.Web.UI.Control parent,
                string id)
            {
                XmlKeyedSection.DocPropsSettings s = new XmlKeyedSection.DocPropsSettings();
                // create web dropdown
                OnDemandComboBox comboBox = new OnDemandComboBox();
                // The background colour is parsed from an HTML hex string.
                comboBox.BackColor = System.Drawing.ColorTranslator.FromHtml("#f3f3ef");
                // A null id leaves the combo box ID unset, while CreateEditControl assigns the id
                // as given.
                if (id != null)
                    comboBox.ID = id;

                // The choices are turned into a DataTable here, and DataBind below fills the list
                // from it.
                DataTable dt = thisField.GetFieldChoicesAsDataTable(thisField.LocalOrSharedFieldChoices);

                comboBox.DataSource = dt;

                // On-demand loading is used only when the setting allows it. The page size then
                // comes from DropDownChoiceItemsPerPage. Otherwise the combo box keeps its own
                // paging defaults.
                if (s.AllowOnDemandDropDownLists)
                {
                    comboBox.IsOnDemand = true;
                    comboBox.PageSize = s.DropDownChoiceItemsPerPage;
                }
                // Multi-select needs both the global setting and the field's AllowMultiSelect
                // flag. AllowMultiSelect.Value throws if the flag is null.
                comboBox.IsMultiSelect = s.AllowMultipleSelectionDropDownLists && thisField.AllowMultiSelect.Value;
                // Selected values are joined with commas, so for example picking "A" and "B"
                // yields "A,B".
                comboBox.SetMultiValueDelimiter(',');
                // Binding happens before the control joins the parent's Controls collection. With
                // a null parent the combo box is returned unattached.
                comboBox.DataBind();

                if (parent != null)
                    parent.Controls.Add(comboBox);

                return comboBox;
            } // end CreateListControl

            /// <summary>
            /// Picks a typed editor in a fixed order: a free-text search box first, then by data
            /// type. Numeric fields get a numeric editor, dates get a date editor, and everything
            /// else falls through to the text handling.
            /// </summary>
            private System.Web.UI.WebControls.WebControl CreateEditControl(System.Web.UI.Control parent, string id)
            {
                System.Web.UI.WebControls.WebControl control;

                // The free-text path applies only in SearchEntry usage. For capture entry, the
                // same field goes on to the data-type switch.
                if (thisField.UseFreeTextSearchInput.Value
                    && ControlUsage == IGControlUsage.SearchEntry)
                {
                    // Multi-line free text uses a plain ASP.NET TextBox with the field's row count
                    // and wrap setting. Otherwise an Infragistics WebTextEditor is used.
                    if (thisField.MultiLineText.Value)
                    {
                        System.Web.UI.WebControls.TextBox textbox = new System.Web.UI.WebControls.TextBox();
                        textbox.ID = id;
                        // Here the control joins the parent before its properties are set. The
                        // text box is configured after it is added.
                        if (parent != null)
                            parent.Controls.Add(textbox);
                        textbox.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
                        textbox.Rows = thisField.MultiLineTextHeight.Value;
                        textbox.Wrap = thisField.MultiLineTextWrap.Value;

                        return textbox;
                    }
                    WebTextEditor freeText = new WebTextEditor();
                    freeText.ID = id;
                    if (parent != null)
                        parent.Controls.Add(freeText);
                    return freeText;
                }

                control = null;

                // Any data type other than Numeric or Date, including Text, reaches the shared
                // text branch through default.
                switch (thisField.DataTypeEnum)
                {
                    case DocTypeFieldDataType.Numeric:
                        // Building a new CultureInfo from the current LCID gives a writable copy.
                        // Changing its NumberFormat below does not touch the thread's
                        // CurrentCulture.
                        CultureInfo ci = new CultureInfo(CultureInfo.CurrentCulture.LCID);
                        WebNumericEditor numericEdit = new WebNumericEditor();
                        numericEdit.ID = id;
                        if (parent != null)
                            parent.Controls.Add(numericEdit);
                        // initialize min decimal places to 0; only overwritten if some other
                        // properties to the contrary are set
                        numericEdit.MinDecimalPlaces = 0;
                        NumberFormatInfo nfi = ci.NumberFormat;
                        // Auto-increment fields start at 1 and are read-only unless
                        // AllowIncrementOverride is set. Decimal settings are skipped for them.
                        if (thisField.AutoIncrement.Value)
                        {
                            numericEdit.MinValue = 1;
                            if (!thisField.AllowIncrementOverride.Value)
                            {
                                numericEdit.Enabled = false;
                            }
                        }
                        else
                        {
                            // Only the culture's NumberDecimalDigits is set from DecimalLength.
                            // The editor's MaxDecimalPlaces is not assigned here.
                            nfi.NumberDecimalDigits = thisField.DecimalLength.Value;
                            if (thisField.ZeroFillDecimal.Value)
                            {
                                // Zero-fill makes the minimum decimal places equal to the maximum
                                // the editor already holds, so trailing zeros are kept.
                                numericEdit.MinDecimalPlaces = numericEdit.MaxDecimalPlaces;
                            }
                        }
                        if (!thisField.UseNumberGroupSeparator.Value)
                        {
                            // A single group size of 0 turns off digit grouping, so 1234567 is
                            // shown without separators instead of as 1,234,567 in a comma culture.
                            nfi.NumberGroupSizes = new int[] { 0 };
                        }
                        // The culture is handed over only after all NumberFormat changes, so the
                        // editor gets the finished settings.
                        numericEdit.Culture = ci;
                        control = numericEdit;
                        break;

                    case DocTypeFieldDataType.Date:
                        WebDateTimeEditor dateEdit = new WebDateTimeEditor();
                        dateEdit.ID = id;
                        if (parent != null)
                            parent.Controls.Add(dateEdit);
                        // The field's Format string becomes the date editor's edit-mode format as
                        // it stands.
                        dateEdit.EditModeFormat = thisField.Format;
                        dateEdit.MinimumNumberOfValidFields = 1;
                        control = dateEdit;
                        break;

                    case DocTypeFieldDataType.Text:
                    default:
                        // The stored Format is turned into a CatalogTextFieldFormat value, which
                        // the standard-mask branch below uses.
                        CatalogTextFieldFormat format
                            = DocTypeField.Format2TextEnum(thisField.Format);
                        // A custom mask comes first. The standard mask is used only when there is
                        // no custom mask, and multi-line or plain text only when neither mask
                        // applies.
                        if (thisField.UseCustomMask.Value)
                        {
                            WebMaskEditor maskEdit = new WebMaskEditor();
                            maskEdit.ID = id;
                            if (parent != null)
                                parent.Controls.Add(maskEdit);
                            // Each '#' in the stored format becomes '0' before it is used as the
                            // input mask, so "###-##" becomes "000-00".
                            maskEdit.InputMask = thisField.Format.Replace('#', '0');
                            maskEdit.DataMode = MaskDataMode.AllText;
                            maskEdit.EmptyPositionChar = ' ';
                            // A missing LeftPad value counts as false. Left padding takes
                            // precedence, so RightPad is looked at only when LeftPad is off.
                            if (thisField.LeftPad.GetValueOrDefault())
                            {
                                maskEdit.DataMode = MaskDataMode.RawTextWithAllPrompts;
                                // Left padding is done in the browser: the blur event calls the
                                // client function leftPadValue, and the pad character is rendered
                                // as the PadChar attribute for that script to read.
                                maskEdit.ClientEvents.Blur = "leftPadValue";
                                char padChar = ' ';
                                if (!String.IsNullOrEmpty(thisField.LeftPadChar))
                                {
                                    // Only the first character of LeftPadChar is used. A null or
                                    // empty value keeps the space default.
                                    padChar = thisField.LeftPadChar.ToCharArray()[0];
                                }
                                maskEdit.Attributes.Add("PadChar", padChar.ToString());
                            }
                            else if (thisField.RightPad.GetValueOrDefault())
                            {
                                // Right padding uses the editor's own PadChar, which is a space
                                // unless RightPadChar supplies a first character.
                                maskEdit.PadChar = ' ';
                                if (!String.IsNullOrEmpty(thisField.RightPadChar))
                                {
                                    maskEdit.PadChar = thisField.RightPadChar.ToCharArray()[0];
                                }
                            }
                            maskEdit.DisplayMode = MaskDisplayMode.MaskWithPrompts;
                            control = maskEdit;
                        }
                        else if (!String.IsNullOrEmpty(DocTypeField.TextEnum2Format(format)))
                        {
                            WebMaskEditor stdMaskEdit = new WebMaskEditor();
                            stdMaskEdit.ID = id;
                            if (parent != null)
                                parent.Controls.Add(stdMaskEdit);
                            // The same '#' to '0' conversion as the custom mask, applied to the
                            // mask string from TextEnum2Format.
                            stdMaskEdit.InputMask = DocTypeField.TextEnum2Format(format).Replace('#', '0');
                            stdMaskEdit.DataMode = MaskDataMode.AllText;
                            stdMaskEdit.DisplayMode = MaskDisplayMode.MaskWithPrompts;
                            control = stdMaskEdit;
                        }
                        else if (thisField.MultiLineText.Value)
                        {
                            System.Web.UI.WebControls.TextBox multiLineText = new System.Web.UI.WebControls.TextBox();
                            multiLineText.ID = id;
                            if (parent != null)
                                parent.Controls.Add(multiLineText);
                            multiLineText.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
                            multiLineText.Rows = thisField.MultiLineTextHeight.Value;
                            multiLineText.Wrap = thisField.MultiLineTextWrap.Value;
                            control = multiLineText;
                        }
                        else
                        {
                            WebTextEditor textEdit = new WebTextEditor();
                            textEdit.ID = id;
                            if (parent != null)
                                parent.Controls.Add(textEdit);
                            control = textEdit;
                        }
                        break;
                } // end switch

                // Every switch branch assigns control, so the result is non-null. It is attached
                // to the parent only when a parent was given.
                return control;
            } // end CreateEditControl

            /// <summary>
            /// Replaces the tracked control without creating one. Later calls act on this control,
            /// and the next CreateControl call overwrites it again.
            /// </summary>
            public void SetControl(System.Web.UI.WebControls.WebControl control)
            {
                this.thisControl = control;
            } // end SetControl

            #endregion
        } // end class WebControlOperations

        #endregion
	}
}
