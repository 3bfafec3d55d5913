/*
 * Abstract entity base holding one SignatureDefinition row with a Guid Id, a Guid DocTypeId and a
 * string Name. LoadByPrimaryKey picks a path from the access type: dynamic SQL builds a query from
 * GetDynamicQuery, and anything else calls the spLoadByPrimaryKey stored procedure. On the dynamic
 * path, InitQuery routes the result table into OnQueryLoaded, which rejects more than one row.
 * Typed properties read and write the row through base helpers and raise PropertyChanged only when
 * the stored value changed. The nested esStrings wraps them as text, and SetProperty uses it for
 * string or null input.
 */
using System;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'SignatureDefinition' table
	/// </summary>

	[Serializable]
	public abstract class esSignatureDefinition : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized; after deserialization the str getter recreates it on first use.
		/// </summary>
		[NonSerialized]
		private esSignatureDefinition.esStrings esstrings;

		#region Dynamic Query Methods

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic dereferences the result at once, so the
		/// dynamic load path needs a derived class that returns a query.
		/// </summary>
		protected virtual esSignatureDefinitionQuery GetDynamicQuery()
		{
			return null;
		}

		public esSignatureDefinition() {}
		public esSignatureDefinition(DataRow row) : base(row) {}

		/// <summary>
		/// The connection's SqlAccessType decides the path: DynamicSQL uses a generated query, and
		/// every other value calls the stored procedure named in the provider map.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{	
			if(((IEntity)this).Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
	
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSignatureDefinitionQuery query = GetDynamicQuery();
			// query.Id returns a new column item, and == on it builds a where condition rather
			// than comparing values.
			query.Where(query.Id == id);
			return query.Load();
		}
	
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// With the default map, spLoadByPrimaryKey is
			// proc_SignatureDefinitionLoadByPrimaryKey, called with a single parameter keyed "Id".
			return Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}

		protected void InitQuery(esSignatureDefinitionQuery query)
		{
			// Wires the loaded table back into this entity and gives the query the entity's
			// connection; a query must pass through here before Load, or its rows would not reach
			// the entity.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// A query matching two or more rows throws instead of returning, because the entity
			// models a single record; a primary-key match yields at most one row.
			if (this.RowCount > 1)
			{
				throw new Exception("esSignatureDefinition can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
 			
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region esProperties
		
			
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// On an empty entity a new row is added first, so SetProperty on a fresh object starts
			// a new record.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string input go through str, which parses text. For example,
				// SetProperty("DocTypeId", "") becomes str.DocTypeId = "" and stores null. Any
				// non-null string routed to a Guid column is parsed with new Guid, which throws on
				// text that is not a Guid.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 
						case "DocTypeId": this.str.DocTypeId = (string)value; break; 
						case "Name": this.str.Name = (string)value; break; 
						default: break;
					}
				}
				else
				{
					// Only the Guid columns appear here, so a non-string, non-null value for Name
					// is ignored. A value whose runtime type is not exactly System.Guid is also
					// dropped without an error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}			
					
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(SignatureDefinitionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// SetSystemGuid returns true only when the stored value changed, so assigning the
				// same Guid raises no PropertyChanged.
				if(base.SetSystemGuid(SignatureDefinitionMetadata.ColumnNames.Id, value))
					OnPropertyChanged(SignatureDefinitionMetadata.PropertyNames.Id);
			}
		}			
					
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(SignatureDefinitionMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(SignatureDefinitionMetadata.ColumnNames.DocTypeId, value))
					OnPropertyChanged(SignatureDefinitionMetadata.PropertyNames.DocTypeId);
			}
		}			
					
		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString(SignatureDefinitionMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(SignatureDefinitionMetadata.ColumnNames.Name, value))
					OnPropertyChanged(SignatureDefinitionMetadata.PropertyNames.Name);
			}
		}


		/// <summary>
		/// Hidden from property browsers, and created lazily on first access; the same wrapper is
		/// then reused.
		/// </summary>
		[BrowsableAttribute( false )]
		public esSignatureDefinition.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esSignatureDefinition.esStrings(this);
				}
				return esstrings;
			}
		}		
		
	
		#endregion

		#region String Properties

	    [Serializable]
		public sealed class esStrings
		{
			private esSignatureDefinition entity;
			public esStrings(esSignatureDefinition entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Guid reads back as an empty string, and a set value is written by
					// Guid.ToString(), for example "d3b07384-d9a0-4c3e-8f8e-2f1b1c1d1e1f".
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Null and "" both clear the column. Other text goes to new Guid, which throws
					// FormatException for anything it cannot parse.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}

			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new Guid(value);
				}
			}

			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					// An empty name is stored as null, so "" and null read back alike as "".
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = value;
				}
			}
		}
		#endregion

	}
}
