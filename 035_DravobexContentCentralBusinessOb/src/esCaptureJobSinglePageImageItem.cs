/*
 * Abstract base for an entity that holds one row of the single-page image item table. Each typed
 * property reads and writes its column through the base class Get/Set helpers using the names from
 * CaptureJobSinglePageImageItemMetadata. A setter raises PropertyChanged only when the helper
 * returns true, and a foreign-key setter also drops the cached parent object. The nested esStrings
 * class gives a text view of every column, and SetProperty routes values to either that view or
 * the typed properties by their runtime type. LoadByPrimaryKey picks a dynamic query or a stored
 * procedure. A query prepared with InitQuery feeds its results back through OnQueryLoaded, which
 * refuses more than one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached parent objects reached through the foreign keys; each is cleared when its key
		/// column is set to a new value so a stale parent is not returned.
		/// </summary>
		[CLSCompliant(false)]
		protected internal CaptureJob _UpToCaptureJobByCaptureJobId;
		[CLSCompliant(false)]
		protected internal CaptureJobInputItem _UpToCaptureJobInputItemByCaptureJobInputItemId;
		[CLSCompliant(false)]
		protected internal QCard _UpToQCardByQCardId;
		
		#region LoadByPrimaryKey
		/// <summary>
		/// Base version returns null; the dynamic load path uses whatever query a derived class
		/// returns here.
		/// </summary>
		protected virtual esCaptureJobSinglePageImageItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises the event only when at least one handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		
		/// <summary>
		/// Not serialized; after deserialization str recreates it on first access because the field
		/// is null again.
		/// </summary>
		[NonSerialized]
		private esCaptureJobSinglePageImageItem.esStrings esstrings;
		
		#region Constructors
		
		public esCaptureJobSinglePageImageItem()
		{
		}
		
		public esCaptureJobSinglePageImageItem(System.Data.DataRow row)
			: base(row)
		{
		}
		#endregion
		
		/// <summary>
		/// Chooses the load path from the connection's SqlAccessType: DynamicSQL builds a query,
		/// any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same choice, but the caller's access type overrides the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Filters on Id equal to the given key and returns the result of query.Load. When the
		/// query was prepared by InitQuery, its rows reach this entity through OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esCaptureJobSinglePageImageItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// The parameter name "Id" must match the stored procedure's parameter; the procedure name
		/// comes from es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id",id);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		/// <summary>
		/// Applies the entries in the dictionary's enumeration order. An unknown key makes
		/// SetProperty throw, leaving the entries applied before it in place.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		/// <summary>
		/// Adds a new row first when the entity has none. A name that matches column metadata goes
		/// to a typed or string property; a name that exists only as a DataTable column, such as an
		/// extra column from a join, is written straight into the row; any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings take the esStrings path, which parses text and turns null or
				// empty text into null, so the null checks in the typed branch below never see a
				// null value.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":					this.str.Id = (string)value; break;							
						case "CaptureJobId":					this.str.CaptureJobId = (string)value; break;							
						case "CaptureJobInputItemId":					this.str.CaptureJobInputItemId = (string)value; break;							
						case "QCardId":					this.str.QCardId = (string)value; break;							
						case "ItemOrder":					this.str.ItemOrder = (string)value; break;							
						case "BuildOrder":					this.str.BuildOrder = (string)value; break;							
						case "QCardCheckComplete":					this.str.QCardCheckComplete = (string)value; break;							
						case "Extension":					this.str.Extension = (string)value; break;							
						case "ZonalCheckComplete":					this.str.ZonalCheckComplete = (string)value; break;							
						case "DirectScanLastPage":					this.str.DirectScanLastPage = (string)value; break;							
						case "OcrComplete":					this.str.OcrComplete = (string)value; break;							
						case "Priority":					this.str.Priority = (string)value; break;					
					}
				}
				else
				{
					// A value is applied only when its runtime type matches the column type
					// exactly; otherwise it is dropped without error. For example, a long 5 sent
					// for QCardId changes nothing. Extension has no case here, so a non-string
					// value for it is also dropped.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "CaptureJobId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CaptureJobId = (System.Guid?)value;
							break;
						case "CaptureJobInputItemId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CaptureJobInputItemId = (System.Guid?)value;
							break;
						case "QCardId":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.QCardId = (System.Int32?)value;
							break;
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
						case "BuildOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.BuildOrder = (System.Int32?)value;
							break;
						case "QCardCheckComplete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.QCardCheckComplete = (System.Boolean?)value;
							break;
						case "ZonalCheckComplete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ZonalCheckComplete = (System.Boolean?)value;
							break;
						case "DirectScanLastPage":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DirectScanLastPage = (System.Boolean?)value;
							break;
						case "OcrComplete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.OcrComplete = (System.Boolean?)value;
							break;
						case "Priority":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Priority = (System.Int32?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes the row directly, so no PropertyChanged event is raised for this path.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Primary key; like the other properties, it raises PropertyChanged only when
		/// SetSystemGuid returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.Id, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.Id);

			}
		}		
		
		virtual public System.Guid? CaptureJobId
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobId);
			}
			
			set
			{
				// On change, clears the cached CaptureJob and notifies both the navigation
				// property and the key, so bound views reload the parent.
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobId, value))
				{
					this._UpToCaptureJobByCaptureJobId = null;
					this.OnPropertyChanged("UpToCaptureJobByCaptureJobId");
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.CaptureJobId);
				}
			}
		}		
		
		virtual public System.Guid? CaptureJobInputItemId
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId);
			}
			
			set
			{
				// Same pattern for the cached CaptureJobInputItem.
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId, value))
				{
					this._UpToCaptureJobInputItemByCaptureJobInputItemId = null;
					this.OnPropertyChanged("UpToCaptureJobInputItemByCaptureJobInputItemId");
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.CaptureJobInputItemId);
				}
			}
		}		
		
		virtual public System.Int32? QCardId
		{
			get
			{
				return base.GetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardId);
			}
			
			set
			{
				// Same pattern for the cached QCard.
				if(base.SetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardId, value))
				{
					this._UpToQCardByQCardId = null;
					this.OnPropertyChanged("UpToQCardByQCardId");
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.QCardId);
				}
			}
		}		
		
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				// ItemOrder is marked auto-increment in the metadata, yet this setter still
				// accepts a value.
				if(base.SetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.ItemOrder);

			}
		}		
		
		virtual public System.Int32? BuildOrder
		{
			get
			{
				return base.GetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.BuildOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.BuildOrder, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.BuildOrder);

			}
		}		
		
		virtual public System.Boolean? QCardCheckComplete
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardCheckComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardCheckComplete, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.QCardCheckComplete);

			}
		}		
		
		/// <summary>
		/// Reference-typed, so unlike the other columns it has no nullable wrapper; null means no
		/// value.
		/// </summary>
		virtual public System.String Extension
		{
			get
			{
				return base.GetSystemString(CaptureJobSinglePageImageItemMetadata.ColumnNames.Extension);
			}
			
			set
			{
				if(base.SetSystemString(CaptureJobSinglePageImageItemMetadata.ColumnNames.Extension, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.Extension);

			}
		}		
		
		virtual public System.Boolean? ZonalCheckComplete
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.ZonalCheckComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.ZonalCheckComplete, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.ZonalCheckComplete);

			}
		}		
		
		virtual public System.Boolean? DirectScanLastPage
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.DirectScanLastPage);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.DirectScanLastPage, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.DirectScanLastPage);

			}
		}		
		
		virtual public System.Boolean? OcrComplete
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.OcrComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobSinglePageImageItemMetadata.ColumnNames.OcrComplete, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.OcrComplete);

			}
		}		
		
		virtual public System.Int32? Priority
		{
			get
			{
				return base.GetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.Priority);
			}
			
			set
			{
				if(base.SetSystemInt32(CaptureJobSinglePageImageItemMetadata.ColumnNames.Priority, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemMetadata.PropertyNames.Priority);

			}
		}		
		
		/// <summary>
		/// Creates the string view on first access and reuses it afterwards.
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
		/// Text view over the entity: getters return an empty string for null, and setters treat
		/// null or empty text as null before parsing.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCaptureJobSinglePageImageItem entity)
			{
				this.entity = entity;
			}			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a valid Guid,
						// leaving the column unchanged.
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String CaptureJobId
			{
				get
				{
					System.Guid? data = entity.CaptureJobId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CaptureJobId = null;
					else
					{
						entity.CaptureJobId = new System.Guid(value);
					}
				}
			}
			
			public System.String CaptureJobInputItemId
			{
				get
				{
					System.Guid? data = entity.CaptureJobInputItemId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CaptureJobInputItemId = null;
					else
					{
						entity.CaptureJobInputItemId = new System.Guid(value);
					}
				}
			}
			
			public System.String QCardId
			{
				get
				{
					System.Int32? data = entity.QCardId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.QCardId = null;
					else
					{
						// Convert.ToInt32 throws FormatException for non-numeric text and
						// OverflowException beyond the Int32 range, for example "3000000000".
						entity.QCardId = Convert.ToInt32(value);
					}
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ItemOrder = null;
					else
					{
						entity.ItemOrder = Convert.ToInt32(value);
					}
				}
			}
			
			public System.String BuildOrder
			{
				get
				{
					System.Int32? data = entity.BuildOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.BuildOrder = null;
					else
					{
						entity.BuildOrder = Convert.ToInt32(value);
					}
				}
			}
			
			public System.String QCardCheckComplete
			{
				get
				{
					System.Boolean? data = entity.QCardCheckComplete;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.QCardCheckComplete = null;
					else
					{
						// Convert.ToBoolean accepts "True" or "False" in any letter case and
						// throws FormatException for text such as "1".
						entity.QCardCheckComplete = Convert.ToBoolean(value);
					}
				}
			}
			
			public System.String Extension
			{
				get
				{
					System.String data = entity.Extension;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				// Empty text is stored as null, so "" and null both read back as "" through the
				// getter.
				set
				{
					if(value == null || value.Length == 0) 
						entity.Extension = null;
					else
					{
						entity.Extension = Convert.ToString(value);
					}
				}
			}
			
			public System.String ZonalCheckComplete
			{
				get
				{
					System.Boolean? data = entity.ZonalCheckComplete;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ZonalCheckComplete = null;
					else
					{
						entity.ZonalCheckComplete = Convert.ToBoolean(value);
					}
				}
			}
			
			public System.String DirectScanLastPage
			{
				get
				{
					System.Boolean? data = entity.DirectScanLastPage;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DirectScanLastPage = null;
					else
					{
						entity.DirectScanLastPage = Convert.ToBoolean(value);
					}
				}
			}
			
			public System.String OcrComplete
			{
				get
				{
					System.Boolean? data = entity.OcrComplete;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.OcrComplete = null;
					else
					{
						entity.OcrComplete = Convert.ToBoolean(value);
					}
				}
			}
			
			public System.String Priority
			{
				get
				{
					System.Int32? data = entity.Priority;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Priority = null;
					else
					{
						entity.Priority = Convert.ToInt32(value);
					}
				}
			}
			
			private esCaptureJobSinglePageImageItem entity;
		}		
	
		/// <summary>
		/// Routes the query's loaded table to OnQueryLoaded and gives the query this entity's
		/// connection, so it runs against the same connection settings.
		/// </summary>
		protected void InitQuery(esCaptureJobSinglePageImageItemQuery query)
		{
			query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esCaptureJobSinglePageImageItem can only hold one record of data");
			}
			return dataFound;
		}
	}
}
