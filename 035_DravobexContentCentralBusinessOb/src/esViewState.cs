/*
 * Base entity for one row of the ViewState table, with nullable typed properties over its Id,
 * CreatedUtcTicks, ViewStateData and HashCode columns and a text view of them through esStrings.
 * Loading by primary key goes either through a dynamic query, which a subclass supplies by
 * overriding GetDynamicQuery, or through the stored procedure named in the entity's metadata.
 * InitQuery wires a dynamic query back to this entity, and OnQueryLoaded fills the entity from the
 * result and rejects more than one row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esViewState : esEntity
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so a subclass
		/// must override this before dynamic loading is used.
		/// </summary>
		protected virtual esViewStateQuery GetDynamicQuery()
		{
			return null;
		}	

		public esViewState()
		{
		}	
		
		public esViewState(DataRow row) : base(row) 
		{
		}
	
		/// <summary>
		/// The path depends on the connection's SqlAccessType: DynamicSQL uses a generated query,
		/// and any other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// The same choice, but the caller picks the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esViewStateQuery query = this.GetDynamicQuery();		
			query.Where(query.Id == id);		
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a parameter named "Id" to the procedure named by
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		/// <summary>
		/// Applies keys one at a time, so an unknown key throws after the earlier keys have already
		/// been written.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first so that the setters and Row.Table below have a row to work on.
			if (this.Row == null)
				this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
					
			if (col != null)
			{
				// Null and strings go through the str converters. For example, "42" for
				// CreatedUtcTicks becomes 42L, and "" becomes null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
					case "Id": this.str.Id = (string)value; break; 
					case "CreatedUtcTicks": this.str.CreatedUtcTicks = (string)value; break; 
					case "ViewStateData": this.str.ViewStateData = (string)value; break; 
					case "HashCode": this.str.HashCode = (string)value; break; 
					} 
				} 
				else
				{
					// Other values are assigned only when their runtime type matches exactly. An
					// Int32 5 for CreatedUtcTicks, or any non-string for ViewStateData, is ignored
					// without error.
					switch (name)
					{
					case "Id":
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.Id = (System.Guid?)value;
						break;
					case "CreatedUtcTicks":
						if (value == null || value.GetType().ToString() == "System.Int64")
							this.CreatedUtcTicks = (System.Int64?)value;
						break;
					case "HashCode":
						if (value == null || value.GetType().ToString() == "System.Int64")
							this.HashCode = (System.Int64?)value;
						break;
						
					default:
						break;
					}
				}
			}
			else 
	        {
				// A name with no metadata column is still written directly if the row's table has
				// a column of that name; otherwise an exception is thrown.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
        
		/// <summary>
		/// Maps to ViewState.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ViewStateMetadata.ColumnNames.Id);
			}
			
			set
			{
				base.SetSystemGuid(ViewStateMetadata.ColumnNames.Id, value); 
			}
		}
		
		/// <summary>
		/// Maps to ViewState.CreatedUtcTicks
		/// </summary>
		virtual public System.Int64? CreatedUtcTicks
		{
			get
			{
				return base.GetSystemInt64(ViewStateMetadata.ColumnNames.CreatedUtcTicks);
			}
			
			set
			{
				base.SetSystemInt64(ViewStateMetadata.ColumnNames.CreatedUtcTicks, value); 
			}
		}
		
		/// <summary>
		/// Maps to ViewState.ViewStateData
		/// </summary>
		virtual public System.String ViewStateData
		{
			get
			{
				return base.GetSystemString(ViewStateMetadata.ColumnNames.ViewStateData);
			}
			
			set
			{
				base.SetSystemString(ViewStateMetadata.ColumnNames.ViewStateData, value); 
			}
		}
		
		/// <summary>
		/// Maps to ViewState.HashCode
		/// </summary>
		virtual public System.Int64? HashCode
		{
			get
			{
				return base.GetSystemInt64(ViewStateMetadata.ColumnNames.HashCode);
			}
			
			set
			{
				base.SetSystemInt64(ViewStateMetadata.ColumnNames.HashCode, value); 
			}
		}

		/// <summary>
		/// Created on first use, and the backing field is NonSerialized, so after deserialization a
		/// new wrapper is built on demand.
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
		
		#region esDynamicQuery
		/// <summary>
		/// Points the query's load callback at this entity and gives it this entity's connection,
		/// so the query's results land here.
		/// </summary>
		protected void InitQuery(esViewStateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.es.Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = base.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esViewState can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;		

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esViewState entity)
			{
				this.entity = entity;
			}	

			public string Id
			{
				get 
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				// A null or empty string clears the Id, and other text goes through new Guid,
				// which throws FormatException when the text is not a GUID.
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
					{
						entity.Id = new Guid(value);
					}
				}
			}
		
			public string CreatedUtcTicks
			{
				get 
				{
					System.Int64? data = entity.CreatedUtcTicks;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedUtcTicks = null;
					else 
					{
						// Convert.ToInt64 throws FormatException for non-numeric text and
						// OverflowException outside the Int64 range; HashCode below behaves the
						// same way.
						entity.CreatedUtcTicks = Convert.ToInt64(value);
					}
				}
			}
		
			public string ViewStateData
			{
				get 
				{
					System.String data = entity.ViewStateData;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ViewStateData = null;
					else 
					{
						entity.ViewStateData = Convert.ToString(value);
					}
				}
			}
		
			public string HashCode
			{
				get 
				{
					System.Int64? data = entity.HashCode;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.HashCode = null;
					else 
					{
						entity.HashCode = Convert.ToInt64(value);
					}
				}
			}
			
			private esViewState entity;
		}
	}
}
