// Stand-in for EntitySpaces.Core: one row of a table, read and written through typed accessors and saved by its row state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.LoadSave;

namespace EntitySpaces.Core
{
	/// <summary>
	/// An entity holds one DataRow: of its own table, or of its collection's table. Save writes the row
	/// by its state (INSERT, UPDATE or DELETE) inside a transaction scope, after the parents registered
	/// with SetPreSave and before the children registered with SetPostSave/SetPostOneSave (children
	/// first when the row is deleted).
	/// </summary>
	[Serializable]
	public abstract class esEntity : IEntity
	{
		private DataTable table;

		[NonSerialized]
		private DataRow row;

		/// <summary>The row's index in the table, kept for serialization (DataRow is not serializable).</summary>
		private int rowIndex = -1;

		internal esEntityCollection collection;

		private esConnection connection;

		[NonSerialized]
		private esEntityProperties properties;

		private Dictionary<string, object> preSaves;

		private Dictionary<string, object> postSaves;

		private Dictionary<string, object> postOneSaves;

		protected esEntity()
		{
		}

		protected esEntity(DataRow row)
		{
			this.Bind(row.Table, row);
		}

		internal void Bind(DataTable table, DataRow row)
		{
			this.table = table;
			this.row = row;
			this.rowIndex = -1;
		}

		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			this.rowIndex = this.row == null || this.table == null ? -1 : this.table.Rows.IndexOf(this.row);
		}

		public esEntityProperties es
		{
			get
			{
				if (this.properties == null)
					this.properties = new esEntityProperties(this);
				return this.properties;
			}
		}

		esConnection IEntity.Connection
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

		/// <summary>The entity's row, or null before AddNew or a load that found a row.</summary>
		public DataRow Row
		{
			get
			{
				if (this.row == null && this.rowIndex >= 0 && this.table != null && this.rowIndex < this.table.Rows.Count)
				{
					this.row = this.table.Rows[this.rowIndex];
					this.rowIndex = -1;
				}
				return this.row;
			}
		}

		/// <summary>Rows the entity's own table holds (1 for an entity of a collection).</summary>
		public int RowCount
		{
			get
			{
				if (this.collection != null)
					return this.Row == null ? 0 : 1;
				return this.table == null ? 0 : this.table.Rows.Count;
			}
		}

		protected virtual IMetadata Meta
		{
			get { return null; }
		}

		internal IMetadata Metadata
		{
			get { return this.Meta; }
		}

		#region Rows

		/// <summary>Starts a new row (state Added) with every column of the metadata.</summary>
		public virtual void AddNew()
		{
			if (this.collection != null)
			{
				this.row = this.collection.NewRow();
				return;
			}

			if (this.table == null)
				this.table = CreateTable(this.Meta);
			else
			{
				AddMissingColumns(this.table, this.Meta);
				this.table.Rows.Clear();
			}
			this.row = this.table.NewRow();
			this.table.Rows.Add(this.row);
		}

		/// <summary>Marks the row deleted; Save then deletes it (an added row is just dropped).</summary>
		public virtual void MarkAsDeleted()
		{
			DataRow current = this.Row;
			if (current != null && current.RowState != DataRowState.Deleted && current.RowState != DataRowState.Detached)
				current.Delete();
		}

		/// <summary>Puts the row back as it was loaded (an added row is dropped).</summary>
		public virtual void RejectChanges()
		{
			DataRow current = this.Row;
			if (current != null && current.RowState != DataRowState.Detached)
				current.RejectChanges();
		}

		/// <summary>Forgets the entity's data.</summary>
		protected virtual void ClearData()
		{
			if (this.collection == null)
				this.table = null;
			this.row = null;
			this.rowIndex = -1;
		}

		/// <summary>Takes the first row of a loaded table; true when there is one.</summary>
		protected bool PopulateEntity(DataTable table)
		{
			this.table = table;
			this.collection = null;
			this.row = table.Rows.Count > 0 ? table.Rows[0] : null;
			this.rowIndex = -1;
			return this.row != null;
		}

		internal static DataTable CreateTable(IMetadata meta)
		{
			DataTable table = new DataTable();
			AddMissingColumns(table, meta);
			return table;
		}

		internal static void AddMissingColumns(DataTable table, IMetadata meta)
		{
			if (meta == null)
				return;
			foreach (esColumnMetadata column in meta.Columns)
			{
				if (!table.Columns.Contains(column.Name))
					table.Columns.Add(column.Name, column.Type);
			}
		}

		#endregion

		#region Column access

		private object GetValue(string columnName)
		{
			DataRow current = this.Row;
			if (current == null || current.RowState == DataRowState.Detached || !current.Table.Columns.Contains(columnName))
				return null;
			object value = current.RowState == DataRowState.Deleted ? current[columnName, DataRowVersion.Original] : current[columnName];
			return value == DBNull.Value ? null : value;
		}

