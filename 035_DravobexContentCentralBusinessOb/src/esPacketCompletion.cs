/*
 * Holds one PacketCompletion record as an EntitySpaces entity, with typed nullable properties over
 * the underlying DataRow. Setters write through the base SetSystem helpers and raise
 * PropertyChanged only when those helpers report a change. The str wrapper exposes every column as
 * text and converts back, and SetProperty uses it to accept string input by property name. Loading
 * by primary key uses either a dynamic query from GetDynamicQuery or the stored procedure named in
 * the metadata, and OnQueryLoaded rejects results with more than one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPacketCompletion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : PacketCompletionMetadata.ColumnNames { }
		[NonSerialized]
		esStrings esstrings;

		/// <summary>
		/// Returns null here, so derived classes must override it: LoadByPrimaryKeyDynamic calls
		/// Where on the result.
		/// </summary>
		virtual protected  esPacketCompletionQuery GetDynamicQuery()
		{
			return null;
		}
		
		#region Constructors
		/// <summary>
		/// Creates a new entity.
		/// </summary>
		public esPacketCompletion()
		{
		}
		
		/// <summary>
		/// Creates a new entity.
		/// </summary>
		/// <param name="row">A DataRow from a DataTable.</param>
		public esPacketCompletion(DataRow row) : base(row)
		{
		}
		#endregion
		
		#region LoadByPrimaryKey
		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a query, and
		/// any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Works like the other overload, but the caller chooses the access type instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else	
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPacketCompletionQuery query = GetDynamicQuery();
  			// Filters on the Id column, and the bool from Load is returned unchanged.
  			query.Where(query.Id == id);
			
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{			
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the stored procedure's parameter name.
			parms.Add("Id",id);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Called by OnPropertyChanged.
		/// </summary>
		/// <param name="propertyName"></param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
				
		#region SetProperties and SetProperty Methods
		/// <summary>
		/// Applies each entry in turn through SetProperty. Every key must be a string, or the
		/// foreach cast throws InvalidCastException.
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
			// Creates a row first, so the setters below and the raw-column fallback have somewhere
			// to write.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values for the five mapped properties go through str, which
				// parses text. For example, SetProperty("Id", "") sets Id to null, and a Guid
				// string is parsed into a Guid. The check compares the runtime type's full name,
				// so only an exact System.String takes this path.
				if ((value == null || value.GetType().ToString() == "System.String") && 
						 (
						 	name == PacketCompletionMetadata.PropertyNames.Id ||
						 	name == PacketCompletionMetadata.PropertyNames.PacketTemplateId ||
						 	name == PacketCompletionMetadata.PropertyNames.PacketTemplateKeyFieldValue ||
						 	name == PacketCompletionMetadata.PropertyNames.CompletionType ||
						 	name == PacketCompletionMetadata.PropertyNames.CreatedUtc))
				{
					switch (name)
					{
						case PacketCompletionMetadata.PropertyNames.Id:
							str.Id = (string)value;
							break;
						case PacketCompletionMetadata.PropertyNames.PacketTemplateId:
							str.PacketTemplateId = (string)value;
							break;
						case PacketCompletionMetadata.PropertyNames.PacketTemplateKeyFieldValue:
							str.PacketTemplateKeyFieldValue = (string)value;
							break;
						case PacketCompletionMetadata.PropertyNames.CompletionType:
							str.CompletionType = (string)value;
							break;
						case PacketCompletionMetadata.PropertyNames.CreatedUtc:
							str.CreatedUtc = (string)value;
							break;
					}
				}
				else
				{
					// Typed values are assigned only when their runtime type matches exactly, so a
					// Guid passed for CreatedUtc, for example, is ignored.
					// PacketTemplateKeyFieldValue and CompletionType have no case here, so
					// non-string values for them are dropped.
					switch (name)
					{
						case PacketCompletionMetadata.PropertyNames.Id:
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case PacketCompletionMetadata.PropertyNames.PacketTemplateId:
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						
						case PacketCompletionMetadata.PropertyNames.CreatedUtc:
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
					}
				}
										
			}
			else
			{
				// Names without column metadata can still be set when the row's DataTable has a
				// column of that name; otherwise SetProperty throws.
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
		#endregion
				
		
		/// <summary>
		/// Maps to PacketCompletion.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(PacketCompletionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The result of SetSystemGuid decides whether listeners are told about the change.
				if(base.SetSystemGuid(PacketCompletionMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(PacketCompletionMetadata.PropertyNames.Id);
				}
			}
		}		
		
		/// <Summary>
		/// Maps to PacketCompletion.PacketTemplateId
		/// </summary>
		virtual public System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(PacketCompletionMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(PacketCompletionMetadata.ColumnNames.PacketTemplateId, value))
				{
					// Clears the cached related PacketTemplate so it is fetched again for the new
					// key, then notifies listeners of both the related object and the id.
					this._UpToPacketTemplateByPacketTemplateId = null;
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					this.OnPropertyChanged(PacketCompletionMetadata.PropertyNames.PacketTemplateId);
				}
			}
		}
		/// <summary>
		/// Cache of the PacketTemplate that PacketTemplateId refers to; it is reset whenever that
		/// id changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected PacketTemplate _UpToPacketTemplateByPacketTemplateId;
		
		/// <Summary>
		/// Maps to PacketCompletion.PacketTemplateKeyFieldValue
		/// </summary>
		virtual public System.String PacketTemplateKeyFieldValue
		{
			get
			{
				return base.GetSystemString(PacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue);
			}
			
			set
			{
				if(base.SetSystemString(PacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue, value))
				{
					OnPropertyChanged(PacketCompletionMetadata.PropertyNames.PacketTemplateKeyFieldValue);
				}
			}
		}		
		
		/// <Summary>
		/// Maps to PacketCompletion.CompletionType
		/// </summary>
		virtual public System.String CompletionType
		{
			get
			{
				return base.GetSystemString(PacketCompletionMetadata.ColumnNames.CompletionType);
			}
			
			set
			{
				if(base.SetSystemString(PacketCompletionMetadata.ColumnNames.CompletionType, value))
				{
					OnPropertyChanged(PacketCompletionMetadata.PropertyNames.CompletionType);
				}
			}
		}		
		
		/// <Summary>
		/// Maps to PacketCompletion.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(PacketCompletionMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(PacketCompletionMetadata.ColumnNames.CreatedUtc, value))
				{
					OnPropertyChanged(PacketCompletionMetadata.PropertyNames.CreatedUtc);
				}
			}
		}		
		
		/// <summary>
		/// Created on first use and not serialized, so after deserialization it is rebuilt on the
		/// next access; Browsable(false) hides it from property grids.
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
		/// Text view of the entity. Getters turn null into String.Empty and setters turn null or
		/// empty text into null, so an empty string round-trips to a null column.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			private esPacketCompletion entity;
			public esStrings(esPacketCompletion entity)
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
					// new Guid(value) throws FormatException for text that is not a Guid.
					if(value == null || value.Length == 0) 
						this.entity.Id = null;
					else
						this.entity.Id = new System.Guid(value);
				}
			}
				
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.PacketTemplateId = null;
					else
						this.entity.PacketTemplateId = new System.Guid(value);
				}
			}
				
			public System.String PacketTemplateKeyFieldValue
			{
				get
				{
					System.String data = entity.PacketTemplateKeyFieldValue;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.PacketTemplateKeyFieldValue = null;
					else
						this.entity.PacketTemplateKeyFieldValue = Convert.ToString(value);
				}
			}
				
			public System.String CompletionType
			{
				get
				{
					System.String data = entity.CompletionType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.CompletionType = null;
					else
						this.entity.CompletionType = Convert.ToString(value);
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime parses with the current culture, as does the getter's
					// Convert.ToString, so text written under one culture may not parse under
					// another.
					if(value == null || value.Length == 0) 
						this.entity.CreatedUtc = null;
					else
						this.entity.CreatedUtc = Convert.ToDateTime(value);
				}
			}
			

		}		
		#endregion	

		#region Query Logic
		/// <summary>
		/// Sends the query's loaded table into this entity and makes the query use the entity's
		/// connection; call this before loading.
		/// </summary>
		protected void InitQuery(esPacketCompletionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first, then throws when more than one row came back, so a query matching
			// two records fails after the entity has been filled.
			bool retVal = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esPacketCompletion can only hold one record of data");
			}
			return retVal;
		}		
		#endregion
	}
}
