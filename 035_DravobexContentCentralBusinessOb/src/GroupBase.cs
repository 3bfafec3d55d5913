/*
 * Maps the Group table (Id, Name, Description, CreatedUtc) to EntitySpaces objects.
 * esGroupCollection and esGroup load rows through esGroupQuery, wiring its load callback to their
 * own OnQueryLoaded, while GroupMetadata supplies columns, defaults, SQL Server type names and
 * stored procedure names. esGroup offers typed properties that raise change notifications, a
 * string view (str) that converts text to and from those types, and SetProperty, which routes
 * loosely typed values through one of the two. A load by key goes through either a dynamic query
 * or the stored procedure named in the metadata, depending on the connection's access type.
 * GroupMetadata is created once during static initialization and shared through Meta().
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esGroupCollection

	/// <summary>
	/// Abstract collection of Group rows; the typed helpers below cast base results to Group or
	/// accept GroupCollection.
	/// </summary>
	[Serializable]
	abstract public class esGroupCollection : esEntityCollection
	{
		public esGroupCollection() : base()
		{
		}
		
		#region Overrides
		protected override string GetCollectionName() { return "GroupCollection"; }
		#endregion
        
		#region .Query Methods

		/// <summary>
		/// Points the query's load callback at this collection and gives the query the collection's
		/// connection, so loaded rows land here and run on that connection.
		/// </summary>
		protected void InitQuery(esGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		#pragma warning disable 1591
	
		/// <summary>
		/// Fills the collection from the loaded table and reports whether at least one row came
		/// back; an empty result gives false, not an exception.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		#pragma warning restore 1591
	   	
		/// <summary>
		/// The query must be an esGroupQuery: any other type becomes null through as, and InitQuery
		/// then throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esGroupQuery);
		}
		#endregion
		
			
		#region Casting Helpers - To and Detach    
		/// <summary>
		/// The base result is cast with as, so anything that is not a Group comes back as null.
		/// </summary>
		public virtual Group DetachEntity(Group entity)
		{
			return base.DetachEntity(entity) as Group;
		}
			
		public virtual Group AttachEntity(Group entity)
		{
			return base.AttachEntity(entity) as Group;
		}
		
		public virtual void Combine(GroupCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer with a Group-typed one; an item of another type yields null.
		/// </summary>
		new public Group this[int index]
		{
			get { return base[index] as Group; }
		}
		
		override public System.Type GetEntityType()
		{
			return typeof(Group);
		}
		#endregion
	}
	#endregion

	#region esGroup

	[Serializable]
	abstract public class esGroup : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : GroupMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a subclass must
		/// override this method before the dynamic-SQL load path can work.
		/// </summary>
		virtual protected esGroupQuery GetDynamicQuery()
		{
		   return null;
		}

		#region Constructors
		public esGroup()
		{
		}
			
		public esGroup(DataRow row)
			: base(row)
		{
		}
		#endregion

		#region LoadBy_Primary_Key

		/// <summary>
		/// Chooses the load path from the entity's connection: DynamicSQL builds a query with a
		/// where clause on Id, and any other access type calls the stored procedure. Either way,
		/// the load result is returned.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}        
		
		/// <summary>
		/// Makes the same choice, but the caller supplies the access type instead of reading it
		/// from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esGroupQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as parameter "Id" to the procedure named by es.spLoadByPrimaryKey, a name
		/// that GroupMetadata's esDefault map sets.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region Properties
	
		/// <summary>
		/// Each setter raises PropertyChanged only when the base setter returns true, and only if a
		/// handler is attached.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(GroupMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(GroupMetadata.ColumnNames.Id, value) && PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(GroupMetadata.PropertyNames.Id));
				}
			}
		}				
		
		public virtual string Name
		{
			get
			{
				return base.GetSystemString(GroupMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(GroupMetadata.ColumnNames.Name, value) && PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(GroupMetadata.PropertyNames.Name));
				}
			}
		}				
		
		public virtual string Description
		{
			get
			{
				return base.GetSystemString(GroupMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(GroupMetadata.ColumnNames.Description, value) && PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(GroupMetadata.PropertyNames.Description));
				}
			}
		}				
		
		/// <summary>
		/// Nullable; GroupMetadata records getutcdate() as this column's default.
		/// </summary>
		public virtual System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(GroupMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(GroupMetadata.ColumnNames.CreatedUtc, value) && PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(GroupMetadata.PropertyNames.CreatedUtc));
				}
			}
		}			
		

		#region String Properties
		
		/// <summary>
		/// Creates the string view on first access. The backing field is NonSerialized, so after
		/// deserialization it is null and gets rebuilt here.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// Text view over one esGroup. Getters turn null into String.Empty; setters turn null or ""
		/// into null and otherwise convert the text to the property's type.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esGroup entity)
			{
				this.entity = entity;
			}
		
		
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString formats the Guid in its default hyphenated form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a valid Guid, and
						// Id keeps its old value.
						entity.Id = new System.Guid(value);
					}
				}			
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
					{
						entity.Name = value;
					}
				}			
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Description = null;
					else
					{
						entity.Description = value;
					}
				}			
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					// Convert.ToString on a DateTime uses the current culture, so the text differs
					// between machines with different culture settings.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
					{
						// Convert.ToDateTime parses with the current culture and throws
						// FormatException on unparseable text, so text written under one culture
						// may not parse under another.
						entity.CreatedUtc = System.Convert.ToDateTime(value);
					}
				}			
			}
			

			private esGroup entity;
		}
		#endregion
		#endregion
		
		#region .Query Methods
		    
		/// <summary>
		/// Same wiring as the collection's InitQuery, but with the entity's connection and its
		/// single-row OnQueryLoaded.
		/// </summary>
		protected void InitQuery(esGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
	
		#pragma warning disable 1591
	
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			if(this.RowCount > 1)
			{
				throw new Exception("esGroup can only hold one record of data");			
			}
	
			return val;
		}
		
		#pragma warning restore 1591

		#endregion


		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Lets subclasses raise PropertyChanged for any name; does nothing when no handler is
		/// attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region SetProperty/GetProperty
		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's enumeration order. Each key
		/// is cast to string, so a non-string key throws InvalidCastException.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Adds a new row first when the entity has none, so setting a property on an empty entity
		/// creates a record.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
				
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str view, so "" becomes null and text is
				// parsed; for example, SetProperty("Id", "abc") throws FormatException from new
				// Guid.
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break; 							
						case "Name": this.str.Name = (string)value; break; 							
						case "Description": this.str.Description = (string)value; break; 							
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break; 
						default:
							break;
					}
				}
				else
				{
					// Non-string values are accepted only for Id as a Guid and CreatedUtc as a
					// DateTime. Any other pairing, such as an int for Id or any non-string for
					// Name, is ignored without error.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						
						case "CreatedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
					
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a mapped property but is a column of the row's table is
				// written raw, with no type conversion and no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
	}
	#endregion

	#region esGroupQuery

	/// <summary>
	/// Abstract Group query. The item names come from GroupMetadata.ColumnNames, so renaming a
	/// constant there changes the column each item addresses.
	/// </summary>
	[Serializable]
	abstract public class esGroupQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return GroupMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, GroupMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, GroupMetadata.ColumnNames.Name, esSystemType.String); }
		}
		
		public esQueryItem Description
		{
			get { return new esQueryItem(this, GroupMetadata.ColumnNames.Description, esSystemType.String); }
		}
		
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, GroupMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		}
		
	}
	#endregion
	

	
	#region GroupMetadata
	
	/// <summary>
	/// Column and provider metadata for the Group table, built once during static initialization
	/// and shared through Meta().
	/// </summary>
	[Serializable]
	public class GroupMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Four columns, ordinals 0 to 3. Id is the sole primary key with a newid() default; Name
		/// and Description default to empty strings with limits of 50 and 128 characters;
		/// CreatedUtc defaults to getutcdate().
		/// </summary>
		protected GroupMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata("Name", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata("Description", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata("CreatedUtc", 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
		}
		#endregion
		
		static public GroupMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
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
            public const string Name = "Name";
            public const string Description = "Description";
            public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string CreatedUtc = "CreatedUtc";
		}
		#endregion	
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for any name other than the
		/// registered "esDefault".
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Called from the _esDefault initializer. It creates the dictionary and the singleton if
		/// they are missing, then registers esDefault and runs it once, so the map exists before
		/// first use.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(GroupMetadata))
			{
				if (GroupMetadata.mapDelegates == null)
				{
					GroupMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
	
				if (GroupMetadata.meta == null)
				{
					GroupMetadata.meta = new GroupMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
	
		/// <summary>
		/// Built on the first call and cached under "esDefault". CreatedUtc maps to SQL Server
		/// datetime; the other columns map to uniqueidentifier or nvarchar.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			

				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
					
                
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
					
                
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
								
			
		
				
			
			
			
				
				// The table Group is used for both reading and writing.
				meta.Source = "Group";
				meta.Destination = "Group";
				
				meta.spInsert = "proc_GroupInsert";				
				meta.spUpdate = "proc_GroupUpdate";		
				meta.spDelete = "proc_GroupDelete";
				meta.spLoadAll = "proc_GroupLoadAll";
				meta.spLoadByPrimaryKey = "proc_GroupLoadByPrimaryKey";
				
										
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion

		/// <summary>
		/// Must stay above meta and mapDelegates, and those fields must keep no initializers, or
		/// static initialization would reset what registration assigned.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

        private static GroupMetadata meta;
        
        protected static Dictionary<string, MapToMeta> mapDelegates;			
        
	}
	#endregion
	

}
