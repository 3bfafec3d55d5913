/*
 * Abstract single-record entity over the DocTypeFieldSelectiveFieldChoices table. Each typed
 * property reads and writes the current row through esEntity base helpers, using column names from
 * DocTypeFieldSelectiveFieldChoicesMetadata, and raises PropertyChanged only when the base setter
 * returns true. LoadByPrimaryKey chooses between a dynamic query, which needs a subclass to supply
 * GetDynamicQuery, and the load-by-primary-key stored procedure; query rows come back through
 * OnQueryLoaded, which rejects more than one. SetProperty and the nested esStrings class let
 * callers set values by name or as text, parsing text into Guids where a column needs it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements INotifyPropertyChanged for data binding; the two foreign key setters also
	/// announce a change to their related-object property.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFieldSelectiveFieldChoices : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result directly, so
		/// dynamic loading only works in a subclass that overrides this with a real query, which
		/// InitQuery can wire to the entity.
		/// </summary>
		virtual protected esDocTypeFieldSelectiveFieldChoicesQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypeFieldSelectiveFieldChoices()
		{
		}
	
		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of starting empty.
		/// </summary>
		public esDocTypeFieldSelectiveFieldChoices(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Cached DocTypeField for the current DocTypeFieldId; the DocTypeFieldId setter clears it
		/// whenever that key changes, so an object loaded for the old key is not kept.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		
		/// <summary>
		/// Cached IntegrationApplication for IntegrationApplicationId, cleared the same way by that
		/// key's setter.
		/// </summary>
		[CLSCompliant(false)]
		protected internal IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		
		
		/// <summary>
		/// Follows the access type of the entity's connection: DynamicSQL builds a query, and any
		/// other value goes to the stored procedure.
		/// </summary>
		public virtual Boolean LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice, except that the caller's sqlAccessType overrides the connection's setting.
		/// </summary>
		public virtual Boolean LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		#region Dynamic Query Section
		/// <summary>
		/// Filters on Id equal to the key and loads. When the query was prepared with InitQuery,
		/// the rows go to OnQueryLoaded, which fills this entity.
		/// </summary>
		private Boolean LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldSelectiveFieldChoicesQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		#endregion

		#region StoredProcedure Parameters
		/// <summary>
		/// Sends the key as a parameter named "Id" to the procedure named by es.spLoadByPrimaryKey,
		/// so that name must match the procedure's parameter.
		/// </summary>
		private Boolean LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when there are subscribers; the setters call it for the UpTo
		/// related-object names, and raise their own names directly.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		/// <summary>
		/// Calls SetProperty for each entry in the dictionary's enumeration order. Each key must be
		/// a string, because the foreach casts keys to string and throws InvalidCastException
		/// otherwise.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Adds a row first if the entity has none, so a new entity can be filled by name. Names
		/// known to the metadata as property names go through typed properties; names that are only
		/// columns of the row's table are written raw; any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings view. That view turns "" into
				// null, so SetProperty("TriggerValue", "") stores null rather than an empty
				// string.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{	
						// For the four Guid names, the text must parse as a Guid: esStrings passes
						// it to new System.Guid, which throws FormatException on malformed text.
						case "Id":				this.str.Id = (string)value; break;							
						case "DocTypeFieldId":				this.str.DocTypeFieldId = (string)value; break;							
						case "ParentTriggerValue":				this.str.ParentTriggerValue = (string)value; break;							
						case "TriggerValue":				this.str.TriggerValue = (string)value; break;							
						case "ParentTriggerValueFragment":				this.str.ParentTriggerValueFragment = (string)value; break;							
						case "TriggerValueFragment":				this.str.TriggerValueFragment = (string)value; break;							
						case "FieldChoices":				this.str.FieldChoices = (string)value; break;							
						case "ExternalDataSource":				this.str.ExternalDataSource = (string)value; break;							
						case "ExternalDataTable":				this.str.ExternalDataTable = (string)value; break;							
						case "ExternalDataColumn":				this.str.ExternalDataColumn = (string)value; break;							
						case "IntegrationApplicationId":				this.str.IntegrationApplicationId = (string)value; break;							
						case "IntegrationFilterParameters":				this.str.IntegrationFilterParameters = (string)value; break;
					}
				}
				else
				{
					// A non-string value is accepted only as a Guid for one of the four Guid
					// columns. Any other pairing, such as an int for Id or any non-string for a
					// text column, is silently ignored.
					switch (name)
					{
						case "Id":
						
							// A boxed Guid? with a value reports type System.Guid, so both Guid
							// and Guid? arguments pass this test.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						
						case "ExternalDataSource":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExternalDataSource = (System.Guid?)value;
							break;
						
						case "IntegrationApplicationId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Guid?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The name is a column of the row's table with no metadata property name, so the
				// value is stored as given, with no conversion or change notification.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Raises the notification only when SetSystemGuid returns true; otherwise nothing
				// is announced.
				if(base.SetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.Id, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Drops the cached DocTypeField and announces UpToDocTypeFieldByDocTypeFieldId
					// before DocTypeFieldId itself, so that notification comes first.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("DocTypeFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.ParentTriggerValue
		/// </summary>
		virtual public System.String ParentTriggerValue
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValue);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValue, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("ParentTriggerValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.TriggerValue
		/// </summary>
		virtual public System.String TriggerValue
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValue);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValue, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("TriggerValue"));
					}
				}
			}
		}

		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_fragment
		/// </summary>
		virtual public System.String ParentTriggerValueFragment
		{
			get
			{
				// Backed by the computed ParentTriggerValue_fragment column, reached through its
				// underscored column name.
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValueFragment);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ParentTriggerValueFragment, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("ParentTriggerValueFragment"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.TriggerValue_fragment
		/// </summary>
		virtual public System.String TriggerValueFragment
		{
			get
			{
				// Backed by the computed TriggerValue_fragment column, like
				// ParentTriggerValueFragment.
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValueFragment);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.TriggerValueFragment, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("TriggerValueFragment"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.FieldChoices
		/// </summary>
		virtual public System.String FieldChoices
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.FieldChoices);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.FieldChoices, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("FieldChoices"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.ExternalDataSource
		/// </summary>
		virtual public System.Guid? ExternalDataSource
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataSource);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataSource, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("ExternalDataSource"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.ExternalDataTable
		/// </summary>
		virtual public System.String ExternalDataTable
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataTable);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataTable, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("ExternalDataTable"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.ExternalDataColumn
		/// </summary>
		virtual public System.String ExternalDataColumn
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataColumn);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.ExternalDataColumn, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("ExternalDataColumn"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.IntegrationApplicationId
		/// </summary>
		virtual public System.Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationApplicationId, value))
				{
					// Drops the cached IntegrationApplication and announces its UpTo property
					// before IntegrationApplicationId, mirroring DocTypeFieldId.
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("IntegrationApplicationId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldSelectiveFieldChoices.IntegrationFilterParameters
		/// </summary>
		virtual public System.String IntegrationFilterParameters
		{
			get
			{
				return base.GetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationFilterParameters);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.IntegrationFilterParameters, value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("IntegrationFilterParameters"));
					}
				}
			}
		}
		

		/// <summary>
		/// Creates the esStrings view on first access and then reuses it. Its backing field is
		/// NonSerialized, so after deserialization the next access makes a fresh view;
		/// Browsable(false) hides it from property grids.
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
		/// Text view of the entity: getters turn null into String.Empty, and setters turn null or
		/// "" into null. So after str.TriggerValue = "", TriggerValue reads null while
		/// str.TriggerValue reads "".
		/// </summary>
		[SerializableAttribute]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldSelectiveFieldChoices entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid? with a value gives the 36-character hyphenated
					// form, which the setter's new System.Guid accepts back.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty text clears the key; text that is not a valid Guid makes new
					// System.Guid throw FormatException.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Goes through the typed DocTypeFieldId property, so it also clears the cached
					// DocTypeField and raises both notifications.
					if(value == null || value.Length == 0) 
						entity.DocTypeFieldId = null;
					else 
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
				
			public System.String ParentTriggerValue
			{
				get
				{
					System.String data = entity.ParentTriggerValue;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ParentTriggerValue = null;
					else 
						entity.ParentTriggerValue = System.Convert.ToString(value);
				}
			}
				
			public System.String TriggerValue
			{
				get
				{
					System.String data = entity.TriggerValue;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Because "" becomes null, TriggerValue cannot be set to an empty string
					// through this view, even though its server default is one.
					if(value == null || value.Length == 0) 
						entity.TriggerValue = null;
					else 
						entity.TriggerValue = System.Convert.ToString(value);
				}
			}
				
			public System.String ParentTriggerValueFragment
			{
				get
				{
					System.String data = entity.ParentTriggerValueFragment;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ParentTriggerValueFragment = null;
					else 
						entity.ParentTriggerValueFragment = System.Convert.ToString(value);
				}
			}
				
			public System.String TriggerValueFragment
			{
				get
				{
					System.String data = entity.TriggerValueFragment;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.TriggerValueFragment = null;
					else 
						entity.TriggerValueFragment = System.Convert.ToString(value);
				}
			}
				
			public System.String FieldChoices
			{
				get
				{
					System.String data = entity.FieldChoices;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldChoices = null;
					else 
						entity.FieldChoices = System.Convert.ToString(value);
				}
			}
				
			public System.String ExternalDataSource
			{
				get
				{
					System.Guid? data = entity.ExternalDataSource;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataSource = null;
					else 
						entity.ExternalDataSource = new System.Guid(value);
				}
			}
				
			public System.String ExternalDataTable
			{
				get
				{
					System.String data = entity.ExternalDataTable;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataTable = null;
					else 
						entity.ExternalDataTable = System.Convert.ToString(value);
				}
			}
				
			public System.String ExternalDataColumn
			{
				get
				{
					System.String data = entity.ExternalDataColumn;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataColumn = null;
					else 
						entity.ExternalDataColumn = System.Convert.ToString(value);
				}
			}
				
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				// Goes through the typed property, so it also drops the cached
				// IntegrationApplication.
				set
				{
					if(value == null || value.Length == 0) 
						entity.IntegrationApplicationId = null;
					else 
						entity.IntegrationApplicationId = new System.Guid(value);
				}
			}
				
			public System.String IntegrationFilterParameters
			{
				get
				{
					System.String data = entity.IntegrationFilterParameters;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.IntegrationFilterParameters = null;
					else 
						entity.IntegrationFilterParameters = System.Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Every property of the view reads and writes through this entity.
			/// </summary>
			private esDocTypeFieldSelectiveFieldChoices entity;
		}
		#region esDataRequest
		/// <summary>
		/// Points the query's load callback at OnQueryLoaded and gives it this entity's connection;
		/// it must be called before the query loads for the rows to reach this entity.
		/// </summary>
		protected void InitQuery(esDocTypeFieldSelectiveFieldChoicesQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// RowCount is checked after PopulateEntity, so a result with two or more rows throws
			// instead of returning, while zero or one row returns dataFound.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldSelectiveFieldChoices can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
		
		/// <summary>
		/// Not serialized with the entity; the str property recreates it when it is needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}
}
