// Stand-in for EntitySpaces.Core: a collection of entities over one DataTable, seen through a DataView (Filter, Sort, RowStateFilter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.LoadSave;

namespace EntitySpaces.Core
{
	/// <summary>
	/// The rows of one table, each handed out as an entity (made on first use). Count, the indexer and
	/// enumeration follow the DataView: Filter, Sort and RowStateFilter (current rows by default, so rows
	/// marked deleted drop out until Save deletes them). Save writes every changed row, deletions first,
	/// inside one transaction scope.
	/// </summary>
	[Serializable]
	public abstract class esEntityCollection : IEntityCollection, IEnumerable, IListSource, IDisposable
	{
		private DataTable table;

		/// <summary>The entities made so far (kept for serialization; the map is rebuilt from it).</summary>
		private readonly List<esEntity> entities = new List<esEntity>();

		[NonSerialized]
		private Dictionary<DataRow, esEntity> map;

		[NonSerialized]
		private DataView view;

		private string filter;

		private string sort;

		private DataViewRowState rowStateFilter = DataViewRowState.CurrentRows;

		private esConnection connection;

		[NonSerialized]
		private esEntityCollectionProperties properties;

		private readonly Dictionary<string, object> foreignKeys = new Dictionary<string, object>();

		protected esEntityCollection()
		{
		}

		public esEntityCollectionProperties es
		{
			get
			{
				if (this.properties == null)
					this.properties = new esEntityCollectionProperties(this);
				return this.properties;
			}
		}

		esConnection IEntityCollection.Connection
		{
			get { return this.Connection; }
		}

		protected internal esConnection Connection
		{
			get
			{
				if (this.connection == null)
					this.connection = new esConnection();
				return this.connection;
			}
		}

		/// <summary>Column name to value, set on every entity AddNewEntity makes (the parent's key).</summary>
		public Dictionary<string, object> fks
		{
			get { return this.foreignKeys; }
		}

		protected virtual IMetadata Meta
		{
			get { return null; }
		}

		internal IMetadata Metadata
		{
			get { return this.Meta; }
		}

		#region Overridden by the generated collections

		protected virtual string GetCollectionName()
		{
			return this.GetType().Name;
		}

		public virtual Type GetEntityType()
		{
			return typeof(esEntity);
		}

		/// <summary>Makes a query send its rows to this collection.</summary>
		protected virtual void HookupQuery(esDynamicQuery query)
		{
		}

		protected virtual esDynamicQuery GetDynamicQuery()
		{
			return null;
		}

		protected virtual esEntity CreateEntity()
		{
			return (esEntity)Activator.CreateInstance(this.GetEntityType());
		}

		protected virtual esEntity CreateEntityForCollection(DataRow row)
		{
			return (esEntity)Activator.CreateInstance(this.GetEntityType(), row);
		}

		#endregion

		#region Rows and entities

		private Dictionary<DataRow, esEntity> Map
		{
			get
			{
				if (this.map == null)
				{
					this.map = new Dictionary<DataRow, esEntity>();
					foreach (esEntity entity in this.entities)
					{
						if (entity.Row != null)
							this.map[entity.Row] = entity;
					}
				}
				return this.map;
			}
		}

		private DataView View
		{
			get
			{
				if (this.view == null && this.table != null)
					this.view = new DataView(this.table, this.filter, this.sort, this.rowStateFilter);
				return this.view;
			}
		}

		internal esEntity EntityFor(DataRow row)
		{
			esEntity entity;
			if (!this.Map.TryGetValue(row, out entity))
			{
				entity = this.CreateEntityForCollection(row);
				this.Own(entity, row);
			}
			return entity;
		}

		private void Own(esEntity entity, DataRow row)
		{
			entity.collection = this;
			this.Map[row] = entity;
			this.entities.Add(entity);
		}

		/// <summary>Drops the entity of a row that has left the table.</summary>
		internal void Forget(DataRow row)
		{
			esEntity entity;
			if (this.Map.TryGetValue(row, out entity))
			{
				this.map.Remove(row);
				this.entities.Remove(entity);
			}
		}

		private void EnsureTable()
		{
			if (this.table == null)
			{
				this.table = esEntity.CreateTable(this.Meta);
				this.view = null;
			}
			else
			{
				esEntity.AddMissingColumns(this.table, this.Meta);
			}
		}

		private void AddMissingColumns(DataTable from)
		{
			foreach (DataColumn column in from.Columns)
			{
				if (!this.table.Columns.Contains(column.ColumnName))
					this.table.Columns.Add(column.ColumnName, column.DataType);
			}
		}

