/*
 * Represents one stored item, a nullable Guid Id with its contents as a byte array, and loads it
 * by Id through either a dynamic query or the stored procedure named in metadata. On the dynamic
 * path a derived class supplies the query, and InitQuery wires this entity's connection and
 * OnQueryLoaded, which fills the entity and rejects more than one row. Id and Contents read and
 * write the row through the base class and raise PropertyChanged only when the base setter reports
 * a change, while str offers Id as text.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public abstract class esUIThemev7Storage : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result directly, so a
		/// derived class has to override it.
		/// </summary>
		protected virtual esUIThemev7StorageQuery GetDynamicQuery()
		{
			return null;
		}

		public esUIThemev7Storage()
		{

		}
	
		public esUIThemev7Storage(DataRow row)
			: base(row)
		{

		}
		
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Any access type other than DynamicSQL takes the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

        public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
            else
                return this.LoadByPrimaryKeyStoredProcedure(id);
        }

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUIThemev7StorageQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.SingleRow, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Sets the properties from the passed in dictionary of key/value pairs.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		///  Assigns a value to a column in the row.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// A row is added first so that a value can be set on an entity that was never loaded.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values only reach an Id case: null or "" clears Id, and other
				// text is parsed as a Guid, which throws if the text is malformed. Contents has no
				// case here, so a null or string value for Contents leaves that column unchanged.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":	str.Id = (string)value; break; 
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
						case "Contents":

							// Contents takes a value only when its runtime type is exactly a byte
							// array.
							if (value == null || value.GetType().ToString() == "System.Byte[]")
								this.Contents = (System.Byte[])value;
							break;						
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
		
		#region Query Logic
		protected void InitQuery(esUIThemev7StorageQuery query)
		{
			query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			// PopulateEntity has already run, so a multi-row result fills the entity and then
			// throws.
			if (this.RowCount > 1)
			{
				throw new Exception("esUIThemev7Storage can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
		[BrowsableAttribute( false )]
		public esUIThemev7Storage.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUIThemev7Storage.esStrings(this);
				}
				return esstrings;
			}
		}
		
		
		#region esStrings
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUIThemev7Storage entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
                    System.Guid? data = entity.Id;
					// A null Id reads back as an empty string, and any other value reads back as
					// the Guid's standard text.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			

			private esUIThemev7Storage entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;

		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UIThemev7StorageMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(UIThemev7StorageMetadata.ColumnNames.Id, value) && PropertyChanged != null ) PropertyChanged(this, new PropertyChangedEventArgs("Id"));
			}
		}
		
		/// <summary>
		/// The setter raises a Contents change only when SetSystemByteArray reports that the stored
		/// value changed.
		/// </summary>
		public virtual byte[] Contents
		{
			get
			{
				return base.GetSystemByteArray(UIThemev7StorageMetadata.ColumnNames.Contents);
			}
			
			set
			{
				if(base.SetSystemByteArray(UIThemev7StorageMetadata.ColumnNames.Contents, value) && PropertyChanged != null ) PropertyChanged(this, new PropertyChangedEventArgs("Contents"));
			}
		}
    }
}
