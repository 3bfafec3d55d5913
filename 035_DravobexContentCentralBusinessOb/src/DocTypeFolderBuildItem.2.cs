/*
 * Maps the DocTypeFolderBuildItem table, which has seven columns, to EntitySpaces objects. The
 * collection and the single entity each wire a query to their own connection and receive its
 * results through a load delegate. The entity exposes typed nullable properties that raise
 * PropertyChanged only when the base setter reports a change, and an esStrings view that converts
 * every column to and from text. SetProperty routes values by name, either through that text view
 * or through a typed cast. The query class and the metadata singleton supply the column names,
 * types, defaults and stored procedure names. The singleton is built once when the metadata type
 * initializes.
 */
using System;
using System.Data;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFolderBuildItemCollection : esEntityCollection
	{
		/// <summary>
		/// Base collection for the table; concrete subclasses add the rest.
		/// </summary>
		public esDocTypeFolderBuildItemCollection() : base()
		{
		}
		
		protected override string GetCollectionName()
		{
		    return "DocTypeFolderBuildItemCollection";
		}
		
		/// <summary>
		/// The query shares the collection's connection, and its load callback fills this
		/// collection, so a query must be hooked up before it is loaded.
		/// </summary>
		protected void InitQuery(esDocTypeFolderBuildItemQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
		    query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when the loaded table produced at least one row; an empty result
		/// yields false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
		    return this.RowCount > 0;
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esDocTypeFolderBuildItemQuery; for any other type the "as" cast
			// passes null, and InitQuery then fails when it dereferences it.
			this.InitQuery(query as esDocTypeFolderBuildItemQuery);
		}

		#region Array Accessor
		
		public new DocTypeFolderBuildItem this[int index]
		{
			get
			{
				// The "as" cast returns null rather than throwing when an element is not a
				// DocTypeFolderBuildItem.
				return base[index] as DocTypeFolderBuildItem;
			}
		}
		#endregion
		
		#region Insert, Attach, Combine, Detach Methods
		
		public virtual DocTypeFolderBuildItem DetachEntity(DocTypeFolderBuildItem entity)
		{
			return base.DetachEntity(entity) as DocTypeFolderBuildItem;
		}
		
		public virtual DocTypeFolderBuildItem AttachEntity(DocTypeFolderBuildItem entity)
		{
			return base.AttachEntity(entity) as DocTypeFolderBuildItem;
		}
		
		/// <summary>
		/// Delegates to the base Combine, narrowing the parameter to this table's collection type.
		/// </summary>
		public virtual void Combine(DocTypeFolderBuildItemCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
	
		#region GetEntityType
		public override Type GetEntityType()
		{
			return typeof(DocTypeFolderBuildItem);
		}
		#endregion
	}

	/// <summary>
	/// Single-row entity base for the table: typed properties, loading by key and change
	/// notification.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFolderBuildItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
				
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic dereferences the result, so the dynamic SQL
		/// path needs a subclass that overrides this to return a real query.
		/// </summary>
		virtual protected esDocTypeFolderBuildItemQuery GetDynamicQuery()
		{
			return null;
		}
			
		public esDocTypeFolderBuildItem()
		{
		}
		
		public esDocTypeFolderBuildItem(DataRow row) : base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <remarks>You may also override LoadByPrimaryKey in its partial class to provide additional functionality</remarks>
		/// <param name="id"></param>
		/// <returns>Returns true upon success, false upon failure.</returns>
		virtual public bool LoadByPrimaryKey(Guid id)
		{
			// Any access type other than DynamicSQL, such as stored procedures, takes the stored
			// procedure path.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <remarks>You may also override LoadByPrimaryKey in its partial class to provide additional functionality</remarks>
		/// <param name="sqlAccessType">The runtime <see cref="EntitySpaces.Interfaces.esSqlAccessType" /> you want to override with.</param>
		/// <param name="id"></param>		
		/// <returns>Returns true upon success, false upon failure.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
		{
			// Chooses the path from the argument instead of the connection setting, with the same
			// rule: only DynamicSQL goes dynamic.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(Guid id)
		{
			// The filter compares the Id query item with the key. Load then runs through
			// OnQueryLoaded, which throws if more than one row comes back.
			esDocTypeFolderBuildItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			// The parameter is named "Id" to match the column; the procedure name comes from
			// es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		/// <summary>
		/// Marked NonSerialized, so the field is null after deserialization; the str getter
		/// recreates it on demand.
		/// </summary>
		[NonSerialized]
		private esDocTypeFolderBuildItem.esStrings esstrings;

		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Each key is cast to string by the foreach, so a non-string key throws
			// InvalidCastException. Values are applied in the dictionary's enumeration order.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creates a row when the entity has none, so the column writes below always have a
			// target.
			if (this.Row == null) { this.AddNew(); }

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings text view, which parses them.
				// For example, "42" for ItemOrder becomes 42, "" becomes null, and for the Guid
				// columns the text must be in a form System.Guid accepts, otherwise the Guid
				// constructor throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ItemType": this.str.ItemType = (string)value; break;
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
						case "ItemText": this.str.ItemText = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						case "NumFieldSubfolderChars": this.str.NumFieldSubfolderChars = (string)value; break;
					}
				}
				else
				{
					// Typed values are assigned only when the runtime type name matches exactly. A
					// long 5 for ItemOrder fails the System.Int32 check and changes nothing.
					// ItemType and ItemText values that are not strings fall to the default case
					// and are also ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "NumFieldSubfolderChars":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.NumFieldSubfolderChars = (System.Int32?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				// A name found in neither the metadata nor the row's table throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		virtual public Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true; a false result
				// raises nothing.
				if(base.SetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.Id, value))
				{
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.Id));
				  }
				}
			}
		}
		
		virtual public string ItemType
		{
			get
			{
				return base.GetSystemString(DocTypeFolderBuildItemMetadata.ColumnNames.ItemType);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFolderBuildItemMetadata.ColumnNames.ItemType, value))
				{
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.ItemType));
				  }
				}
			}
		}
		
		virtual public Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				// When the key changes, the cached DocTypeField tied to the old key is dropped,
				// and a change is signalled for the related property before the one for
				// DocTypeFieldId itself.
				if(base.SetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.DocTypeFieldId));
				  }
				}
			}
		}
		
		virtual public string ItemText
		{
			get
			{
				return base.GetSystemString(DocTypeFolderBuildItemMetadata.ColumnNames.ItemText);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFolderBuildItemMetadata.ColumnNames.ItemText, value))
				{
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.ItemText));
				  }
				}
			}
		}
		
		virtual public int? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeFolderBuildItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFolderBuildItemMetadata.ColumnNames.ItemOrder, value))
				{
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.ItemOrder));
				  }
				}
			}
		}
		
		virtual public Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				// Same rule as DocTypeFieldId: the cached DocType is dropped and its property
				// change is raised first.
				if(base.SetSystemGuid(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.DocTypeId));
				  }
				}
			}
		}
		
		/// <summary>
		/// Column at ordinal 6. It is nullable and defaults to 0 in the metadata.
		/// </summary>
		virtual public int? NumFieldSubfolderChars
		{
			get
			{
				return base.GetSystemInt32(DocTypeFolderBuildItemMetadata.ColumnNames.NumFieldSubfolderChars);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFolderBuildItemMetadata.ColumnNames.NumFieldSubfolderChars, value))
				{
				  if(this.PropertyChanged != null)
				  {
				    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocTypeFolderBuildItemMetadata.PropertyNames.NumFieldSubfolderChars));
				  }
				}
			}
		}
				
		/// <summary>
		/// Cached related DocType for DocTypeId, cleared whenever DocTypeId changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;
	
		/// <summary>
		/// Cached related DocTypeField for DocTypeFieldId, cleared whenever DocTypeFieldId changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		
		[BrowsableAttribute( false )]
		public esDocTypeFolderBuildItem.esStrings str
		{
			get
			{
				// Creates the text view lazily on first use and keeps it for later reads,
				// including after deserialization has left the field null.
				if (esstrings == null)
				{
					esstrings = new esDocTypeFolderBuildItem.esStrings(this);
				}
				return esstrings;
			}
		}
		
		#region Query Logic
		protected void InitQuery(esDocTypeFolderBuildItemQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
		    // Shares this entity's connection with the query and routes the loaded table into
		    // OnQueryLoaded.
		    query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a result with two rows
			// still fills the entity and then throws.
			bool val = this.PopulateEntity(table);
		    
		    if (this.RowCount > 1)
		    {
		        throw new Exception("esDocTypeFolderBuildItem can only hold one record of data");
		    }
		    
		    return val;
		}
		#endregion

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFolderBuildItem entity)
			{
				this.entity = entity;
			}
			
			#region Protected Methods
			
			Dravobex.ContentCentral.BusinessObjects.esDocTypeFolderBuildItem entity;
			#endregion
		
			#region Properties

			
			public string Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on the boxed Guid uses the default Guid format, 32 hex
					// digits in hyphenated groups.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// A non-empty string is passed to the Guid constructor, which throws
					// FormatException for text it cannot parse.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
						entity.Id = new System.Guid(value);
				}
			}

			
			public string ItemType
			{
				get
				{
					System.String data = entity.ItemType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ItemType = null;
					else 
						entity.ItemType = System.Convert.ToString(value);
				}
			}

			
			public string DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeFieldId = null;
					else 
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}

			
			public string ItemText
			{
				get
				{
					System.String data = entity.ItemText;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ItemText = null;
					else 
						entity.ItemText = System.Convert.ToString(value);
				}
			}

			
			public string ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for text such as "abc" and
					// OverflowException for "3000000000", which exceeds Int32.MaxValue.
					if(value == null || value.Length == 0) 
						entity.ItemOrder = null;
					else 
						entity.ItemOrder = System.Convert.ToInt32(value);
				}
			}

			
			public string DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else 
						entity.DocTypeId = new System.Guid(value);
				}
			}

			
			public string NumFieldSubfolderChars
			{
				get
				{
					System.Int32? data = entity.NumFieldSubfolderChars;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Parsed like ItemOrder: "8" becomes 8, "" becomes null, and non-numeric text
					// throws.
					if(value == null || value.Length == 0) 
						entity.NumFieldSubfolderChars = null;
					else 
						entity.NumFieldSubfolderChars = System.Convert.ToInt32(value);
				}
			}
			

			#endregion
		}
	}

	/// <summary>
	/// Query base class; each property returns a new query item for one column, used in filters
	/// such as the Id comparison in LoadByPrimaryKeyDynamic.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFolderBuildItemQuery : esDynamicQuery
	{		
		override protected IMetadata Meta
		{
			// All queries of this type share the single metadata instance built during type
			// initialization.
			get{ return DocTypeFolderBuildItemMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem ItemType
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.ItemType, esSystemType.String); }
		}
		
		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		}
		
		public esQueryItem ItemText
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.ItemText, esSystemType.String); }
		}
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		}
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}
		
		public esQueryItem NumFieldSubfolderChars
		{
			// Adds the seventh column, NumFieldSubfolderChars, typed as Int32.
			get { return new esQueryItem(this, DocTypeFolderBuildItemMetadata.ColumnNames.NumFieldSubfolderChars, esSystemType.Int32); }
		}
		
	}
	
	[Serializable]
	public class DocTypeFolderBuildItemMetadata : esMetadata, IMetadata
	{
		#region Protected Constructors
			
		/// <summary>
		/// Registers seven columns at ordinals 0 to 6; they must stay in step with the type map in
		/// esDefault and the entity's property names.
		/// </summary>
		protected DocTypeFolderBuildItemMetadata()
		{		
			
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			// Id is the only primary key column, and the database default supplies its value when
			// none is set.
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.ItemType, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.ItemType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			// DocTypeFieldId is nullable with no default.
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeFieldId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.ItemText, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.ItemText;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.ItemOrder, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			// DocTypeId has no default and is not marked nullable here.
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			// NumFieldSubfolderChars is both defaulted to 0 and nullable.
			c = new esColumnMetadata(DocTypeFolderBuildItemMetadata.ColumnNames.NumFieldSubfolderChars, 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeFolderBuildItemMetadata.PropertyNames.NumFieldSubfolderChars;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			c.IsNullable = true;
			_columns.Add(c);
						
		}
		#endregion
		
		static public DocTypeFolderBuildItemMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ItemType = "ItemType";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string ItemText = "ItemText";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
			public const string NumFieldSubfolderChars = "NumFieldSubfolderChars";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ItemType = "ItemType";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string ItemText = "ItemText";
			public const string ItemOrder = "ItemOrder";
			public const string DocTypeId = "DocTypeId";
			public const string NumFieldSubfolderChars = "NumFieldSubfolderChars";
		}
		#endregion		

		#region StaticMembers
		/// <summary>
		/// Runs the registration during type initialization. meta and mapDelegates have no
		/// initializers, so the values set here are not overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFolderBuildItemMetadata))
			{
				if(DocTypeFolderBuildItemMetadata.mapDelegates == null)
				{
					DocTypeFolderBuildItemMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFolderBuildItemMetadata.meta == null)
				{
					DocTypeFolderBuildItemMetadata.meta = new DocTypeFolderBuildItemMetadata();
				}
				
				// Registers the builder under "esDefault" and calls it once to build the provider
				// map eagerly. A second Add with the same key would throw ArgumentException.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call and stores it under "esDefault"; later calls
			// return the stored map.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
					
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("ItemType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("ItemText", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				// Type map for the seventh column, mapping the database int type to System.Int32.
				meta.AddTypeMap("NumFieldSubfolderChars", new esTypeMap("int", "System.Int32"));			
				
			
				
				// Reads and writes both target the DocTypeFolderBuildItem table.
				meta.Source = "DocTypeFolderBuildItem";
				meta.Destination = "DocTypeFolderBuildItem";
				
				// Stored procedure names used for insert, update, delete, load-all and load-by-key
				// operations.
				meta.spInsert = "proc_DocTypeFolderBuildItemInsert";			
				meta.spUpdate = "proc_DocTypeFolderBuildItemUpdate";		
				meta.spDelete = "proc_DocTypeFolderBuildItemDelete";
				meta.spLoadAll = "proc_DocTypeFolderBuildItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFolderBuildItemLoadByPrimaryKey";
				
		
				_providerMetadataMaps["esDefault"] = meta;	
			}
			
			return _providerMetadataMaps["esDefault"];
		}

		static private DocTypeFolderBuildItemMetadata meta;
		#endregion

		protected static Dictionary<string, MapToMeta> mapDelegates;
    
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            // Only "esDefault" is registered, so any other name makes the Dictionary indexer throw
            // KeyNotFoundException.
            MapToMeta mapMethod = mapDelegates[mapName];
            
            if (mapMethod != null)
            {
                return mapMethod(mapName);
            }
            else
            {
                return null;
            }
        }
		
	}

}