		/// <summary>Sets a column (adding it to the row's table if missing); true when the value changed.</summary>
		private bool SetValue(string columnName, object value)
		{
			if (this.Row == null)
				this.AddNew();
			DataRow current = this.Row;
			if (!current.Table.Columns.Contains(columnName))
			{
				esColumnMetadata column = this.Meta == null ? null : this.Meta.Columns.FindByColumnName(columnName);
				current.Table.Columns.Add(columnName, column != null ? column.Type : (value == null ? typeof(object) : value.GetType()));
			}

			object newValue = value ?? DBNull.Value;
			if (SameValue(current[columnName], newValue))
				return false;
			current[columnName] = newValue;
			return true;
		}

		internal static bool SameValue(object a, object b)
		{
			byte[] bytesA = a as byte[];
			byte[] bytesB = b as byte[];
			if (bytesA != null && bytesB != null)
			{
				if (bytesA.Length != bytesB.Length)
					return false;
				for (int i = 0; i < bytesA.Length; i++)
				{
					if (bytesA[i] != bytesB[i])
						return false;
				}
				return true;
			}
			return object.Equals(a, b);
		}

		/// <summary>The column's value as stored (DBNull for NULL), or null when the row lacks the column.</summary>
		public object GetColumn(string columnName)
		{
			DataRow current = this.Row;
			if (current == null || current.RowState == DataRowState.Detached || !current.Table.Columns.Contains(columnName))
				return null;
			return current.RowState == DataRowState.Deleted ? current[columnName, DataRowVersion.Original] : current[columnName];
		}

		/// <summary>The value of the "SpecialBinder" column that some queries add to the table's own columns.</summary>
		public object SpecialBinder
		{
			get { return this.GetColumn("SpecialBinder"); }
		}

		public void SetColumn(string columnName, object value)
		{
			this.SetValue(columnName, value == DBNull.Value ? null : value);
		}

		/// <summary>The column's value in that version of the row (Original: as loaded), or null when there is none.</summary>
		public object GetOriginalColumnValue(string columnName, DataRowVersion version)
		{
			DataRow current = this.Row;
			if (current == null || !current.Table.Columns.Contains(columnName) || !current.HasVersion(version))
				return null;
			return current[columnName, version];
		}