		/// <summary>Adds an added row to the table (for an entity's AddNew).</summary>
		internal DataRow NewRow()
		{
			this.EnsureTable();
			DataRow row = this.table.NewRow();
			this.table.Rows.Add(row);
			return row;
		}

		/// <summary>Takes the rows of a loaded table in place of the current ones.</summary>
		protected void PopulateCollection(DataTable table)
		{
			this.table = table;
			this.entities.Clear();
			this.map = null;
			this.view = null;
		}

		/// <summary>Rows the view shows.</summary>
		public int Count
		{
			get { return this.table == null ? 0 : this.View.Count; }
		}

		/// <summary>Rows the table holds, whatever the filters.</summary>
		public int RowCount
		{
			get { return this.table == null ? 0 : this.table.Rows.Count; }
		}

		/// <summary>The collection holds rows.</summary>
		public bool HasData
		{
			get { return this.RowCount > 0; }
		}

		public esEntity this[int index]
		{
			get { return this.EntityFor(this.View[index].Row); }
		}

		/// <summary>A DataView RowFilter expression.</summary>
		public string Filter
		{
			get { return this.filter ?? string.Empty; }
			set
			{
				this.filter = value;
				if (this.view != null)
					this.view.RowFilter = value;
			}
		}

		/// <summary>A DataView Sort expression.</summary>
		public string Sort
		{
			get { return this.sort ?? string.Empty; }
			set
			{
				this.sort = value;
				if (this.view != null)
					this.view.Sort = value;
			}
		}

		public DataViewRowState RowStateFilter
		{
			get { return this.rowStateFilter; }
			set
			{
				this.rowStateFilter = value;
				if (this.view != null)
					this.view.RowStateFilter = value;
			}
		}

		/// <summary>The entities the view shows now (later changes to the rows do not change the walk).</summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			List<esEntity> snapshot = new List<esEntity>();
			if (this.table != null)
			{
				foreach (DataRowView rowView in this.View)
					snapshot.Add(this.EntityFor(rowView.Row));
			}
			return snapshot.GetEnumerator();
		}

		bool IListSource.ContainsListCollection
		{
			get { return false; }
		}

