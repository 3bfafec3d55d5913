/*
 * Single-record entity over the DocTypeFieldListSage50Canada table, whose typed properties read
 * and write the current row through the base class using the column names in
 * DocTypeFieldListSage50CanadaMetadata. LoadByPrimaryKey chooses a dynamic query or the
 * load-by-key stored procedure from the SQL access type. The dynamic path needs a derived class to
 * supply the query through GetDynamicQuery, and InitQuery wires such a query so its results come
 * back through OnQueryLoaded, which rejects more than one row. SetProperty takes loosely typed
 * values and sends text through the nested esStrings view. Property setters raise no change
 * notifications.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldListSage50Canada' table
	/// </summary>

	[Serializable]
	public abstract class esDocTypeFieldListSage50Canada : esEntity
	{
		/// <summary>
		/// Cached related IntegrationApplication, dropped by the IntegrationApplicationId setter
		/// when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		
		
		/// <summary>
		/// Returns null here; LoadByPrimaryKeyDynamic uses the result directly, so dynamic loading
		/// needs a derived override.
		/// </summary>
		virtual protected esDocTypeFieldListSage50CanadaQuery GetDynamicQuery()
		{ 
			return null; 
		}
		
		public esDocTypeFieldListSage50Canada()
        {
        }
		
		public esDocTypeFieldListSage50Canada(DataRow row) : base(row)
        {
        }
        
		/// <summary>
		/// DynamicSQL on the connection selects the query path; any other access type uses the
		/// stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
        {
			 if(es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
	       		 return LoadByPrimaryKeyDynamic(id);
			 else
	       		 return LoadByPrimaryKeyStoredProcedure(id);
			
        }

		/// <summary>
		/// Same choice, driven by the caller's access type instead of the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id) 
	    {
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
	      		 return LoadByPrimaryKeyDynamic(id);
			else
	       		 return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters on Id equal to the key and returns the query's Load result.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
			esDocTypeFieldListSage50CanadaQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// The key goes in as parameter "Id" to the procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
		    EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("Id", id);
            return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }
		
		
		/// <summary>
		/// Each entry goes through SetProperty in enumeration order; a non-string key makes the
		/// foreach cast throw InvalidCastException.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Adds a row when none exists. Metadata names take null or text through str; otherwise
		/// only an exact Guid or DateTime for the matching column is assigned, and any other value
		/// is ignored, so SetProperty("ResourceType", 5) changes nothing. Names found only as
		/// DataTable columns are written raw, and unknown names throw.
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
					    // Empty or null text clears the column; unparsable GUID or date text
					    // throws FormatException.
					    case "Id": this.str.Id = (string)value; break; 							
					    case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break; 							
					    case "ResourceType": this.str.ResourceType = (string)value; break; 							
					    case "ResourceField": this.str.ResourceField = (string)value; break; 							
					    case "LastCacheRefreshUtc": this.str.LastCacheRefreshUtc = (string)value; break; 	
					    default: break;
				    }
			    }
			    else
			    {
				    switch (name)
				    {
					    case "Id":
						    if (value == null || value.GetType().ToString() == "System.Guid")
							    this.Id = (System.Guid?)value;
						    break;
					    case "IntegrationApplicationId":
						    if (value == null || value.GetType().ToString() == "System.Guid")
							    this.IntegrationApplicationId = (System.Guid?)value;
						    break;
					    case "LastCacheRefreshUtc": 
							if(value == null || value.GetType().ToString() == "System.DateTime")
								this.LastCacheRefreshUtc = (System.DateTime?)value;
							break;
				    }
			    }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // No Metadata, but the column does exist
                this.Row[name] = value;
            }
            else
            {
				throw new Exception("SetProperty Error: '" + name + "' not found");
            }			
		}

		/// <summary>
		/// Maps to DocTypeFieldListSage50Canada.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListSage50CanadaMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The bool from SetSystemGuid is discarded, and nothing is notified.
				base.SetSystemGuid(DocTypeFieldListSage50CanadaMetadata.ColumnNames.Id, value);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldListSage50Canada.IntegrationApplicationId
		/// </summary>
		virtual public System.Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListSage50CanadaMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				// Only a change reported by SetSystemGuid drops the cached IntegrationApplication,
				// so the cache never outlives its key.
				if(base.SetSystemGuid(DocTypeFieldListSage50CanadaMetadata.ColumnNames.IntegrationApplicationId, value))
				{
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldListSage50Canada.ResourceType
		/// </summary>
		virtual public System.String ResourceType
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceType);
			}
			
			set
			{
				base.SetSystemString(DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceType, value);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldListSage50Canada.ResourceField
		/// </summary>
		virtual public System.String ResourceField
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceField);
			}
			
			set
			{
				base.SetSystemString(DocTypeFieldListSage50CanadaMetadata.ColumnNames.ResourceField, value);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldListSage50Canada.LastCacheRefreshUtc
		/// </summary>
		virtual public System.DateTime? LastCacheRefreshUtc
		{
			get
			{
				return base.GetSystemDateTime(DocTypeFieldListSage50CanadaMetadata.ColumnNames.LastCacheRefreshUtc);
			}
			
			set
			{
				base.SetSystemDateTime(DocTypeFieldListSage50CanadaMetadata.ColumnNames.LastCacheRefreshUtc, value);
			}
		}
		
		/// <summary>
		/// Built lazily and cached; because esstrings is not serialized, a deserialized entity
		/// rebuilds the view here.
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
				
		#region String Properties

		/// <summary>
		/// String view over the entity: null reads as String.Empty, null or empty text writes null,
		/// and other text is converted before the typed setter is called.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldListSage50Canada entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString formats the Guid in its standard hyphenated form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.Id = null;
					else
					{
						// Throws FormatException when the text is not a valid GUID.
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.IntegrationApplicationId = null;
					else
					{
						entity.IntegrationApplicationId = new System.Guid(value);
					}
				}
			}
			
			public System.String ResourceType
			{
				get
				{
					System.String data = entity.ResourceType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.ResourceType = null;
					else
					{
						// Converting a string to a string returns the same value.
						entity.ResourceType = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String ResourceField
			{
				get
				{
					System.String data = entity.ResourceField;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.ResourceField = null;
					else
					{
						entity.ResourceField = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String LastCacheRefreshUtc
			{
				get
				{
					System.DateTime? data = entity.LastCacheRefreshUtc;
					// Formatted with the current culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.LastCacheRefreshUtc = null;
					else
					{
						// Parsed with the current culture, so a date written in another culture's
						// format may fail or be read differently.
						entity.LastCacheRefreshUtc = System.Convert.ToDateTime(value);
					}
				}
			}			
			private esDocTypeFieldListSage50Canada entity;
		}
		#endregion
	
		/// <summary>
		/// Not serialized; recreated by the str getter.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected void ApplyPreSaveKeys(IDictionary keys)
		{
		}

		/// <summary>
		/// Used internally to retrieve AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		override protected void ApplyPostSaveKeys(IDictionary keys)
		{
		}
				
		/// <summary>
		/// Makes the query fill this entity when it loads and share the entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldListSage50CanadaQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;	
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// The row-count check runs after PopulateEntity; more than one loaded row throws, and
		/// otherwise PopulateEntity's result is returned.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldListSage50Canada can only hold one record of data");
			}
			
			return val;
		}	
	}
}