		protected Guid? GetSystemGuid(string columnName)
		{
			object value = this.GetValue(columnName);
			if (value == null)
				return null;
			return value is Guid ? (Guid)value : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		protected string GetSystemString(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected bool? GetSystemBoolean(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		protected short? GetSystemInt16(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (short?)null : Convert.ToInt16(value, CultureInfo.InvariantCulture);
		}

		protected int? GetSystemInt32(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		protected long? GetSystemInt64(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		protected decimal? GetSystemDecimal(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (decimal?)null : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		protected DateTime? GetSystemDateTime(string columnName)
		{
			object value = this.GetValue(columnName);
			return value == null ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
		}

		protected byte[] GetSystemByteArray(string columnName)
		{
			return (byte[])this.GetValue(columnName);
		}

		protected bool SetSystemGuid(string columnName, Guid? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemString(string columnName, string value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemBoolean(string columnName, bool? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemInt16(string columnName, short? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemInt32(string columnName, int? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemInt64(string columnName, long? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemDecimal(string columnName, decimal? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemDateTime(string columnName, DateTime? value)
		{
			return this.SetValue(columnName, value);
		}

		protected bool SetSystemByteArray(string columnName, byte[] value)
		{
			return this.SetValue(columnName, value);
		}

		/// <summary>Sets a property by name (overridden by the generated entities with their typed properties).</summary>
		public virtual void SetProperty(string name, object value)
		{
			this.SetColumn(name, value);
		}

		public virtual void SetProperties(IDictionary values)
		{
			foreach (string name in values.Keys)
				this.SetProperty(name, values[name]);
		}

		/// <summary>The child entity and collection properties (overridden by the generated entities).</summary>
		protected virtual List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			return new List<esPropertyDescriptor>();
		}

		/// <summary>Extra bindable properties beside the columns.</summary>
		protected virtual List<esPropertyDescriptor> GetLocalBindingProperties()
		{
			return new List<esPropertyDescriptor>();
		}

		#endregion

		#region Raw SQL

		/// <summary>Runs SQL text or a stored procedure and takes the first row it returns; true when there is one.</summary>
		protected bool Load(esQueryType queryType, string query, esParameters parameters)
		{
			return this.PopulateEntity(esDataProvider.FillDataTable(this.Connection, queryType, query, parameters));
		}

		protected bool Load(esQueryType queryType, string query)
		{
			return this.Load(queryType, query, null);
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

		#region Save

		/// <summary>Registers a parent to save before this entity (its key is then copied by ApplyPreSaveKeys).</summary>
		protected void SetPreSave(string name, object item)
		{
			Register(ref this.preSaves, name, item);
		}

		protected void RemovePreSave(string name)
		{
			Unregister(this.preSaves, name);
		}

		/// <summary>Registers a child collection to save after this entity (its keys are set by ApplyPostSaveKeys).</summary>
		protected void SetPostSave(string name, object item)
		{
			Register(ref this.postSaves, name, item);
		}

		protected void RemovePostSave(string name)
		{
			Unregister(this.postSaves, name);
		}

		/// <summary>Registers a one-to-one child to save after this entity (its key is set by ApplyPostOneSaveKeys).</summary>
		protected void SetPostOneSave(string name, object item)
		{
			Register(ref this.postOneSaves, name, item);
		}

		protected void RemovePostOneSave(string name)
		{
			Unregister(this.postOneSaves, name);
		}

		private static void Register(ref Dictionary<string, object> items, string name, object item)
		{
			if (items == null)
				items = new Dictionary<string, object>();
			items[name] = item;
		}

		private static void Unregister(Dictionary<string, object> items, string name)
		{
			if (items != null)
				items.Remove(name);
		}

		/// <summary>Copies the keys of the SetPreSave parents into this row.</summary>
		protected virtual void ApplyPreSaveKeys()
		{
		}

		/// <summary>Copies this row's key into the added rows of the SetPostSave children.</summary>
		protected virtual void ApplyPostSaveKeys()
		{
		}

		/// <summary>Copies this row's key into the SetPostOneSave children.</summary>
		protected virtual void ApplyPostOneSaveKeys()
		{
		}

		protected virtual void ApplyPreSaveKeys(IDictionary keys)
		{
		}

		protected virtual void ApplyPostSaveKeys(IDictionary keys)
		{
		}

		/// <summary>Saves the entity and the parents and children registered with it, in one transaction.</summary>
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
			if (!context.Enter(this))
				return;

			DataRow current = this.Row;
			bool deleting = current != null && current.RowState == DataRowState.Deleted;
			if (deleting)
			{
				SaveAll(this.postSaves, context);
				SaveAll(this.postOneSaves, context);
				this.SaveRow(context);
				return;
			}

			SaveAll(this.preSaves, context);
			this.ApplyPreSaveKeys();
			this.SaveRow(context);
			this.ApplyPostSaveKeys();
			SaveAll(this.postSaves, context);
			this.ApplyPostOneSaveKeys();
			SaveAll(this.postOneSaves, context);
		}

		private static void SaveAll(Dictionary<string, object> items, esSaveContext context)
		{
			if (items == null)
				return;
			foreach (object item in new List<object>(items.Values))
			{
				esEntity entity = item as esEntity;
				if (entity != null)
				{
					entity.SaveGraph(context);
					continue;
				}
				esEntityCollection collection = item as esEntityCollection;
				if (collection != null)
					collection.SaveGraph(context);
			}
		}

		/// <summary>
		/// Writes the row by its state and accepts it. A deleted row of a collection leaves the collection;
		/// a deleted entity of its own keeps reporting Deleted (its values stay readable).
		/// </summary>
		private void SaveRow(esSaveContext context)
		{
			DataRow current = this.Row;
			if (current == null)
				return;

			switch (current.RowState)
			{
				case DataRowState.Added:
				case DataRowState.Modified:
					esDataProvider.SaveRow(this.Connection, this.Meta, current, context.SqlAccessType);
					current.AcceptChanges();
					break;
				case DataRowState.Deleted:
					esDataProvider.SaveRow(this.Connection, this.Meta, current, context.SqlAccessType);
					if (this.collection != null)
					{
						this.collection.Forget(current);
						current.AcceptChanges();
						this.row = null;
						this.collection = null;
					}
					break;
			}
		}

		#endregion
	}

	/// <summary>The entity's state and names (entity.es).</summary>
	public class esEntityProperties
	{
		private readonly esEntity entity;

		internal esEntityProperties(esEntity entity)
		{
			this.entity = entity;
		}

		public esConnection Connection
		{
			get { return this.entity.Connection; }
		}

		public IMetadata Meta
		{
			get { return this.entity.Metadata; }
		}

		/// <summary>The state of the row (Detached without one).</summary>
		public DataRowState RowState
		{
			get
			{
				DataRow row = this.entity.Row;
				return row == null ? DataRowState.Detached : row.RowState;
			}
		}

		public bool IsAdded
		{
			get { return this.RowState == DataRowState.Added; }
		}

		public bool IsDeleted
		{
			get { return this.RowState == DataRowState.Deleted; }
		}

		/// <summary>The row has changes Save would write.</summary>
		public bool IsDirty
		{
			get
			{
				DataRowState state = this.RowState;
				return state == DataRowState.Added || state == DataRowState.Modified || state == DataRowState.Deleted;
			}
		}

		/// <summary>The entity has a row (added or loaded).</summary>
		public bool HasData
		{
			get
			{
				DataRow row = this.entity.Row;
				return row != null && row.RowState != DataRowState.Detached;
			}
		}

		private esProviderSpecificMetadata Map
		{
			get { return this.entity.Metadata.GetProviderMetadata(this.entity.Connection.ProviderMetadataKey); }
		}

		/// <summary>The table or view the entity loads from.</summary>
		public string Source
		{
			get { return this.Map.Source; }
		}

		public string spLoadByPrimaryKey
		{
			get { return this.Map.spLoadByPrimaryKey; }
		}
	}
}
