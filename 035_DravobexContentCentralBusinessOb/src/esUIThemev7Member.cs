/*
 * Represents one row pairing a user id with a theme id, both nullable Guids, and loads it by the
 * user id key through either a dynamic query or the stored procedure named in metadata. On the
 * dynamic path a derived class supplies the query, and InitQuery attaches this entity's connection
 * and routes the returned table to OnQueryLoaded, which fills the entity and rejects more than one
 * row. Values are written through the typed Guid properties, which raise PropertyChanged only when
 * the base setter reports a change, and the str wrapper converts text to and from those
 * properties.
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
	public abstract class esUIThemev7Member : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : UIThemev7MemberMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, so a derived class has to override it with a query set up by
		/// InitQuery, because LoadByPrimaryKeyDynamic calls Where on the result directly.
		/// </summary>
		protected virtual esUIThemev7MemberQuery GetDynamicQuery()
		{
			return null;
		}

		public esUIThemev7Member()
		{

		}
	
		public esUIThemev7Member(DataRow row)
			: base(row)
		{

		}
		
		#region LoadByPrimaryKey
		
		public virtual bool LoadByPrimaryKey(System.Guid userId)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(userId);
		}

        public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid userId)
        {
            if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(userId);
            else
                return this.LoadByPrimaryKeyStoredProcedure(userId);
        }

		private bool LoadByPrimaryKeyDynamic(System.Guid userId)
		{
			esUIThemev7MemberQuery query = this.GetDynamicQuery();
			query.Where(query.UserId == userId);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid userId)
		{
			esParameters parms = new esParameters();
			parms.Add("UserId", userId);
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
			// The foreach casts each key to string, and keys are applied one at a time, so an
			// exception on one key leaves the earlier keys already written.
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
			// A row is added first so that a property can be set on an entity that was never
			// loaded.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which turns null or an empty string into
				// a null Guid and parses other text with the Guid constructor, which throws on
				// malformed text; for example, "" for UIThemev7Id clears that column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "UserId":	str.UserId = (string)value; break; 
						case "UIThemev7Id":	str.UIThemev7Id = (string)value; break;
					}
				}
				else
				{
					// Other values are assigned only when their runtime type is exactly Guid, and
					// a value of any other type for a known column is ignored without error.
					switch (name)
					{
						case "UserId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case "UIThemev7Id":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UIThemev7Id = (System.Guid?)value;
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
		protected void InitQuery(esUIThemev7MemberQuery query)
		{
			query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			// PopulateEntity has already run by this point, so a result with several rows fills
			// the entity and then throws.
			if (this.RowCount > 1)
			{
				throw new Exception("esUIThemev7Member can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
		/// <summary>
		/// Created on first access and cached; the backing field is not serialized, so a
		/// deserialized entity rebuilds it on demand.
		/// </summary>
		[BrowsableAttribute( false )]
		public esUIThemev7Member.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUIThemev7Member.esStrings(this);
				}
				return esstrings;
			}
		}
		
		[CLSCompliant(false)]
		internal protected UIThemev7 _UpToUIThemev7ByUIThemev7Id;
		
		#region esStrings
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUIThemev7Member entity)
			{
				this.entity = entity;
			}
			public System.String UserId
			{
				get
				{
                    System.Guid? data = entity.UserId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String UIThemev7Id
			{
				get
				{
					System.Guid? data = entity.UIThemev7Id;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UIThemev7Id = null;
					else
						entity.UIThemev7Id = new System.Guid(value);
				}
			}
			

			private esUIThemev7Member entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;

		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UIThemev7MemberMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(UIThemev7MemberMetadata.ColumnNames.UserId, value) && PropertyChanged != null ) PropertyChanged(this, new PropertyChangedEventArgs("UserId"));
			}
		}
		
		public virtual System.Guid? UIThemev7Id
		{
			get
			{
				return base.GetSystemGuid(UIThemev7MemberMetadata.ColumnNames.UIThemev7Id);
			}
			
			set
			{
				if(base.SetSystemGuid(UIThemev7MemberMetadata.ColumnNames.UIThemev7Id, value))
				{
					// A new key makes the cached related theme stale, so it is dropped, and
					// listeners are told about the related-object property before the key property
					// itself.
					this._UpToUIThemev7ByUIThemev7Id = null;
					this.OnPropertyChanged("UpToUIThemev7ByUIThemev7Id");
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UIThemev7Id"));
					
				}
			}
		}
    }
}
