/*
 * Base entity for one XmlKeyedSection row. The string properties Id and XmlKeyValuePairs read and
 * write the underlying row, and raise PropertyChanged when a write reports a change.
 * LoadByPrimaryKey picks dynamic SQL or the spLoadByPrimaryKey stored procedure by access type.
 * For dynamic loads, a derived class supplies the query through GetDynamicQuery, and InitQuery
 * points its load callback at OnQueryLoaded, which fills this entity and rejects more than one
 * row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esXmlKeyedSection : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// LoadByPrimaryKeyDynamic calls methods on the returned query, so a derived class must
		/// override this to return a query prepared with InitQuery.
		/// </summary>
		protected virtual esXmlKeyedSectionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esXmlKeyedSection()
		{
	
		}
	
		public esXmlKeyedSection(DataRow row)
			: base(row)
		{
	
		}
	
		#region Load Methods
		
		public virtual bool LoadByPrimaryKey(string id)
		{
			if(base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
	
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, string id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(string id)
		{
			esXmlKeyedSectionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(string id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so setting values on a fresh entity works without an explicit
			// AddNew.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through the str wrappers, so SetProperty("Id", "")
				// stores null rather than an empty string.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{					
						case "Id":			this.str.Id = (string)value; break;							
						case "XmlKeyValuePairs":			this.str.XmlKeyValuePairs = (string)value; break;							
						default:
							break;
					}
				}
				else
				{
					// Both mapped columns are strings, so this switch has no cases and a
					// non-string value for them is not stored.
					switch (name)
					{					
						default:
							break;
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
		
		virtual public string Id
		{
			get
			{
				return base.GetSystemString(XmlKeyedSectionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemString returns true.
				if(base.SetSystemString(XmlKeyedSectionMetadata.ColumnNames.Id, value))
					OnPropertyChanged(XmlKeyedSectionMetadata.PropertyNames.Id);
			}
		}		
		
		virtual public string XmlKeyValuePairs
		{
			get
			{
				return base.GetSystemString(XmlKeyedSectionMetadata.ColumnNames.XmlKeyValuePairs);
			}
			
			set
			{
				if(base.SetSystemString(XmlKeyedSectionMetadata.ColumnNames.XmlKeyValuePairs, value))
					OnPropertyChanged(XmlKeyedSectionMetadata.PropertyNames.XmlKeyValuePairs);
			}
		}		
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first use. Because esstrings is not serialized, it is rebuilt here on
				// the next access after deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		#region String Properties
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esXmlKeyedSection entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.String data = entity.Id;
					// A null value reads back as String.Empty, so callers of str never get null.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null and empty input both become null on the entity.
					entity.Id = (value == null || value.Length == 0) ? null : System.Convert.ToString(value);
				}
			}
			
			public System.String XmlKeyValuePairs
			{
				get
				{
					System.String data = entity.XmlKeyValuePairs;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.XmlKeyValuePairs = (value == null || value.Length == 0) ? null : System.Convert.ToString(value);
				}
			}

			private esXmlKeyedSection entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esXmlKeyedSectionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			// The check runs after PopulateEntity, so when it throws, the entity already holds
			// every loaded row.
			if(base.RowCount > 1)
			{
				throw new Exception("esXmlKeyedSection can only hold one record of data");
			}
			
			return val;
		}		
		#endregion
		
		
		[NonSerialized]
		private esStrings esstrings;
	}
}
