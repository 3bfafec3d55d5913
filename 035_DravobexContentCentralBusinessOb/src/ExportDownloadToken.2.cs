/*
 * Entity class for ExportDownloadToken rows. It has no related collections or parent references,
 * so its hierarchy list is empty and its key hooks do nothing. It supplies metadata and a lazily
 * built ExportDownloadTokenQuery, which is shared by Query, GetDynamicQuery and Load; QueryReset
 * drops it so the next access starts from a fresh query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'ExportDownloadToken' table
/// </summary>
[Serializable]
public partial class ExportDownloadToken : esExportDownloadToken
{
    /// <summary>
    /// With no child collections, nothing is offered for hierarchical binding.
    /// </summary>
    protected override List<esPropertyDescriptor> GetHierarchicalProperties()
    {
        List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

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
    }

    /// <summary>
    /// Called by ApplyPostOneSaveKeys
    /// </summary>
    protected override void ApplyPostOneSaveKeys()
    {
    }

    #region Constructors
    public ExportDownloadToken()
    {
    }

    /// <summary>
    /// Wraps a loaded DataRow; ExportDownloadTokenCollection uses this for each row.
    /// </summary>
    public ExportDownloadToken(DataRow row) : base(row)
    {
    }
    #endregion

    #region Common Interface
    protected override EntitySpaces.Interfaces.IMetadata Meta
    {
        get
        {
            return ExportDownloadTokenMetadata.Meta();
        }
    }

    /// <summary>
    /// Shares the query field with the Query property, so either path initializes it only once.
    /// </summary>
    protected override esExportDownloadTokenQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new ExportDownloadTokenQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    #region Query Logic
    [System.ComponentModel.Browsable(false)]
    public ExportDownloadTokenQuery Query
    {
        get
        {
            if (this.query == null)
            {
                this.query = new ExportDownloadTokenQuery();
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
    /// Installs the caller's query as the cached one, initializes it and loads through it.
    /// </summary>
    public bool Load(ExportDownloadTokenQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    private ExportDownloadTokenQuery query;
    #endregion
}
