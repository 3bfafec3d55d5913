/*
 * Loads and holds a user's grid column settings as a typed collection. LoadAll orders rows by user
 * and field order. LoadByGridType filters by user and grid type and can keep only rows with no
 * catalog. LoadByGridTypeAndParameter runs hand-built, parameterised SQL that joins to the catalog
 * table to get one catalog's settings. As with the entity, one cached query object is shared by
 * Query, Load and GetDynamicQuery. CreateEntity and CreateEntityForCollection let the base class
 * build typed items, and the interface members and an implicit List conversion expose those items
 * as CatalogGridResultsField.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Infragistics.Web.UI.GridControls;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CatalogGridResultsFieldCollection")]
	public class CatalogGridResultsFieldCollection : esCatalogGridResultsFieldCollection, IGridResultsFieldCollection<CatalogGridResultsField>, IEnumerable<CatalogGridResultsField>
	{
		public IGridResultsField AttachEntity(IGridResultsField entity)
		{
			// The cast throws InvalidCastException if the entity passed in is some other
			// IGridResultsField implementation.
			return base.AttachEntity((CatalogGridResultsField)entity);
		}
		CatalogGridResultsField IGridResultsFieldCollection<CatalogGridResultsField>.GetAtIndex(int index)
		{
			return this[index];
		}

		/// <summary>
		/// The ordering is put on the cached query before base.LoadAll runs.
		/// </summary>
		public override bool LoadAll()
		{
			this.Query.OrderBy(
				this.Query.UserId.Ascending,
				this.Query.FieldOrder.Ascending);

			return base.LoadAll();
		}
		public IGridResultsField GetAtIndex(int index)
		{
			return this[index];
		}

		/// <summary>
		/// loadForAllBrowserFolders:
		///		True: load rows for all grid settings for all folders
		///		False: only load the setting for the Root Folder
		/// </summary>
		public bool LoadByGridType(Guid userId, GridColumn.TypeOfGrid gridType, bool loadForAllBrowserFolders)
		{
			this.Query.Where(
				this.Query.And(
					this.Query.UserId == userId,
					this.Query.GridType == gridType.ToString()));

			// When false, only rows whose CatalogId is null are kept, meaning rows not tied to any
			// catalog.
			if (!loadForAllBrowserFolders)
			{
				this.Query.Where(
					this.Query.And(
						this.Query.CatalogId.IsNull()));
			}

			// Rows come back in ascending FieldOrder.
			this.Query.OrderBy(this.Query.FieldOrder.Ascending);
			return this.Query.Load();
		}

		public bool LoadByGridTypeAndParameter(Guid userId, GridColumn.TypeOfGrid gridType, string catalogId)
		{
			Catalog qCatalog = new Catalog();

			StringBuilder sql = new StringBuilder();

			// Table and column names come from es.Source and the generated ColumnNames constants;
			// only the caller's values go in as parameters. The result has the shape SELECT
			// [settings].* FROM settings INNER JOIN [catalog] ON settings.CatalogId = catalog.Id
			// WHERE the grid type, user and catalog id match, ORDER BY FieldOrder.
			sql.AppendFormat("SELECT [{0}].* FROM {0}", this.es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				qCatalog.es.Source,
				this.es.Source,
				esCatalogGridResultsField.ColumnNames.CatalogId,
				esCatalog.ColumnNames.Id);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @gridType", this.es.Source, CatalogGridResultsField.ColumnNames.GridType);
			sql.AppendFormat("  AND [{0}].[{1}] = @userId", this.es.Source, CatalogGridResultsField.ColumnNames.UserId);
			// The join makes the catalog's Id equal the setting's CatalogId, so this filters by
			// CatalogId. Because the join is inner, settings with a null CatalogId, or with a
			// CatalogId that has no matching catalog, are left out.
			sql.AppendFormat("  AND [{0}].[{1}] = @catalogId", qCatalog.es.Source, esCatalog.ColumnNames.Id);
			sql.AppendFormat(" ORDER BY [{0}].[{1}] ASC", this.es.Source, CatalogGridResultsField.ColumnNames.FieldOrder);

			// Each parameter name is its @ placeholder in the SQL without the @.
			esParameters parameters = new esParameters();
			parameters.Add("userId", userId);
			parameters.Add("gridType", gridType.ToString());
			parameters.Add("catalogId", catalogId);

			return this.Load(esQueryType.Text, sql.ToString(), parameters);
		}

		public CatalogGridResultsFieldCollection()
		{
		}

		#region IEnumerable<CatalogGridResultsField> Members

		IEnumerator<CatalogGridResultsField> IEnumerable<CatalogGridResultsField>.GetEnumerator()
		{
			// Walks the base class's non-generic enumerator; the as cast yields null for any item
			// that is not a CatalogGridResultsField.
			IEnumerable entities = this;
			foreach (object entity in entities)
				yield return entity as CatalogGridResultsField;
		}

		#endregion

		#region Explicit Implementation for IGridResultsFieldCollection

		string IGridResultsFieldCollection<CatalogGridResultsField>.Sort
		{
			get { return base.Sort; }
			set { base.Sort = value; }
		}
		string IGridResultsFieldCollection<CatalogGridResultsField>.Filter
		{
			get { return base.Filter; }
			set { base.Filter = value; }
		}

		#endregion

#pragma warning disable 1591

    public static implicit operator List<CatalogGridResultsField>(CatalogGridResultsFieldCollection coll)
    {
      List<CatalogGridResultsField> list = new List<CatalogGridResultsField>();
      
      // Copies the items into a new list, so adding to or removing from the list leaves the
      // collection's membership unchanged.
      foreach (CatalogGridResultsField emp in (IEnumerable<CatalogGridResultsField>)coll)
        list.Add(emp);
        
      return list;
    }  
#pragma warning restore 1591

		public CatalogGridResultsField AddNew()
		{
		    // Returns null if the base creates an item of another type; CreateEntity below makes
		    // this type.
		    CatalogGridResultsField entity = base.AddNewEntity() as CatalogGridResultsField;

		    return entity;
		}

		public CatalogGridResultsField FindByPrimaryKey(Guid id)
		{
		    return base.FindByPrimaryKey(id) as CatalogGridResultsField;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return CatalogGridResultsFieldMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public CatalogGridResultsFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new CatalogGridResultsFieldQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogGridResultsFieldQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CatalogGridResultsFieldQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Called for each loaded DataRow to wrap it in a typed entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CatalogGridResultsField(row);
		}

		protected override esEntity CreateEntity()
		{
			return new CatalogGridResultsField();
		}
		#endregion

		private CatalogGridResultsFieldQuery query;
	}
}
