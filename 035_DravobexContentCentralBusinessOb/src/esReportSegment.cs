/*
 * Defines the EntitySpaces base entity for one ReportSegment row, together with its dynamic query
 * and the table's metadata singleton. The entity reads and writes typed values through the base
 * row accessors. When a setter reports a change, it raises PropertyChanged and clears any cached
 * related object. SetProperty and the nested esStrings class add a string-based path onto those
 * same setters. A primary-key load goes either through a dynamic query supplied by a subclass or
 * through the stored procedure named in the metadata, and both routes fill the entity from a
 * DataTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract: a subclass supplies the concrete entity and, for dynamic SQL loads, the query
	/// through GetDynamicQuery.
	/// </summary>
	[Serializable]
	abstract public class esReportSegment : esEntity, INotifyPropertyChanged
	{
		#region Virtual Methods

		/// <summary>
		/// Returns null here, so loading by key with DynamicSQL needs a subclass override that
		/// returns a query. An example is one bound to this entity through InitQuery.
		/// </summary>
		virtual protected esReportSegmentQuery GetDynamicQuery()
		{
			return null;
		}

		#endregion

		#region Constructors

		public esReportSegment() 
		{
		}

		public esReportSegment(DataRow row)
			: base(row)
		{
		}

		#endregion

		#region LoadByPrimaryKey
		/// <summary>
		/// Picks the load route from the connection's SqlAccessType. DynamicSQL filters a query on
		/// Id, and any other setting calls the spLoadByPrimaryKey procedure. The overload below
		/// lets the caller choose the route instead.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
				
		#endregion
		
		
		#region LoadByPrimaryKeyDynamic
		
		///<summary>
		///Loads an entity by primary key
		///</summary>
		///<remarks>
		///Loads an entity by primary key
		///</remarks>
		///<returns>
		///Returns true on success, false on failure.
		///</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportSegmentQuery query = this.GetDynamicQuery();
			// The esQueryItem == operator builds a condition, not a bool. Load then runs the
			// query, and its result says whether a row was found.
			query.Where(query.Id == id);
			return query.Load();
		}
		#endregion
		
		#region LoadByPrimaryKeyStoredProcedure
		
		///<summary>
		///Loads an entity by primary key
		///</summary>
		///<remarks>
		///Loads an entity by primary key
		///</remarks>
		///<returns>
		///Returns true on success, false on failure.
		///</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{		
			esParameters parms = new esParameters();
			// The key is passed by name to the procedure that es.spLoadByPrimaryKey names, which
			// the metadata sets to proc_ReportSegmentLoadByPrimaryKey.
			parms.Add("Id",id);
				
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region SetProperties / SetProperty

		/// <summary>
		/// Routes each key through SetProperty in turn. An unknown key therefore throws partway
		/// through, after earlier keys have already been set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// On an empty entity, AddNew first creates a row for the value to go into.
			if (this.Row == null)
				this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str setters, which parse text. For
				// example, "" or null clears the column, and "7" for ItemOrder stores 7. Text that
				// is not a valid Guid or integer throws from the parse.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;
						case "Type": this.str.Type = (string)value; break;
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
					}
				}
				else
				{
					// Other values must be boxed as exactly the column's type, checked by type
					// name. A long 7 for ItemOrder fails the check and leaves the column
					// unchanged. Type has no case here, so a non-string value for it is also left
					// unchanged.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "ReportTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportTemplateId = (System.Guid?)value;
							break;

						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;

						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a metadata property but is a column of the row's table is
				// written raw, with no type check and no change event.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion
		
		#region Properties
			
		#region Id
		
		/// <summary>
		/// Each property reads and writes the row through a typed base accessor keyed by column
		/// name. Events fire only when the base setter returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportSegmentMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportSegmentMetadata.ColumnNames.Id, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs(ReportSegmentMetadata.ColumnNames.Id));
				}
			}
		}
		
		#endregion
		
		#region ReportTemplateId
		
		virtual public System.Guid? ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid(ReportSegmentMetadata.ColumnNames.ReportTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportSegmentMetadata.ColumnNames.ReportTemplateId, value))
				{
					// Clears the cached ReportTemplate so it is not read against the new key. The
					// navigation name is announced before the column's own event.
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
				
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs(ReportSegmentMetadata.ColumnNames.ReportTemplateId));
				}
			}
		}
		
		#endregion
		
		#region Type
		
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(ReportSegmentMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(ReportSegmentMetadata.ColumnNames.Type, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs(ReportSegmentMetadata.ColumnNames.Type));
				}
			}
		}
		
		#endregion
		
		#region DocTypeFieldId
		
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(ReportSegmentMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportSegmentMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Same reset for the cached DocTypeField when its key changes.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs(ReportSegmentMetadata.ColumnNames.DocTypeFieldId));
				}
			}
		}
		
		#endregion
		
		#region ItemOrder
		
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(ReportSegmentMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(ReportSegmentMetadata.ColumnNames.ItemOrder, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs(ReportSegmentMetadata.ColumnNames.ItemOrder));
				}
			}
		}
		
		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// The field: target applies the attribute to the event's backing delegate field, so
		/// handlers are left out when the entity is serialized.
		/// </summary>
		[field:NonSerializedAttribute()]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Used by the key setters to announce the related-object names; the column setters raise
		/// the event directly.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId

		/// <summary>
		/// Holds the loaded DocTypeField for DocTypeFieldId; the DocTypeFieldId setter sets it back
		/// to null.
		/// </summary>
		[System.CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;


		#endregion
				

		#region UpToReportTemplateByReportTemplateId

		/// <summary>
		/// Holds the loaded ReportTemplate for ReportTemplateId; that property's setter clears it.
		/// </summary>
		[System.CLSCompliant(false)]
		internal protected ReportTemplate _UpToReportTemplateByReportTemplateId;


		#endregion
						
		#endregion
		
		#region String Properties
		
		#region esStrings
		
		/// <summary>
		/// This Store/Load Property will return the formatted data as a .ToString()
		/// </summary>
		[BrowsableAttribute( false ) ]
		public esStrings str
		{
			// Created on first use. The field is NonSerialized, so after deserialization it is
			// null and a new wrapper is built here.
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}

		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// String view over the entity. Getters return String.Empty for null and the value's string
		/// form otherwise. Setters treat null or "" as null and parse anything else into the
		/// column's type.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esReportSegment entity)
			{
				this.entity = entity;
			}
			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a Guid, and Id keeps
					// its old value.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}
				
			public System.String ReportTemplateId
			{
				get
				{
					System.Guid? data = entity.ReportTemplateId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ReportTemplateId = null;
					else
						entity.ReportTemplateId = new Guid(value);
				}
			}
				
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Type = null;
					else
						entity.Type = Convert.ToString(value);
				}
			}
				
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new Guid(value);
				}
			}
				
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 uses the current culture. It throws FormatException for
					// "abc" and OverflowException for "3000000000".
					if(value == null || value.Length == 0) 
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}
			

			private esReportSegment entity;
		}
		#endregion

		#endregion

		#region LoadAll / LoadByPrimaryKey Support
		
		/// <summary>
		/// Binds a query to this entity, so its results go to OnQueryLoaded and it runs on this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esReportSegmentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Rows are copied into the entity before the count check. When more than one row
			// arrives, the exception is thrown with the entity already holding them.
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esReportSegment can only hold one record of data");
			}
			
			return dataFound;
		}					
		#endregion	
	}



	/// <summary>
	/// Abstract dynamic query over ReportSegment. Meta supplies the table metadata, and each column
	/// property returns a new esQueryItem bound to this query, for use in conditions such as
	/// query.Id == id.
	/// </summary>
	[Serializable]
	abstract public class esReportSegmentQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportSegmentMetadata.Meta();
			}
		}
		
		#region Columns
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportSegmentMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportSegmentMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, ReportSegmentMetadata.ColumnNames.Type, esSystemType.String);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, ReportSegmentMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, ReportSegmentMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		} 
		
		#endregion
		
	}



	/// <summary>
	/// Shared metadata for the ReportSegment table, built once during static initialization by the
	/// _esDefault field initializer.
	/// </summary>
	[Serializable]
	public class ReportSegmentMetadata : esMetadata, IMetadata
	{
		private static ReportSegmentMetadata meta;

		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Protected Constructors

		/// <summary>
		/// Ordinals 0 to 4 give the column order. DocTypeFieldId is the only nullable column.
		/// ReportTemplateId has no default, while Id, Type and ItemOrder fall back to newid(), an
		/// empty string and 0.
		/// </summary>
		protected ReportSegmentMetadata()
		{
			
			_columns = new esColumnMetadataCollection();
					
			esColumnMetadata c;
			
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
		
					
			c = new esColumnMetadata("ReportTemplateId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "ReportTemplateId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			
					
			c = new esColumnMetadata("Type", 2, typeof(string), esSystemType.String);
			c.PropertyName = "Type";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);

			
					
			c = new esColumnMetadata("DocTypeFieldId", 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			
					
			c = new esColumnMetadata("ItemOrder", 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "ItemOrder";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			
		}
		#endregion

		static public ReportSegmentMetadata Meta()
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
            public const string ReportTemplateId = "ReportTemplateId";
            public const string Type = "Type";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string ItemOrder = "ItemOrder";
		}
		#endregion	
	
		#region PropertyNames
		
		public class PropertyNames 
		{
            public const string Id = "Id";
            public const string ReportTemplateId = "ReportTemplateId";
            public const string Type = "Type";
            public const string DocTypeFieldId = "DocTypeFieldId";
            public const string ItemOrder = "ItemOrder";
		}
		#endregion	

		/// <summary>
		/// Throws KeyNotFoundException for any map name other than the registered "esDefault".
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ReportSegmentMetadata))
			{
                if(ReportSegmentMetadata.mapDelegates == null)
                {
					ReportSegmentMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (ReportSegmentMetadata.meta == null)
                {
                    ReportSegmentMetadata.meta = new ReportSegmentMetadata();
                }                
                
                // Registers the default map delegate and runs it at once, so the provider map is
                // cached before the lock is released.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);                
                mapMethod("esDefault");
            }

            return 0;
		}	
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{	
			// Builds the SQL Server type map, the table name and the stored procedure names on the
			// first call, then returns the cached map.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
			
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ReportTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				
				
			
				meta.Source = "ReportSegment";
				meta.Destination = "ReportSegment";
				
				meta.spInsert = "proc_ReportSegmentInsert";				
				meta.spUpdate = "proc_ReportSegmentUpdate";		
				meta.spDelete = "proc_ReportSegmentDelete";
				meta.spLoadAll = "proc_ReportSegmentLoadAll";
				meta.spLoadByPrimaryKey = "proc_ReportSegmentLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// Placed after meta and mapDelegates, which have no initializers, so calling
		/// RegisterDelegateesDefault here fills them without their being reset afterwards.
		/// </summary>
		private static int _esDefault = ReportSegmentMetadata.RegisterDelegateesDefault();
	#endregion	
	}
}
