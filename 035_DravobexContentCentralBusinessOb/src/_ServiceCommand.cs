/*
 * Abstract EntitySpaces bases for the ServiceCommand record: a collection, a single entity and a
 * query builder, all reading their column layout from ServiceCommandMetadata. Queries are wired by
 * InitQuery, which sets the owner's connection and an OnQueryLoaded callback, so loaded rows land
 * in the owning entity or collection. The entity loads by Guid primary key, through dynamic SQL or
 * a stored procedure depending on the access type. It exposes typed nullable properties that raise
 * PropertyChanged on change, plus a string view (str) that parses and formats those values.
 * SetProperty sends named values to either view.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed wrapper over esEntityCollection whose members cast results to ServiceCommand with as,
	/// giving null on a mismatch.
	/// </summary>
	[Serializable]
	abstract public class esServiceCommandCollection : esEntityCollection
	{
		public esServiceCommandCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "ServiceCommandCollection";
		}

        #region Query Logic
		/// <summary>
		/// Gives the query this collection's connection and makes OnQueryLoaded receive its result
		/// table.
		/// </summary>
		protected void InitQuery(esServiceCommandQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection from the table; the load counts as successful only if at least one
		/// row arrived.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}
        #endregion
	
		#region Casting Logic

		/// <summary>
		/// If the query is not an esServiceCommandQuery, the as cast yields null and InitQuery
		/// throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esServiceCommandQuery);
		}
		#endregion
		
		virtual public ServiceCommand DetachEntity(ServiceCommand entity)
		{
			return base.DetachEntity(entity) as ServiceCommand;
		}
		
		virtual public ServiceCommand AttachEntity(ServiceCommand entity)
		{
			return base.AttachEntity(entity) as ServiceCommand;
		}
		
		virtual public void Combine(ServiceCommandCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer so callers get ServiceCommand without casting; an element of
		/// another type comes back as null.
		/// </summary>
		new public ServiceCommand this[int index]
		{
			get
			{
				return base[index] as ServiceCommand;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ServiceCommand);
		}
	}



	[Serializable]
	abstract public class esServiceCommand : esEntity, INotifyPropertyChanged
	{
		public esServiceCommand()
		{

		}
	
		public esServiceCommand(DataRow row)
			: base(row)
		{
		}
		
		#region Preloaded Foreign Key Properties
		
		/// <summary>
		/// Cached related objects, cleared by the matching foreign key setters whenever the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;

		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;

		[CLSCompliant(false)]
		protected internal PostScanDocument _UpToPostScanDocumentByPostScanDocumentId;

		#endregion
		
		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic works only in a derived class that
		/// overrides this to return a real query.
		/// </summary>
		virtual protected esServiceCommandQuery GetDynamicQuery()
		{
			return null;
		}
		
		
		
		/// <summary>
		/// Picks the load path from the connection's SqlAccessType. Any value other than DynamicSQL
		/// goes to the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id) 
		{

			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);

		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id) 
		{

			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);

		}

		/// <summary>
		/// Builds a WHERE Id = id query; the result is true when OnQueryLoaded finds data.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esServiceCommandQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as parameter "Id" to the procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}	

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperty Method
		/// <summary>
		/// Applies entries in the dictionary's key order, and the first unknown name throws,
		/// leaving earlier values already set.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets one value by property name, choosing between the string view and the typed
		/// properties.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			// Creates a row first so that setting a value on an empty entity works.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which parses text. Example:
				// SetProperty("CatalogId", "") reaches str.CatalogId, whose setter sees length 0
				// and sets CatalogId to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "Service": this.str.Service = (string)value; break;							
						case "CommandXml": this.str.CommandXml = (string)value; break;							
						case "CatalogId": this.str.CatalogId = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break;							
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;							
						
						default:
							break;
					}
				}
				else
				{
					// Typed path. A value of another type than the column's is ignored without
					// error, and Service and CommandXml fall to default, so a non-string value for
					// them is dropped.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;								
							break;
						case "CatalogId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Nullable<System.Guid>)value;								
							break;
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Nullable<System.Guid>)value;								
							break;
						case "PostScanDocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PostScanDocumentId = (System.Nullable<System.Guid>)value;								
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
				// A column in the row's table but not in the metadata is written raw, with no
				// PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// The name is neither a metadata property nor a column of the row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(ServiceCommandMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if (base.SetSystemGuid(ServiceCommandMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}		
		
		virtual public System.String Service
		{
			get
			{
				return base.GetSystemString(ServiceCommandMetadata.ColumnNames.Service);
			}
			
			set
			{
				if (base.SetSystemString(ServiceCommandMetadata.ColumnNames.Service, value))
				{
					OnPropertyChanged("Service");
				}
			}
		}		
		
		virtual public System.String CommandXml
		{
			get
			{
				return base.GetSystemString(ServiceCommandMetadata.ColumnNames.CommandXml);
			}
			
			set
			{
				if (base.SetSystemString(ServiceCommandMetadata.ColumnNames.CommandXml, value))
				{
					OnPropertyChanged("CommandXml");
				}
			}
		}		
		
		virtual public System.Nullable<System.Guid> CatalogId
		{
			get
			{
				return base.GetSystemGuid(ServiceCommandMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				if (base.SetSystemGuid(ServiceCommandMetadata.ColumnNames.CatalogId, value))
				{
					// Clearing the cached Catalog and announcing "UpToCatalogByCatalogId" makes
					// bound views read the related object again for the new key.
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");					
					OnPropertyChanged("CatalogId");
				}
			}
		}		
		
		virtual public System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return base.GetSystemGuid(ServiceCommandMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(ServiceCommandMetadata.ColumnNames.DocumentId, value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");					
					OnPropertyChanged("DocumentId");
				}
			}
		}		
		
		virtual public System.Nullable<System.Guid> PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(ServiceCommandMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(ServiceCommandMetadata.ColumnNames.PostScanDocumentId, value))
				{
					this._UpToPostScanDocumentByPostScanDocumentId = null;
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");					
					OnPropertyChanged("PostScanDocumentId");
				}
			}
		}		
		
		virtual public System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(ServiceCommandMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if (base.SetSystemDateTime(ServiceCommandMetadata.ColumnNames.CreatedUtc, value))
				{
					OnPropertyChanged("CreatedUtc");
				}
			}
		}		
		

		/// <summary>
		/// String view of every property, created on first access and hidden from property
		/// browsers.
		/// </summary>
		[BrowsableAttribute( false )]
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
		/// Not serialized, so after deserialization it is null and str creates a new one on next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;

		/// <summary>
		/// Reads turn null into String.Empty; writes turn null or empty text into null and parse
		/// anything else.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esServiceCommand entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// new Guid throws FormatException when the text is not a valid Guid,
						// leaving the property unchanged.
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}			
			}
			
			public System.String Service
			{
				get
				{
					System.String data = entity.Service;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Service = null;
					else
					{
						entity.Service = System.Convert.ToString(value);
					}
				}			
			}
			
			public System.String CommandXml
			{
				get
				{
					System.String data = entity.CommandXml;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CommandXml = null;
					else
					{
						entity.CommandXml = System.Convert.ToString(value);
					}
				}			
			}
			
			public System.String CatalogId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CatalogId;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CatalogId = null;
					else
					{
						entity.CatalogId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}			
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocumentId;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocumentId = null;
					else
					{
						entity.DocumentId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}			
			}
			
			public System.String PostScanDocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.PostScanDocumentId;
					if (data == null) return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PostScanDocumentId = null;
					else
					{
						entity.PostScanDocumentId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}			
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					if (data == null) return String.Empty;
					// Convert.ToString formats the date with the current culture, and the setter's
					// Convert.ToDateTime parses with it too.
					return System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
					{
						entity.CreatedUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
					}
				}			
			}			
			
			private esServiceCommand entity;
		}

		#region Query Logic
		/// <summary>
		/// Same wiring as the collection, using this entity's connection.
		/// </summary>
		protected void InitQuery(esServiceCommandQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
			
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity keeps the loaded data before the row count check below.
			bool dataFound = this.PopulateEntity(table);
			
			// An entity holds one record. A query that returns two or more rows throws here,
			// though PopulateEntity has already run.
			if (this.RowCount > 1)
			{
				throw new Exception("esServiceCommand can only hold one record of data");
			}
			
			return dataFound;
		}	
		#endregion
	}
	


	
	/// <summary>
	/// Query builder whose properties name columns for Where clauses, as in
	/// LoadByPrimaryKeyDynamic's query.Id == id.
	/// </summary>
	[Serializable]
	abstract public class esServiceCommandQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ServiceCommandMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Each access returns a new esQueryItem tied to this query, naming the column and its
		/// type.
		/// </summary>
		public  esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public  esQueryItem Service
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.Service, esSystemType.String);
			}
		}
		
		public  esQueryItem CommandXml
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.CommandXml, esSystemType.String);
			}
		}
		
		public  esQueryItem CatalogId
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.CatalogId, esSystemType.Guid);
			}
		}
		
		public  esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		}
		
		public  esQueryItem PostScanDocumentId
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid);
			}
		}
		
		public  esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, ServiceCommandMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}
		
	}

}
