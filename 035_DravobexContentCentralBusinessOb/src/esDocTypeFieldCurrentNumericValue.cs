/*
 * Abstract entity base for one row of the DocTypeFieldCurrentNumericValue table, whose Guid
 * DocTypeFieldId is the key and whose CurrentValue is an Int64. LoadByPrimaryKey sends the key
 * either through a dynamic query from GetDynamicQuery or through the stored procedure named by
 * es.spLoadByPrimaryKey. The typed properties use the base Guid and Int64 accessors and raise
 * PropertyChanged only when those return true. SetProperty and the esStrings wrapper map loose or
 * textual input onto the typed properties, and OnQueryLoaded rejects results with more than one
 * row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldCurrentNumericValue : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so DynamicSQL
		/// loading needs an override that returns a query.
		/// </summary>
		virtual protected esDocTypeFieldCurrentNumericValueQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeFieldCurrentNumericValue()
		{
		}
		
		public esDocTypeFieldCurrentNumericValue(DataRow row)
			: base(row)
		{                
		}

		#region LoadByPrimaryKey
		
		public virtual bool LoadByPrimaryKey(System.Guid docTypeFieldId)
		{
		    // With a DynamicSQL connection the key goes into a built query; any other access type
		    // uses the stored procedure.
		    if(this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldId);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid docTypeFieldId)
		{
		    if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeFieldId)
		{
			esDocTypeFieldCurrentNumericValueQuery query = this.GetDynamicQuery();
            // The comparison yields an equality condition on the key column for the query, not a
            // bool.
            query.Where(query.DocTypeFieldId == docTypeFieldId);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeFieldId)
		{
			esParameters parms = new esParameters();
			// The name "DocTypeFieldId" has to match the parameter of the procedure named by
			// es.spLoadByPrimaryKey.
			parms.Add("DocTypeFieldId", docTypeFieldId);
		    return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event if needed.
		/// </summary>
		/// <param name="propertyName">The name of the property that has a new value.</param>
		protected void OnPropertyChanged(string propertyName)
		{
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}
		
		#endregion
		
		#region SetProperty/GetProperty

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}


		public override void SetProperty(string name, object value)
		{
			// A new entity gets its row here, so SetProperty works before any load.
			if (this.Row == null) this.AddNew();
					
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through str: "250" for CurrentValue is parsed to 250, and
				// null or "" stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocTypeFieldId":				this.str.DocTypeFieldId = (string)value; break;
						case "CurrentValue":				this.str.CurrentValue = (string)value; break;
					}
				}
				else
				{
					switch (name)
					{
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						case "CurrentValue":
						
							// Only a boxed Int64 is taken. An int 7 has runtime type System.Int32,
							// matches nothing, and leaves CurrentValue as it was.
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.CurrentValue = (System.Int64?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column of the row's table with no metadata is written raw, with no
				// PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
		
	
		/// <summary>
		/// Maps to DocTypeFieldCurrentNumericValue.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.DocTypeFieldId, value))
					OnPropertyChanged(DocTypeFieldCurrentNumericValueMetadata.PropertyNames.DocTypeFieldId);
			}
		}
		
		/// <summary>
		/// Maps to DocTypeFieldCurrentNumericValue.CurrentValue
		/// </summary>
		virtual public System.Int64? CurrentValue
		{
			get
			{
				return base.GetSystemInt64(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.CurrentValue);
			}
			
			set
			{
				// The event fires only when SetSystemInt64 returns true.
				if(base.SetSystemInt64(DocTypeFieldCurrentNumericValueMetadata.ColumnNames.CurrentValue, value))
					OnPropertyChanged(DocTypeFieldCurrentNumericValueMetadata.PropertyNames.CurrentValue);
			}
		}
		
		#region String Properties
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// esstrings is not serialized, so the wrapper is rebuilt here on first use after
				// deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
				
        [Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFieldCurrentNumericValue entity)
			{
				this.entity = entity;
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					// A null value reads as "", so text bindings never receive null.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String CurrentValue
			{
				get
				{
					System.Int64? data = entity.CurrentValue;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt64 throws FormatException for non-numeric text and
					// OverflowException past 9,223,372,036,854,775,807, for example
					// "9223372036854775808". CurrentValue is then not assigned.
					if(value == null || value.Length == 0)
						entity.CurrentValue = null;
					else
						entity.CurrentValue = System.Convert.ToInt64(value);
				}
			}			
			private esDocTypeFieldCurrentNumericValue entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
		
		#region Query Logic
		/// <summary>
		/// Wires the query's load callback to this entity and shares its connection, so rows the
		/// query loads fill this object.
		/// </summary>
		protected void InitQuery(esDocTypeFieldCurrentNumericValueQuery query)
		{
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			// Checked after PopulateEntity: a result of 2 or more rows throws, because one entity
			// holds a single record.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldCurrentNumericValue can only hold one record of data");
			}

			return val;
		}
		#endregion
	}
}
