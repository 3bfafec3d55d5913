/*
 * Log entity with one lazily loaded child collection of CategoryLog rows, matched on LogID. The
 * first get loads the collection through this entity's connection and registers it for post-save.
 * ApplyPostSaveKeys then copies this log's LogID onto newly added CategoryLog rows. Log has no
 * parent references, so ApplyPreSaveKeys is empty. One cached LogQuery backs Query,
 * GetDynamicQuery and Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'Log' table
/// </summary>
[Serializable]
public partial class Log : esLog
{

    #region CategoryLogCollectionByLogID - One To Many
    /// <summary>
    /// Zero or More CategoryLogCollection objects are related to Log.
    /// DataLoaded = false.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public CategoryLogCollection CategoryLogCollectionByLogID
    {
        // Built once and cached. When LogID is null, as for an unsaved log, nothing is queried and
        // the collection starts empty.
        get
        {
            if (this._CategoryLogCollectionByLogID == null)
            {
                this._CategoryLogCollectionByLogID = new CategoryLogCollection();
                this._CategoryLogCollectionByLogID.es.Connection.Name = this.es.Connection.Name;
                this.SetPostSave("CategoryLogCollectionByLogID", this._CategoryLogCollectionByLogID);

                if (this.LogID != null)
                {
                    this._CategoryLogCollectionByLogID.Query.Where(this._CategoryLogCollectionByLogID.Query.LogID == this.LogID);
                    this._CategoryLogCollectionByLogID.Query.Load();

                    // Records LogID as the collection's foreign key value, matching the Where
                    // clause just loaded.
                    this._CategoryLogCollectionByLogID.fks.Add(CategoryLogMetadata.ColumnNames.LogID, this.LogID);
                }
            }

            return this._CategoryLogCollectionByLogID;
        }

        // Only null is accepted; it clears the cache and the post-save registration so the next
        // get reloads. A non-null value throws.
        set
        {
            if (value != null) throw new Exception("'value' Must be null");
            if (this._CategoryLogCollectionByLogID != null)
            {
                this.RemovePostSave("CategoryLogCollectionByLogID");
                this._CategoryLogCollectionByLogID = null;

                this.OnPropertyChanged("CategoryLogCollectionByLogID");
            }
        }
    }

    private CategoryLogCollection _CategoryLogCollectionByLogID;
    #endregion

    /// <summary>
    /// Exposes the CategoryLog collection for hierarchical binding, with a new CategoryLog as the
    /// item prototype.
    /// </summary>
    protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
    {
        List<EntitySpaces.Core.esPropertyDescriptor> props = new List<EntitySpaces.Core.esPropertyDescriptor>();
        props.Add(new esPropertyDescriptor(this, "CategoryLogCollectionByLogID", typeof(CategoryLogCollection), new CategoryLog()));

        return props;
    }

    /// <summary>
    /// Called by ApplyPreSaveKeys
    /// </summary>
    protected override void ApplyPreSaveKeys()
    {
    }

    /// <summary>
    /// Called by ApplyPostSaveKeys
    /// </summary>
    protected override void ApplyPostSaveKeys()
    {
        // Only a fetched collection is walked, and only its added rows receive LogID. For example,
        // one new CategoryLog added to three loaded ones gets LogID, while the three keep theirs.
        if (this._CategoryLogCollectionByLogID != null)
        {
            foreach (CategoryLog obj in this._CategoryLogCollectionByLogID)
            {
                if (obj.es.IsAdded)
                {
                    obj.LogID = this.LogID;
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
    public Log()
    {
    }

    /// <summary>
    /// Wraps a loaded DataRow; LogCollection uses this for each row.
    /// </summary>
    public Log(DataRow row) : base(row)
    {
    }
    #endregion

    #region Common Interface
    protected override EntitySpaces.Interfaces.IMetadata Meta
    {
        get
        {
            return LogMetadata.Meta();
        }
    }

    /// <summary>
    /// Shares the query field with the Query property, so either path initializes it once.
    /// </summary>
    protected override esLogQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new LogQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    #region Query Logic
    [System.ComponentModel.Browsable(false)]
    public LogQuery Query
    {
        get
        {
            if (this.query == null)
            {
                this.query = new LogQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
    }

    /// <summary>
    /// Discards the cached query and its clauses; the next access builds a new one.
    /// </summary>
    public void QueryReset()
    {
        this.query = null;
    }

    /// <summary>
    /// Installs the caller's query, initializes it and loads through the Query property, which now
    /// returns it.
    /// </summary>
    public bool Load(LogQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    private LogQuery query;
    #endregion
}
