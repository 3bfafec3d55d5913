/*
 * Adds navigation to the ExportDataTemplate entity's related rows. There are two lazily loaded
 * child collections, export data elements and workflow actions, matched on ExportDataTemplateId,
 * and four lazily loaded parents (catalog, document type, filename-append field and export path),
 * matched on their Id. Each getter loads on first access through this entity's connection name and
 * registers what it loaded for saving: children as post-save, parents as pre-save. At save time
 * ApplyPreSaveKeys copies each cached parent's Id into the matching foreign key column, and
 * ApplyPostSaveKeys stamps this template's Id onto newly added children. The Query property,
 * GetDynamicQuery and Load all share one cached ExportDataTemplateQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'ExportDataTemplate' table
/// </summary>
[Serializable]
public partial class ExportDataTemplate : esExportDataTemplate
{

    #region ExportDataElementCollectionByExportDataTemplateId - One To Many
    /// <summary>
    /// Zero or More ExportDataElementCollection objects are related to ExportDataTemplate.
    /// DataLoaded = false.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public ExportDataElementCollection ExportDataElementCollectionByExportDataTemplateId
    {
        // Loads once and caches. The first get creates the collection, gives it this entity's
        // connection name so it reads the same database, and registers it as post-save. When Id
        // has no value, as for an unsaved template, no query runs and the collection stays empty;
        // rows added to it receive the template Id later in ApplyPostSaveKeys.
        get
        {
            if (this._ExportDataElementCollectionByExportDataTemplateId == null)
            {
                this._ExportDataElementCollectionByExportDataTemplateId = new ExportDataElementCollection();
                this._ExportDataElementCollectionByExportDataTemplateId.es.Connection.Name = this.es.Connection.Name;
                this.SetPostSave("ExportDataElementCollectionByExportDataTemplateId", this._ExportDataElementCollectionByExportDataTemplateId);

                if (this.Id.HasValue)
                {
                    this._ExportDataElementCollectionByExportDataTemplateId.Query.Where(this._ExportDataElementCollectionByExportDataTemplateId.Query.ExportDataTemplateId == this.Id);
                    this._ExportDataElementCollectionByExportDataTemplateId.Query.Load();

                    // Records the parent key as a foreign key value on the collection, matching
                    // the Where clause just loaded.
                    this._ExportDataElementCollectionByExportDataTemplateId.fks.Add(ExportDataElementMetadata.ColumnNames.ExportDataTemplateId, this.Id);
                }
            }

            return this._ExportDataElementCollectionByExportDataTemplateId;
        }

        // Only null is accepted. It drops the cache and the post-save registration so the next get
        // reloads from the database. Any other value throws, and assigning null when nothing is
        // cached raises no change event.
        set
        {
            if (value != null) throw new Exception("'value' Must be null");
            if (this._ExportDataElementCollectionByExportDataTemplateId != null)
            {
                this.RemovePostSave("ExportDataElementCollectionByExportDataTemplateId");
                this._ExportDataElementCollectionByExportDataTemplateId = null;

                this.OnPropertyChanged("ExportDataElementCollectionByExportDataTemplateId");
            }
        }
    }

    /// <summary>
    /// Backing cache for the element collection; null means not loaded yet or reset through the
    /// setter.
    /// </summary>
    private ExportDataElementCollection _ExportDataElementCollectionByExportDataTemplateId;
    #endregion

    #region WorkflowActionCollectionByExportDataTemplateId - One To Many
    /// <summary>
    /// Zero or More WorkflowActionCollection objects are related to ExportDataTemplate.
    /// DataLoaded = false.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public WorkflowActionCollection WorkflowActionCollectionByExportDataTemplateId
    {
        // Follows the same lazy pattern as the element collection: built once, tied to this
        // connection, registered post-save, and queried against WorkflowAction rows only when Id
        // has a value.
        get
        {
            if (this._WorkflowActionCollectionByExportDataTemplateId == null)
            {
                this._WorkflowActionCollectionByExportDataTemplateId = new WorkflowActionCollection();
                this._WorkflowActionCollectionByExportDataTemplateId.es.Connection.Name = this.es.Connection.Name;
                this.SetPostSave("WorkflowActionCollectionByExportDataTemplateId", this._WorkflowActionCollectionByExportDataTemplateId);

                if (this.Id.HasValue)
                {
                    this._WorkflowActionCollectionByExportDataTemplateId.Query.Where(this._WorkflowActionCollectionByExportDataTemplateId.Query.ExportDataTemplateId == this.Id);
                    this._WorkflowActionCollectionByExportDataTemplateId.Query.Load();

                    this._WorkflowActionCollectionByExportDataTemplateId.fks.Add(WorkflowActionMetadata.ColumnNames.ExportDataTemplateId, this.Id);
                }
            }

            return this._WorkflowActionCollectionByExportDataTemplateId;
        }

        // Accepts null only, to discard the cached workflow actions so the next get reloads them;
        // a non-null value throws.
        set
        {
            if (value != null) throw new Exception("'value' Must be null");
            if (this._WorkflowActionCollectionByExportDataTemplateId != null)
            {
                this.RemovePostSave("WorkflowActionCollectionByExportDataTemplateId");
                this._WorkflowActionCollectionByExportDataTemplateId = null;

                this.OnPropertyChanged("WorkflowActionCollectionByExportDataTemplateId");
            }
        }
    }

    /// <summary>
    /// Cache for the workflow actions; null until the first get or after being reset.
    /// </summary>
    private WorkflowActionCollection _WorkflowActionCollectionByExportDataTemplateId;
    #endregion

    #region UpToCatalogByCatalogId - FK_ExportDataTemplate_Catalog_CatalogId
    /// <summary>
    /// Many To One
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Catalog UpToCatalogByCatalogId
    {
        // Returns null without querying while CatalogId is null. Otherwise it loads the Catalog
        // whose Id equals CatalogId once and caches it. Changing CatalogId directly afterwards
        // leaves the cached instance in place until the setter runs.
        get
        {
            if (this._UpToCatalogByCatalogId == null && CatalogId != null)
            {
                this._UpToCatalogByCatalogId = new Catalog();
                this._UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
                // Registered as pre-save so that ApplyPreSaveKeys can copy its Id into CatalogId
                // when this template is saved.
                this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
                this._UpToCatalogByCatalogId.Query.Where(this._UpToCatalogByCatalogId.Query.Id == this.CatalogId);
                this._UpToCatalogByCatalogId.Query.Load();
            }

            return this._UpToCatalogByCatalogId;
        }

        set
        {
            // The previous registration is always removed first, so at most one Catalog is queued
            // for pre-save, and none after clearing.
            this.RemovePreSave("UpToCatalogByCatalogId");

            // Compares references. Assigning the same instance again re-registers it but raises no
            // property change event.
            bool changed = this._UpToCatalogByCatalogId != value;

            if (value == null)
            {
                this.CatalogId = null;
                this._UpToCatalogByCatalogId = null;
            }
            else
            {
                // Takes the key at once; ApplyPreSaveKeys repeats the copy at save time, so an Id
                // the Catalog holds by then is the one written.
                this.CatalogId = value.Id;
                this._UpToCatalogByCatalogId = value;
                this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToCatalogByCatalogId");
            }
        }
    }
    #endregion

    #region UpToDocTypeByDocTypeId - FK_ExportDataTemplate_DocType_DocTypeId
    /// <summary>
    /// Many To One
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public DocType UpToDocTypeByDocTypeId
    {
        // Uses the same rules for DocTypeId: a null key returns null; otherwise the matching
        // DocType is loaded once and registered pre-save.
        get
        {
            if (this._UpToDocTypeByDocTypeId == null && DocTypeId != null)
            {
                this._UpToDocTypeByDocTypeId = new DocType();
                this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                this._UpToDocTypeByDocTypeId.Query.Load();
            }

            return this._UpToDocTypeByDocTypeId;
        }

        // Keeps DocTypeId and the cached DocType in step. Null clears both, and the event fires
        // only when the instance differs from the cached one.
        set
        {
            this.RemovePreSave("UpToDocTypeByDocTypeId");

            bool changed = this._UpToDocTypeByDocTypeId != value;

            if (value == null)
            {
                this.DocTypeId = null;
                this._UpToDocTypeByDocTypeId = null;
            }
            else
            {
                this.DocTypeId = value.Id;
                this._UpToDocTypeByDocTypeId = value;
                this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToDocTypeByDocTypeId");
            }
        }
    }
    #endregion

    #region UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend - FK_ExportDataTemplate_FieldForAppend
    /// <summary>
    /// Many To One
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public DocTypeField UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend
    {
        // Resolves DocTypeFieldIdForFilenameAppend to its DocTypeField row, loading on first
        // access and only when the key is set.
        get
        {
            if (this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend == null && DocTypeFieldIdForFilenameAppend != null)
            {
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend = new DocTypeField();
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend.es.Connection.Name = this.es.Connection.Name;
                this.SetPreSave("UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend", this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend);
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend.Query.Where(this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend.Query.Id == this.DocTypeFieldIdForFilenameAppend);
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend.Query.Load();
            }

            return this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend;
        }

        // Null clears DocTypeFieldIdForFilenameAppend. A field sets the key from its Id and queues
        // the field for pre-save.
        set
        {
            this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend");

            bool changed = this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend != value;

            if (value == null)
            {
                this.DocTypeFieldIdForFilenameAppend = null;
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend = null;
            }
            else
            {
                this.DocTypeFieldIdForFilenameAppend = value.Id;
                this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend = value;
                this.SetPreSave("UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend", this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend");
            }
        }
    }
    #endregion

    #region UpToExportDataPathByExportDataPathId - FK_ExportDataTemplate_ExportDataPath
    /// <summary>
    /// Many To One
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public ExportDataPath UpToExportDataPathByExportDataPathId
    {
        // Resolves ExportDataPathId to its ExportDataPath, lazily and only when the key is
        // non-null.
        get
        {
            if (this._UpToExportDataPathByExportDataPathId == null && ExportDataPathId != null)
            {
                this._UpToExportDataPathByExportDataPathId = new ExportDataPath();
                this._UpToExportDataPathByExportDataPathId.es.Connection.Name = this.es.Connection.Name;
                this.SetPreSave("UpToExportDataPathByExportDataPathId", this._UpToExportDataPathByExportDataPathId);
                this._UpToExportDataPathByExportDataPathId.Query.Where(this._UpToExportDataPathByExportDataPathId.Query.Id == this.ExportDataPathId);
                this._UpToExportDataPathByExportDataPathId.Query.Load();
            }

            return this._UpToExportDataPathByExportDataPathId;
        }

        // Follows the same rules as the other parent setters: unregister, update the key and the
        // cache together, then notify only on a changed reference.
        set
        {
            this.RemovePreSave("UpToExportDataPathByExportDataPathId");

            bool changed = this._UpToExportDataPathByExportDataPathId != value;

            if (value == null)
            {
                this.ExportDataPathId = null;
                this._UpToExportDataPathByExportDataPathId = null;
            }
            else
            {
                this.ExportDataPathId = value.Id;
                this._UpToExportDataPathByExportDataPathId = value;
                this.SetPreSave("UpToExportDataPathByExportDataPathId", this._UpToExportDataPathByExportDataPathId);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToExportDataPathByExportDataPathId");
            }
        }
    }
    #endregion

    /// <summary>
    /// Describes the two child collections for hierarchical binding; each descriptor carries a new
    /// element instance of that collection's item type. Parent references are not listed.
    /// </summary>
    protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
    {
        List<EntitySpaces.Core.esPropertyDescriptor> props = new List<EntitySpaces.Core.esPropertyDescriptor>();
        props.Add(new esPropertyDescriptor(this, "ExportDataElementCollectionByExportDataTemplateId", typeof(ExportDataElementCollection), new ExportDataElement()));
        props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByExportDataTemplateId", typeof(WorkflowActionCollection), new WorkflowAction()));

        return props;
    }

    /// <summary>
    /// Called by ApplyPreSaveKeys
    /// </summary>
    protected override void ApplyPreSaveKeys()
    {
        // Deleted templates are skipped so that their keys are not rewritten. Each cached parent's
        // current Id overwrites the matching key; a parent never fetched or assigned is null here
        // and leaves its key untouched.
        if (!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
        {
            this.CatalogId = this._UpToCatalogByCatalogId.Id;
        }
        if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
        {
            this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
        }
        if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend != null)
        {
            this.DocTypeFieldIdForFilenameAppend = this._UpToDocTypeFieldByDocTypeFieldIdForFilenameAppend.Id;
        }
        if (!this.es.IsDeleted && this._UpToExportDataPathByExportDataPathId != null)
        {
            this.ExportDataPathId = this._UpToExportDataPathByExportDataPathId.Id;
        }
    }

    /// <summary>
    /// Called by ApplyPostSaveKeys
    /// </summary>
    protected override void ApplyPostSaveKeys()
    {
        // Only a fetched collection is walked, and only rows still marked as added get this
        // template's Id, so existing children keep their key. For example, with two new elements
        // added to a loaded collection of five, the two get ExportDataTemplateId = Id and the five
        // are unchanged.
        if (this._ExportDataElementCollectionByExportDataTemplateId != null)
        {
            foreach (ExportDataElement obj in this._ExportDataElementCollectionByExportDataTemplateId)
            {
                if (obj.es.IsAdded)
                {
                    obj.ExportDataTemplateId = this.Id;
                }
            }
        }
        // Stamps newly added workflow actions in the same way, leaving loaded ones as they are.
        if (this._WorkflowActionCollectionByExportDataTemplateId != null)
        {
            foreach (WorkflowAction obj in this._WorkflowActionCollectionByExportDataTemplateId)
            {
                if (obj.es.IsAdded)
                {
                    obj.ExportDataTemplateId = this.Id;
                }
            }
        }
    }

    /// <summary>
    /// Called by ApplyPostOneSaveKeys
    /// </summary>
    protected override void ApplyPostOneSaveKeys()
    {
    }

    #region Constructors
    public ExportDataTemplate()
    {
    }

    /// <summary>
    /// Wraps an existing DataRow; ExportDataTemplateCollection uses this for each row it loads.
    /// </summary>
    public ExportDataTemplate(DataRow row) : base(row)
    {
    }
    #endregion

    #region Common Interface
    /// <summary>
    /// Table and column metadata comes from ExportDataTemplateMetadata.Meta() on each access.
    /// </summary>
    protected override EntitySpaces.Interfaces.IMetadata Meta
    {
        get
        {
            return ExportDataTemplateMetadata.Meta();
        }
    }

    /// <summary>
    /// Shares the query field with the Query property, so either path builds and initializes the
    /// query only once.
    /// </summary>
    protected override esExportDataTemplateQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new ExportDataTemplateQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    #region Query Logic
    [System.ComponentModel.Browsable(false)]
    public ExportDataTemplateQuery Query
    {
        get
        {
            if (this.query == null)
            {
                this.query = new ExportDataTemplateQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
    }

    /// <summary>
    /// Dropping the query discards any clauses added to it; the next access builds and initializes
    /// a fresh one.
    /// </summary>
    public void QueryReset()
    {
        this.query = null;
    }

    /// <summary>
    /// Replaces the cached query with the caller's and initializes it for this entity. It then
    /// loads through Query, which returns that same object because the field is no longer null.
    /// </summary>
    public bool Load(ExportDataTemplateQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    /// <summary>
    /// Shared by Query, GetDynamicQuery, QueryReset and Load.
    /// </summary>
    private ExportDataTemplateQuery query;
    #endregion
}
