/*
 * Represents an export data path together with its child collection of export data templates. The
 * child collection loads lazily and is registered to save after the path. Once the path is saved,
 * ApplyPostSaveKeys writes the path's Id into each newly added template. The child collection is
 * also exposed as a hierarchical property for binding. Query, GetDynamicQuery, QueryReset and Load
 * share one cached query field.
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

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ExportDataPath : esExportDataPath
    {
        #region Private Collections Properties

        /// <summary>
        /// Used for loading ExportDataTemplateCollection
        /// </summary>
        [XmlIgnore]
        public ExportDataTemplateCollection ExportDataTemplateCollectionByExportDataPathId
        {
            get
            {
                // The collection is created and cached on first access even when the path has no
                // Id yet. In that case it stays empty and is not reloaded later.
                if (this._ExportDataTemplateCollectionByExportDataPathId == null)
                {
                    this._ExportDataTemplateCollectionByExportDataPathId = new ExportDataTemplateCollection();
                    this._ExportDataTemplateCollectionByExportDataPathId.es.Connection.Name = this.es.Connection.Name;
                    // As a post-save object the collection is saved after this path, once the
                    // path's Id exists for ApplyPostSaveKeys to copy.
                    this.SetPostSave("ExportDataTemplateCollectionByExportDataPathId",
                        this._ExportDataTemplateCollectionByExportDataPathId);

                    // Only a path that already has an Id can have stored templates, so only then
                    // is the collection filtered by ExportDataPathId and loaded.
                    if (this.Id.HasValue)
                    {
                        this._ExportDataTemplateCollectionByExportDataPathId.Query
                            .Where(this._ExportDataTemplateCollectionByExportDataPathId.Query.ExportDataPathId ==
                            this.Id);
                        this._ExportDataTemplateCollectionByExportDataPathId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._ExportDataTemplateCollectionByExportDataPathId.fks.Add("ExportDataPathId", this.Id);
                    }
                }

                return this._ExportDataTemplateCollectionByExportDataPathId;
            }
            
            set
            {
                // Only null may be assigned. It discards the cached collection so the next read
                // reloads it; any other value throws.
                if (value != null) throw new System.Exception("'value' Must be null");

                // When nothing was loaded there is nothing to drop, and no PropertyChanged is
                // raised.
                if (this._ExportDataTemplateCollectionByExportDataPathId != null)
                {
                    this.RemovePostSave("ExportDataTemplateCollectionByExportDataPathId");
                    this._ExportDataTemplateCollectionByExportDataPathId = null;

                    this.OnPropertyChanged("ExportDataTemplateCollectionByExportDataPathId");
                }
            }
        }

        #endregion

        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            
            // The new ExportDataTemplate tells binding code what item type the child collection
            // holds.
            props.Add(new esPropertyDescriptor(this, "ExportDataTemplateCollectionByExportDataPathId", typeof(ExportDataTemplateCollection), new ExportDataTemplate()));

            return props;
        }

        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
            // This runs after the path's own save. Only templates added in this session get the
            // key, so already stored templates keep their ExportDataPathId.
            if (this._ExportDataTemplateCollectionByExportDataPathId != null)
            {
                foreach (ExportDataTemplate obj in this._ExportDataTemplateCollectionByExportDataPathId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.ExportDataPathId = this.Id;
                    }
                }
            }
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #region Constructors

        /// <summary>
        /// Constructs an novel ExportDataPath object.
        /// </summary>
        public ExportDataPath()
        {

        }

        /// <summary>
        /// Constructs an ExportDataPath object with values from a DataRow.
        /// </summary>
        public ExportDataPath( DataRow row ) : base(row) { }

        #endregion
    
        #region Private Methods, Queries, Enums

        /// <summary>
        /// The metadata defines the table and columns this entity maps to.
        /// </summary>
        protected override IMetadata Meta
        {
            get{ return ExportDataPathMetadata.Meta();}
        }
        
        

        #endregion

        /// <summary>
        ///	Used internally by the EntitySpaces implementation, do not use this object directly.
        /// </summary>
        protected override esExportDataPathQuery GetDynamicQuery()
        {
            // This shares the query field with the Query property, so both return the same
            // instance.
            if (this.query == null)
            {
                this.query = new ExportDataPathQuery();
                this.InitQuery(query);
            }
            return this.query;
        }
        
        /// <summary>
        ///	 Use with EntitySpaces query for additional filter capabilities. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ExportDataPathQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ExportDataPathQuery();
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
            this.query = null;
        }

        /// <summary>
        ///	convenience method to run the query and Load data into this instance
        /// </summary>
        public bool Load(ExportDataPathQuery query)
        {
            // The supplied query replaces the cached one and is initialised for this entity before
            // it runs.
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates

        ExportDataPathQuery query;
        private ExportDataTemplateCollection _ExportDataTemplateCollectionByExportDataPathId;


        #endregion
    }
}
