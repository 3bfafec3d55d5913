/*
 * Entity class for PdfHits rows with no related collections or parent references, so the hierarchy
 * list is empty and all three key hooks do nothing. It supplies metadata from PdfHitsMetadata and
 * a lazily built PdfHitsQuery, which is shared by Query, GetDynamicQuery and Load; QueryReset
 * discards it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'PdfHits' table
/// </summary>
[Serializable]
public partial class PdfHits : esPdfHits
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
    public PdfHits()
    {
    }

    /// <summary>
    /// Wraps an existing DataRow as a PdfHits entity.
    /// </summary>
    public PdfHits(DataRow row) : base(row)
    {
    }
    #endregion

    #region Common Interface
    protected override EntitySpaces.Interfaces.IMetadata Meta
    {
        get
        {
            return PdfHitsMetadata.Meta();
        }
    }

    /// <summary>
    /// Shares the query field with the Query property, so either path initializes it only once.
    /// </summary>
    protected override esPdfHitsQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new PdfHitsQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    #region Query Logic
    [System.ComponentModel.Browsable(false)]
    public PdfHitsQuery Query
    {
        get
        {
            if (this.query == null)
            {
                this.query = new PdfHitsQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
    }

    /// <summary>
    /// Clears the cached query and its clauses; the next access builds a new one.
    /// </summary>
    public void QueryReset()
    {
        this.query = null;
    }

    /// <summary>
    /// Installs the caller's query as the cached one, initializes it and loads through it.
    /// </summary>
    public bool Load(PdfHitsQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    private PdfHitsQuery query;
    #endregion
}
