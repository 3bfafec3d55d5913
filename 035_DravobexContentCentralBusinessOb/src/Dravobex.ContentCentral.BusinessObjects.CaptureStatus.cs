/*
 * Maps the CaptureStatus table, with its two smallint columns Id and CaptureDatabaseFull, onto
 * four EntitySpaces types: a collection, a single entity, a query and a metadata singleton. The
 * entity and the collection each hook a query through InitQuery, so the loaded table flows back
 * through their OnQueryLoaded. The entity rejects more than one row, while the collection takes
 * any number. Properties read and write the row through Int16 getters and setters keyed by
 * CaptureStatusMetadata.ColumnNames, and they raise no change events. The metadata and its
 * esDefault provider map are built once, during static initialization of CaptureStatusMetadata.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.UI.WebControls;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esCaptureStatusCollection
	/// <summary>
	/// Base for CaptureStatusCollection. Its typed members cast the untyped results of
	/// esEntityCollection to CaptureStatus.
	/// </summary>
	[Serializable]
	abstract public class esCaptureStatusCollection : esEntityCollection
	{
		public esCaptureStatusCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "CaptureStatusCollection";
		}

		#region Query Logic
		/// <summary>
		/// Must run on a query before it loads, so the results fill this collection over the
		/// collection's connection.
		/// </summary>
		protected void InitQuery(esCaptureStatusQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);

			// Returns true when at least one row was loaded; an empty result gives false rather
			// than an exception.
			bool val = this.RowCount > 0 ? true : false;

			return val;
		}
		
		/// <summary>
		/// The base class passes an untyped query. The as cast yields null for anything other than
		/// an esCaptureStatusQuery, and InitQuery then dereferences it, so only that query type may
		/// be passed.
		/// </summary>
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			this.InitQuery(query as esCaptureStatusQuery);
		}
		#endregion				

		
		#region Strongly Typed Methods

		/// <summary>
		/// The as cast returns null if the base hands back an object that is not a CaptureStatus;
		/// AttachEntity below behaves the same way.
		/// </summary>
		virtual public CaptureStatus DetachEntity(CaptureStatus entity)
		{
			return base.DetachEntity(entity) as CaptureStatus;
		}
		
		virtual public CaptureStatus AttachEntity(CaptureStatus entity)
		{
			return base.AttachEntity(entity) as CaptureStatus;
		}
		
		virtual public void Combine(CaptureStatusCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer, so callers get a CaptureStatus without casting. An item of
		/// another type reads as null.
		/// </summary>
		new public CaptureStatus this[int index]
		{
			get
			{
				return base[index] as CaptureStatus;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(CaptureStatus);
		}

		#endregion
	}
	#endregion
	
	#region Abstract Entity
	/// <summary>
	/// This is an Abstract base class for <see cref="CaptureStatus"/>.
	/// Allows you to extend the funcionality of the business entity 
	/// object and also override the default EntitySpaces behavior when required
	///
	///</summary>
	[Serializable]
	public abstract class esCaptureStatus : esEntity
	{
		#region esGetDynamicQuery
		/// <summary>
		/// This base version returns null, and the dynamic load path calls Where on the result, so
		/// that path needs a subclass override.
		/// </summary>
		protected virtual esCaptureStatusQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

        public esCaptureStatus()
        {
        }

        public esCaptureStatus(DataRow row)
            : base(row)
        {
        }

		#region LoadByPrimaryKey
		/// <summary>
		/// The key is Int16, matching the smallint Id. DynamicSQL uses a query, and any other
		/// access type uses the load-by-key stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int16 id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Int16 id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int16 id)
		{
			esCaptureStatusQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Int16 id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		

	
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Routes values the same way as the other entities: null and strings go through str, and
		/// any other value must be exactly Int16. For example, a boxed int 5 has runtime type
		/// System.Int32, fails both checks and is left unset; pass (short)5 or "5" instead.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null) 
			{			
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name) 
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "CaptureDatabaseFull": this.str.CaptureDatabaseFull = (string)value; break;
					}
				}
				else 
				{
					// Use the strongly typed property
					switch (name) 
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Int16")
								this.Id = (System.Int16?)value;
							break;
						case "CaptureDatabaseFull":
							if (value == null || value.GetType().ToString() == "System.Int16")
								this.CaptureDatabaseFull = (System.Int16?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column that is in the row's table but not in the metadata is written raw; any
				// other name throws below.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to Meta.esCaptureStatus.Id
		/// </summary>
		virtual public System.Int16? Id
		{
			get
			{
				return base.GetSystemInt16(CaptureStatusMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Raises no notification: this entity has no PropertyChanged event, and the setter
				// ignores SetSystemInt16's result.
				base.SetSystemInt16(CaptureStatusMetadata.ColumnNames.Id, value);
			}
		}		
		
		/// <summary>
		/// Maps to Meta.esCaptureStatus.CaptureDatabaseFull
		/// </summary>
		virtual public System.Int16? CaptureDatabaseFull
		{
			get
			{
				return base.GetSystemInt16(CaptureStatusMetadata.ColumnNames.CaptureDatabaseFull);
			}
			
			set
			{
				base.SetSystemInt16(CaptureStatusMetadata.ColumnNames.CaptureDatabaseFull, value);
			}
		}		
		

		#region String Properties
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first use. The NonSerialized backing field is rebuilt here after
				// deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		#region String Data Type Mapping
		[Serializable]
		public sealed class esStrings 
		{
			public esStrings(esCaptureStatus entity)
            {
                this.entity = entity;
            }
			
	
			public System.String Id
			{
				get
				{
					System.Int16? data = entity.Id;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Empty text clears Id. Other text goes through Convert.ToInt16, which throws
					// FormatException for non-numeric text and OverflowException outside -32768 to
					// 32767. So "40000" fails, while "12" stores 12.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = System.Convert.ToInt16(value);
				}
			}
			
	
			public System.String CaptureDatabaseFull
			{
				get
				{
					System.Int16? data = entity.CaptureDatabaseFull;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Uses the same parsing and range rules as Id.
					if(value == null || value.Length == 0)
						entity.CaptureDatabaseFull = null;
					else
						entity.CaptureDatabaseFull = System.Convert.ToInt16(value);
				}
			}
			

			private esCaptureStatus entity;
		}
		#endregion
		
		
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives it this entity's connection;
		/// this must run before the query loads.
		/// </summary>
		protected void InitQuery(esCaptureStatusQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first, then throws if more than one row arrived, so a key query
			// must match at most one row.
			bool val = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esCaptureStatus can only hold one record of data");
			}

			return val;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
	}
	#endregion
	
	#region Abstract Query
	[Serializable]
	abstract public class esCaptureStatusQuery : esDynamicQuery
	{
		/// <summary>
		/// Query items use the same metadata singleton as the entity, and each access creates a new
		/// esQueryItem typed Int16.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return CaptureStatusMetadata.Meta(); }
		}

		#region Convenience Properties
	    
		public esQueryItem Id
		{
			get { return new esQueryItem(this, CaptureStatusMetadata.ColumnNames.Id, esSystemType.Int16); }
		}
    
		public esQueryItem CaptureDatabaseFull
		{
			get { return new esQueryItem(this, CaptureStatusMetadata.ColumnNames.CaptureDatabaseFull, esSystemType.Int16); }
		}
	    
		#endregion
		
	}
	#endregion
	

	#region CaptureStatusMetadata Class

	[Serializable]
	public class CaptureStatusMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Registers Id at ordinal 0 as the primary key and CaptureDatabaseFull at ordinal 1. Both
		/// have precision 5, the digit count of the smallint range, and no default is recorded for
		/// either.
		/// </summary>
		protected CaptureStatusMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
		
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Int16), esSystemType.Int16);			
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 5;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.CaptureDatabaseFull, 1, typeof(System.Int16), esSystemType.Int16);			
			c.PropertyName = PropertyNames.CaptureDatabaseFull;
			c.NumericPrecision = 5;
			_columns.Add(c);
		}
		#endregion
		
		static public CaptureStatusMetadata Meta()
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
			public const string CaptureDatabaseFull = "CaptureDatabaseFull";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string CaptureDatabaseFull = "CaptureDatabaseFull";
		}
		#endregion	

		/// <summary>
		/// An unregistered name makes the Dictionary indexer throw KeyNotFoundException. Only
		/// "esDefault" is registered.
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
		
		/// <summary>
		/// Runs once, from the _esDefault static initializer. Under a lock on the type it creates
		/// the singleton, registers the esDefault delegate and calls it so the map is built
		/// eagerly. Calling it again would throw on the duplicate dictionary key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureStatusMetadata))
			{
				if(CaptureStatusMetadata.mapDelegates == null)
				{
					CaptureStatusMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureStatusMetadata.meta == null)
				{
					CaptureStatusMetadata.meta = new CaptureStatusMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds and caches the provider map on first use. The local meta below shadows the static
		/// singleton field.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{				
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				
				// Both columns map SQL Server smallint to Int16.
				meta.AddTypeMap("Id", new esTypeMap("smallint", "System.Int16"));				
				meta.AddTypeMap("CaptureDatabaseFull", new esTypeMap("smallint", "System.Int16"));			
				
				
				
				// Gives the table name used for reads and writes, followed by the stored procedure
				// name for each operation.
				meta.Source = "CaptureStatus";
				meta.Destination = "CaptureStatus";
				
				meta.spInsert = "proc_CaptureStatusInsert";				
				meta.spUpdate = "proc_CaptureStatusUpdate";		
				meta.spDelete = "proc_CaptureStatusDelete";
				meta.spLoadAll = "proc_CaptureStatusLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureStatusLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		static private CaptureStatusMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer is what triggers RegisterDelegateesDefault when the type's static
		/// fields initialize.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
	#endregion
	
}
