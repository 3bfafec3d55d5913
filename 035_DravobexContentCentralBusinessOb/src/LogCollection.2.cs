/*
 * Typed collection over Log rows. The base collection builds items through
 * CreateEntityForCollection when loading and through CreateEntity for AddNew; this class adds
 * typed enumeration, an int key lookup and an implicit conversion to List. A single cached
 * LogQuery backs Query, GetDynamicQuery and Load until QueryReset clears it.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'Log' table
/// </summary>
[System.Serializable]
[System.Xml.Serialization.XmlType("LogCollection")]
public partial class LogCollection : esLogCollection, System.Collections.Generic.IEnumerable<Log>
{
    public LogCollection()
    {
    }

    #region Convenience Implicit Cast

    /// <summary>
    /// Used to automatic cast a collection to a Typed List.
    /// </summary>
    /// <param name="coll">The collection to cast.</param>
    public static implicit operator System.Collections.Generic.List<Log>(LogCollection coll)
    {
        // Copies the current items into a new list that does not track later changes to the
        // collection.
        System.Collections.Generic.List<Log> list = new System.Collections.Generic.List<Log>();

        foreach (Log rowObj in coll)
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
            return LogMetadata.Meta();
        }
    }

    protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new LogQuery();
            this.InitQuery(query);
        }

        return this.query;
    }

    /// <summary>
    /// Called for each loaded DataRow so that every item is a Log.
    /// </summary>
    protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
    {
        return new Log(row);
    }

    protected override EntitySpaces.Core.esEntity CreateEntity()
    {
        return new Log();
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
    /// Drops the cached query so that clauses from an earlier load are not reused.
    /// </summary>
    public void QueryReset()
    {
        this.query = null;
    }

    /// <summary>
    /// Replaces the cached query with the caller's, initializes it and loads.
    /// </summary>
    public bool Load(LogQuery query)
    {
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }
    #endregion

    #region IEnumerable<Log> Members

    System.Collections.Generic.IEnumerator<Log> IEnumerable<Log>.GetEnumerator()
    {
        // Casts each item with as, so an item of another type would be yielded as null.
        System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;

        System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();

        while (baseEnumerator.MoveNext())
        {
            yield return baseEnumerator.Current as Log;
        }
    }

    #endregion

    #region ICollectionOn Members (code copied from EntityCollection.cs)
    /// <summary>
    /// Creates a New Entity and adds it to the collection.
    /// </summary>
    public Log AddNew()
    {
        // Creates and adds the item through CreateEntity; the as cast gives null for a mistyped
        // result.
        Log entity = base.AddNewEntity() as Log;

        return entity;
    }

    /// <summary>
    /// Looks up by the int LogID key; a missing or mistyped result becomes null.
    /// </summary>
    public Log FindByPrimaryKey(int logID)
    {
        return base.FindByPrimaryKey(logID) as Log;
    }
    #endregion

    private LogQuery query;
}
