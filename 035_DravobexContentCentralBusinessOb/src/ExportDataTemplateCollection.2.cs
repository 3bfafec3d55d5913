/*
 * Typed collection over ExportDataTemplate rows. The base collection builds each item through
 * CreateEntityForCollection when loading rows, or through CreateEntity when adding. This class
 * adds a typed enumerator, typed AddNew and FindByPrimaryKey, and an implicit conversion to List.
 * One cached ExportDataTemplateQuery serves the Query property, GetDynamicQuery and Load, and
 * QueryReset discards it.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'ExportDataTemplate' table
/// </summary>
[System.Serializable]
[System.Xml.Serialization.XmlType("ExportDataTemplateCollection")]
public partial class ExportDataTemplateCollection : esExportDataTemplateCollection, System.Collections.Generic.IEnumerable<ExportDataTemplate>
{
    public ExportDataTemplateCollection()
    {
    }

    #region Convenience Implicit Cast

    /// <summary>
    /// Used to automatic cast a collection to a Typed List.
    /// </summary>
    /// <param name="coll">The collection to cast.</param>
    public static implicit operator System.Collections.Generic.List<ExportDataTemplate>(ExportDataTemplateCollection coll)
    {
        // Copies the current items into a new list; later additions or removals in the collection
        // do not appear in it.
        System.Collections.Generic.List<ExportDataTemplate> list = new System.Collections.Generic.List<ExportDataTemplate>();

        foreach (ExportDataTemplate rowObj in coll)
        {
            list.Add(rowObj);
        }

        return list;
    }

    #endregion

    protected override EntitySpaces.Interfaces.IMetadata Meta
    {
        get
        {
            return ExportDataTemplateMetadata.Meta();
        }
    }

    protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new ExportDataTemplateQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    /// <summary>
    /// Called for each loaded DataRow so that every item is an ExportDataTemplate.
    /// </summary>
    protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
    {
        return new ExportDataTemplate(row);
    }

    protected override EntitySpaces.Core.esEntity CreateEntity()
    {
        return new ExportDataTemplate();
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

    public void QueryReset()
    {
        this.query = null;
    }

    /// <summary>
    /// Installs the caller's query as the cached one, initializes it and loads; it stays cached
    /// until QueryReset.
    /// </summary>
    public bool Load(ExportDataTemplateQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    #region IEnumerable<ExportDataTemplate> Members

    System.Collections.Generic.IEnumerator<ExportDataTemplate> IEnumerable<ExportDataTemplate>.GetEnumerator()
    {
        // Walks the non-generic enumerator and casts each item with as, so an item of another type
        // would come back as null rather than throw.
        System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;

        System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();

        while (baseEnumerator.MoveNext())
        {
            yield return baseEnumerator.Current as ExportDataTemplate;
        }
    }

    #endregion

    #region ICollectionOn Members (code copied from EntityCollection.cs)
    /// <summary>
    /// Creates a New Entity and adds it to the collection.
    /// </summary>
    public ExportDataTemplate AddNew()
    {
        // AddNewEntity creates the item through CreateEntity; the as cast yields null if the
        // result is not an ExportDataTemplate.
        ExportDataTemplate entity = base.AddNewEntity() as ExportDataTemplate;

        return entity;
    }

    /// <summary>
    /// Looks up by the Guid key; the as cast turns a missing or mistyped result into null.
    /// </summary>
    public ExportDataTemplate FindByPrimaryKey(System.Guid id)
    {
        return base.FindByPrimaryKey(id) as ExportDataTemplate;
    }
    #endregion

    private ExportDataTemplateQuery query;
}
