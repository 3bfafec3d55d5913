/*
 * Typed collection over ExportDownloadToken rows. The base collection creates items through
 * CreateEntityForCollection for loaded rows and CreateEntity for new ones; this class adds a typed
 * enumerator, AddNew, a Guid key lookup and an implicit conversion to List. A single cached
 * ExportDownloadTokenQuery backs Query, GetDynamicQuery and Load until QueryReset clears it.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects;

/// <summary>
/// Encapsulates the 'ExportDownloadToken' table
/// </summary>
[System.Serializable]
[System.Xml.Serialization.XmlType("ExportDownloadTokenCollection")]
public partial class ExportDownloadTokenCollection : esExportDownloadTokenCollection, System.Collections.Generic.IEnumerable<ExportDownloadToken>
{
	public ExportDownloadTokenCollection()
	{
	}

	#region Convenience Implicit Cast

	/// <summary>
	/// Used to automatic cast a collection to a Typed List.
	/// </summary>
	/// <param name="coll">The collection to cast.</param>
	public static implicit operator System.Collections.Generic.List<ExportDownloadToken>(ExportDownloadTokenCollection coll)
	{
		// Copies the current items into a new, independent list.
		System.Collections.Generic.List<ExportDownloadToken> list = new System.Collections.Generic.List<ExportDownloadToken>();

		foreach (ExportDownloadToken rowObj in coll)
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
			return ExportDownloadTokenMetadata.Meta();
		}
	}

	protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
	{
		if (this.query == null)
		{
			this.query = new ExportDownloadTokenQuery();
			this.InitQuery(query);
		}

		return this.query;
	}

	protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
	{
		// Called for each loaded DataRow so that every item is an ExportDownloadToken.
		return new ExportDownloadToken(row);
	}

	protected override EntitySpaces.Core.esEntity CreateEntity()
	{
		return new ExportDownloadToken();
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
	/// Drops the cached query so the next access starts without earlier clauses.
	/// </summary>
	public void QueryReset()
	{
		this.query = null;
	}

	/// <summary>
	/// Replaces the cached query with the caller's, initializes it and loads through it.
	/// </summary>
	public bool Load(ExportDownloadTokenQuery query)
	{
		this.query = query;
		this.InitQuery(this.query);
		return this.Query.Load();
	}
	#endregion

	#region IEnumerable<ExportDownloadToken> Members

	System.Collections.Generic.IEnumerator<ExportDownloadToken> IEnumerable<ExportDownloadToken>.GetEnumerator()
	{
		// Casts each item with as, so an item of another type would be yielded as null.
		System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;

		System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();

		while (baseEnumerator.MoveNext())
		{
			yield return baseEnumerator.Current as ExportDownloadToken;
		}
	}

	#endregion

	#region ICollectionOn Members (code copied from EntityCollection.cs)
	/// <summary>
	/// Creates a New Entity and adds it to the collection.
	/// </summary>
	public ExportDownloadToken AddNew()
	{
		// Creates the item through CreateEntity and adds it; the as cast gives null for a mistyped
		// result.
		ExportDownloadToken entity = base.AddNewEntity() as ExportDownloadToken;

		return entity;
	}

	/// <summary>
	/// The key is a Guid named token; a missing or mistyped result comes back as null through the
	/// as cast.
	/// </summary>
	public ExportDownloadToken FindByPrimaryKey(System.Guid token)
	{
		return base.FindByPrimaryKey(token) as ExportDownloadToken;
	}
	#endregion

	private ExportDownloadTokenQuery query;
}