		/// <summary>
		/// For data binding (a ComboBox's DataSource, say): the entities the view shows now, in a list typed by
		/// the entity class, so that DisplayMember and ValueMember find its properties by name.
		/// </summary>
		IList IListSource.GetList()
		{
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(this.GetEntityType()));
			foreach (object entity in (IEnumerable)this)
				list.Add(entity);
			return list;
		}

		/// <summary>A new entity in an added row, with the fks set.</summary>
		public esEntity AddNewEntity()
		{
			esEntity entity = this.CreateEntity();
			entity.collection = this;
			entity.AddNew();
			this.Own(entity, entity.Row);
			foreach (KeyValuePair<string, object> key in this.foreignKeys)
				entity.SetColumn(key.Key, key.Value);
			return entity;
		}

		/// <summary>The entity whose (single-column) primary key has that value, or null.</summary>
		public esEntity FindByPrimaryKey(object key)
		{
			return this.Find(new object[] { key });
		}

		/// <summary>The entity whose two-column primary key has those values, or null.</summary>
		public esEntity FindByPrimaryKey(object key1, object key2)
		{
			return this.Find(new object[] { key1, key2 });
		}

		private esEntity Find(object[] keys)
		{
			if (this.table == null)
				return null;
			List<string> keyColumns = new List<string>();
			foreach (esColumnMetadata column in this.Meta.Columns)
			{
				if (column.IsInPrimaryKey)
					keyColumns.Add(column.Name);
			}
			if (keyColumns.Count != keys.Length)
				throw new ArgumentException("The primary key has " + keyColumns.Count + " column(s).");

			foreach (DataRow row in this.table.Rows)
			{
				if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
					continue;
				bool match = true;
				for (int i = 0; i < keys.Length && match; i++)
					match = row.Table.Columns.Contains(keyColumns[i]) && esEntity.SameValue(row[keyColumns[i]], keys[i] ?? DBNull.Value);
				if (match)
					return this.EntityFor(row);
			}
			return null;
		}

		/// <summary>Moves an entity (out of its own table or another collection) into this collection, keeping its row state.</summary>
		public esEntity AttachEntity(esEntity entity)
		{
			if (entity.collection != null && entity.collection != this)
				entity.collection.DetachEntity(entity);
			DataRow source = entity.Row;

			this.EnsureTable();
			this.AddMissingColumns(source.Table);
			this.table.ImportRow(source);
			DataRow imported = this.table.Rows[this.table.Rows.Count - 1];
			entity.Bind(this.table, imported);
			this.Own(entity, imported);
			return entity;
		}

		/// <summary>Takes an entity out of this collection into a table of its own, keeping its row state.</summary>
		public esEntity DetachEntity(esEntity entity)
		{
			DataRow row = entity.Row;
			DataTable own = this.table.Clone();
			own.ImportRow(row);
			this.Forget(row);
			this.table.Rows.Remove(row);
			entity.Bind(own, own.Rows[0]);
			entity.collection = null;
			return entity;
		}

		/// <summary>Adds copies of the other collection's rows (with their states) to this one.</summary>
		protected void Combine(esEntityCollection collection)
		{
			if (collection.table == null)
				return;
			this.EnsureTable();
			this.AddMissingColumns(collection.table);
			foreach (DataRow row in collection.table.Rows)
				this.table.ImportRow(row);
		}

		/// <summary>Marks every row deleted (added rows are dropped); Save then deletes them.</summary>
		public void MarkAllAsDeleted()
		{
			if (this.table == null)
				return;
			foreach (DataRow row in new List<DataRow>(this.Rows()))
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				if (row.RowState == DataRowState.Added)
					this.Forget(row);
				row.Delete();
			}
		}

		private IEnumerable<DataRow> Rows()
		{
			foreach (DataRow row in this.table.Rows)
				yield return row;
		}

		#endregion

		#region Loading

		/// <summary>Runs SQL text or a stored procedure and takes its rows; true when there are any.</summary>
		protected bool Load(esQueryType queryType, string query, esParameters parameters)
		{
			this.PopulateCollection(esDataProvider.FillDataTable(this.Connection, queryType, query, parameters));
			return this.RowCount > 0;
		}

		protected bool Load(esQueryType queryType, string query)
		{
			return this.Load(queryType, query, null);
		}

		/// <summary>Loads every row of the table.</summary>
		public virtual bool LoadAll()
		{
			return this.LoadAll(this.Connection.SqlAccessType);
		}

		public virtual bool LoadAll(esSqlAccessType sqlAccessType)
		{
			this.PopulateCollection(esDataProvider.LoadAll(this.Connection, this.Meta, sqlAccessType));
			return this.RowCount > 0;
		}

		public object ExecuteScalar(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.ExecuteScalar(this.Connection, queryType, query, parameters);
		}

		public object ExecuteScalar(esQueryType queryType, string query)
		{
			return this.ExecuteScalar(queryType, query, null);
		}

		public int ExecuteNonQuery(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.ExecuteNonQuery(this.Connection, queryType, query, parameters);
		}

		public int ExecuteNonQuery(esQueryType queryType, string query)
		{
			return this.ExecuteNonQuery(queryType, query, null);
		}

		#endregion

		#region Saving

		/// <summary>Writes every changed row (and the children registered with its entity) in one transaction.</summary>
		public virtual void Save()
		{
			this.Save(this.Connection.SqlAccessType);
		}

		public virtual void Save(esSqlAccessType sqlAccessType)
		{
			using (esTransactionScope scope = new esTransactionScope())
			{
				this.SaveGraph(new esSaveContext(sqlAccessType));
				scope.Complete();
			}
		}

		internal void SaveGraph(esSaveContext context)
		{
			if (!context.Enter(this) || this.table == null)
				return;

			List<DataRow> rows = new List<DataRow>(this.Rows());
			foreach (DataRow row in rows)
			{
				if (row.RowState == DataRowState.Deleted)
					this.EntityFor(row).SaveGraph(context);
			}
			foreach (DataRow row in rows)
			{
				if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
					continue;
				if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified || this.Map.ContainsKey(row))
					this.EntityFor(row).SaveGraph(context);
			}
		}

		/// <summary>Saves, then forgets the rows.</summary>
		public void SaveAndDiscard()
		{
			this.Save();
			this.PopulateCollection(null);
		}

		public void Dispose()
		{
			if (this.view != null)
				this.view.Dispose();
			if (this.table != null)
				this.table.Dispose();
			this.PopulateCollection(null);
		}

		#endregion
	}

	/// <summary>The collection's names and connection (collection.es).</summary>
	public class esEntityCollectionProperties
	{
		private readonly esEntityCollection collection;

		internal esEntityCollectionProperties(esEntityCollection collection)
		{
			this.collection = collection;
		}

		public esConnection Connection
		{
			get { return this.collection.Connection; }
		}

		/// <summary>The table or view the collection loads from.</summary>
		public string Source
		{
			get { return this.collection.Metadata.GetProviderMetadata(this.collection.Connection.ProviderMetadataKey).Source; }
		}
	}
}
