/*
 * Represents one element of an export data template. It can load the element at a given template
 * position and carries an unpersisted Content string exposed for data binding. It rewrites stored
 * pad formats into a Length/Fill form when Format is read, and keeps lazily loaded links to its
 * DocTypeField and ExportDataTemplate. Assigning a link sets the matching foreign key at once, and
 * ApplyPreSaveKeys copies the linked objects' ids into those keys again just before a save, so
 * parents that get their ids on save are picked up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;
using System.Web.UI;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ExportDataElement : esExportDataElement
    {
        /// <summary>
        /// Content starts as an empty string, not null. It is held only in memory and has no column
        /// behind it.
        /// </summary>
        private string content = "";

        /// <summary>
        /// These are built-in values an element can draw on instead of a doc type field. Each
        /// member has an explicit number, so reordering the members does not change their values.
        /// Each value has a localization key for its display text.
        /// </summary>
        public enum SystemFieldType
        {
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_Catalog")]
            Catalog = 0,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_CatalogId")]
            CatalogId = 1,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocType")]
            DocType = 2,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocTypeId")]
            DocTypeId = 3,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentId")]
            DocumentId = 4,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentCreator")]
            DocumentCreator = 5,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentFolder")]
            DocumentFolder = 6,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentFilename")]
            DocumentFilename = 7,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentPath")]
            DocumentPath= 8,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentCreationDate")]
            DocumentCreationDate = 9,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentModifiedDate")]
            DocumentModifiedDate = 10,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_DocumentVersion")]
            DocumentVersion = 11,
            [EnumLocalization("SR_ExportDataElement_SystemFieldType_LineItemRowNumber")]
            LineItemRowNumber = 12,
        }

        #region Public Methods, Queries, Enums

        /// <summary>
        ///	Finds a ExportDataElement with the given sequence no. Returns true if found, false if not.
        /// </summary>
        public bool LoadBySequence(Guid exportDataTemplateId, int sequence)
        {
            // Both conditions are combined with AND, so only the element at this sequence position
            // within this template matches.
            Query.Where(Query.And(
                Query.ExportDataTemplateId.Equal(exportDataTemplateId),
                Query.Sequence.Equal(sequence)
                ));
            return Query.Load();
        }
        #endregion

        /// <summary>
        /// Registering Content here lets data-binding consumers see it alongside the generated
        /// column properties.
        /// </summary>
        protected override List<esPropertyDescriptor> GetLocalBindingProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            props.Add(new esPropertyDescriptor(this, "Content", typeof(System.String)));
            return props;
        }

        #region Local Bindings

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        #endregion

        #region Customized Properties

        /// <summary>
        /// The getter rewrites stored pad formats and passes any other format through unchanged.
        /// The setter stores the value exactly as given.
        /// </summary>
        public override string Format
        {
            get
            {
                if (base.Format == null)
                {
                    return null;
                }

                // Splitting on '(', ',' and ')' turns "RightPad(0,10)" into ["RightPad", "0",
                // "10", ""]. Index 1 is the fill character and index 2 is the length.
                string[] charPadSpacing = base.Format.Split(new char[] { '(', ',', ')' });

                // RightPad is tested before LeftPad, so a format containing both words is treated
                // as RightPad.
                if (base.Format.Contains("RightPad"))
                {
                    // Continuing the example, "RightPad(0,10)" is returned as
                    // "Length(10),Fill(Right,'0')".
                    return "Length(" + charPadSpacing[2] + "),Fill(Right,'" + charPadSpacing[1] + "')";
                }
                else if (base.Format.Contains("LeftPad"))
                {
                    return "Length(" + charPadSpacing[2] + "),Fill(Left,'" + charPadSpacing[1] + "')";
                }

                return base.Format;
            }
            set
            {
                base.Format = value;
            }
        }

        #endregion

        #region UpTo Properties

        [XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            // The field is loaded once, only when DocTypeFieldId has a value. It uses this
            // entity's connection and is registered as a pre-save object.
            get
            {
                if (this._UpToDocTypeFieldByDocTypeFieldId == null
                    && DocTypeFieldId != null)
                {
                    this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                    this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = base.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                }

                return this._UpToDocTypeFieldByDocTypeFieldId;
            }

            set
            {
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

                // Change detection uses reference inequality. Assigning the same cached object
                // again raises no PropertyChanged, but a different object with the same Id does.
                bool dirty = _UpToDocTypeFieldByDocTypeFieldId != value;

                if (value == null)
                {
                    // Clearing the link also clears the foreign key, so the two never disagree
                    // after assignment.
                    this.DocTypeFieldId = null;
                    this._UpToDocTypeFieldByDocTypeFieldId = null;
                }
                else
                {
                    // The foreign key is set from the assigned object's Id immediately. If that
                    // object is not saved yet, ApplyPreSaveKeys copies the key again before this
                    // entity is saved.
                    this.DocTypeFieldId = value.Id;
                    this._UpToDocTypeFieldByDocTypeFieldId = value;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
                }

                if (dirty)
                {
                    this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }

        [XmlIgnore]
        public ExportDataTemplate UpToExportDataTemplateByExportDataTemplateId
        {
            get
            {
                // This works the same way as the DocTypeField link: it loads once and only when
                // ExportDataTemplateId has a value.
                if (this._UpToExportDataTemplateByExportDataTemplateId == null
                    && ExportDataTemplateId != null)
                {
                    this._UpToExportDataTemplateByExportDataTemplateId = new ExportDataTemplate();
                    this._UpToExportDataTemplateByExportDataTemplateId.es.Connection.Name = base.es.Connection.Name;
                    this.SetPreSave("UpToExportDataTemplateByExportDataTemplateId", this._UpToExportDataTemplateByExportDataTemplateId);
                    this._UpToExportDataTemplateByExportDataTemplateId.Query.Where(this._UpToExportDataTemplateByExportDataTemplateId.Query.Id == this.ExportDataTemplateId);
                    this._UpToExportDataTemplateByExportDataTemplateId.Query.Load();
                }

                return this._UpToExportDataTemplateByExportDataTemplateId;
            }

            set
            {
                this.RemovePreSave("UpToExportDataTemplateByExportDataTemplateId");

                // Reference inequality decides whether PropertyChanged is raised, as in the
                // DocTypeField setter.
                bool dirty = _UpToExportDataTemplateByExportDataTemplateId != value;

                if (value == null)
                {
                    this.ExportDataTemplateId = null;
                    this._UpToExportDataTemplateByExportDataTemplateId = null;
                }
                else
                {
                    this.ExportDataTemplateId = value.Id;
                    this._UpToExportDataTemplateByExportDataTemplateId = value;
                    this.SetPreSave("UpToExportDataTemplateByExportDataTemplateId", this._UpToExportDataTemplateByExportDataTemplateId);
                }

                if (dirty)
                {
                    this.OnPropertyChanged("UpToExportDataTemplateByExportDataTemplateId");
                }
            }
        }

        #endregion
        #region Private Methods, Queries, Enums

          /// <summary>
          /// No child collections are exposed for hierarchical binding.
          /// </summary>
          protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            
            return props;
        }

        /// <summary>
        /// Just before saving, each cached related object's Id is copied into the matching foreign
        /// key, so parents saved first in the same operation pass their ids on. Deleted entities
        /// are left alone.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
            {
                this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
            }
            if (!this.es.IsDeleted && this._UpToExportDataTemplateByExportDataTemplateId != null)
            {
                this.ExportDataTemplateId = this._UpToExportDataTemplateByExportDataTemplateId.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an novel ExportDataElement object.
        /// </summary>
        public ExportDataElement()
        {

        }

        /// <summary>
        /// Constructs an ExportDataElement object with values from a DataRow.
        /// </summary>
        public ExportDataElement( DataRow row ) : base(row) { }

        #endregion
    
        #region Private Methods, Queries, Enums

        protected override IMetadata Meta
        {
            get{ return ExportDataElementMetadata.Meta();}
        }
        
        

        #endregion

        /// <summary>
        ///	Used internally by the EntitySpaces implementation, do not use this object directly.
        /// </summary>
        protected override esExportDataElementQuery GetDynamicQuery()
        {
            // This shares the query field with the Query property, so both return the same
            // instance.
            if (this.query == null)
            {
                this.query = new ExportDataElementQuery();
                this.InitQuery(query);
            }
            return this.query;
        }
        
        /// <summary>
        ///	 Use with EntitySpaces query for additional filter capabilities. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ExportDataElementQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ExportDataElementQuery();
                    this.InitQuery(query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// 	Used internally to reset the extended query object when using it for Load methods.
        /// </summary>
        public void QueryReset()
        {
            // The next access then builds and initialises a fresh query.
            this.query = null;
        }

        /// <summary>
        ///	convenience method to run the query and Load data into this instance
        /// </summary>
        public bool Load(ExportDataElementQuery query)
        {
            // The supplied query replaces the cached one and is initialised for this entity before
            // it runs.
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates

        ExportDataElementQuery query;
        private DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
        private ExportDataTemplate _UpToExportDataTemplateByExportDataTemplateId;


        #endregion
    }
}
