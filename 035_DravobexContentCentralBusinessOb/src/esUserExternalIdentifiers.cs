/*
 * Abstract base for an entity holding one UserExternalIdentifiers row, keyed by the Guid UserId,
 * with a nullable Guid QuickBooksOnlineSub. LoadByPrimaryKey uses a dynamic query or the key
 * stored procedure, depending on the access type. The dynamic query comes from GetDynamicQuery,
 * which a derived class overrides and wires through InitQuery so OnQueryLoaded fills this entity
 * and rejects more than one row. Typed setters raise PropertyChanged when the base setter reports
 * a change, esStrings gives a text view of both columns, and SetProperty dispatches by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserExternalIdentifiers : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here; LoadByPrimaryKeyDynamic dereferences it, so dynamic loading relies on
		/// an override.
		/// </summary>
		protected virtual esUserExternalIdentifiersQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserExternalIdentifiers()
		{

		}
	
		public esUserExternalIdentifiers(DataRow row)
			: base(row)
		{}
		
		/// <summary>
		/// Routes on the connection's access type: DynamicSQL filters on UserId, and any other
		/// value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid userId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(userId);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(userId);
			}
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid userId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(userId);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(userId);
			}
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid userId)
		{
			esUserExternalIdentifiersQuery query = this.GetDynamicQuery();
			query.Where(query.UserId == userId);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as parameter "UserId" to the procedure named by es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid userId)
		{
			esParameters parms = new esParameters();
			parms.Add("UserId", userId);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Each entry goes through SetProperty in the dictionary's order; keys must be strings or
		/// the foreach cast throws.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Adds a row if there is none. For a known property, null or text goes through str and a
		/// Guid goes through the typed property; other types are not applied. For example,
		/// SetProperty("QuickBooksOnlineSub", "") stores null, while passing an int leaves the
		/// value as it was. Unknown names are written raw if the table has such a column; otherwise
		/// an exception is thrown.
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
						case "UserId":						this.str.UserId = (string)value; break;							
						case "QuickBooksOnlineSub":						this.str.QuickBooksOnlineSub = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						case "QuickBooksOnlineSub":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.QuickBooksOnlineSub = (System.Nullable<System.Guid>)value;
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

		/// <summary>
		/// Maps to UserExternalIdentifiers.UserId
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(UserExternalIdentifiersMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(UserExternalIdentifiersMetadata.ColumnNames.UserId, value))
				{
					this.OnPropertyChanged("UserId");
				}
			}
		}

		/// <summary>
		/// Maps to UserExternalIdentifiers.QuickBooksOnlineSub
		/// </summary>
		virtual public System.Nullable<System.Guid> QuickBooksOnlineSub
		{
			get
			{
				return base.GetSystemGuid(UserExternalIdentifiersMetadata.ColumnNames.QuickBooksOnlineSub);
			}
			
			set
			{
				if(base.SetSystemGuid(UserExternalIdentifiersMetadata.ColumnNames.QuickBooksOnlineSub, value))
				{
					this.OnPropertyChanged("QuickBooksOnlineSub");
				}
			}
		}

		[BrowsableAttribute( false )]
		public esUserExternalIdentifiers.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUserExternalIdentifiers.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Not serialized, so str creates a fresh view after deserialization.
		/// </summary>
		[NonSerialized]
		private esUserExternalIdentifiers.esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserExternalIdentifiers entity)
			{
				this.entity = entity;
			}

			private esUserExternalIdentifiers entity;
			
			public System.String UserId
			{
				get
				{
					// A null reads as ""; a value prints as the Guid's default hyphenated string.
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// A null or "" clears the key; other text must parse as a Guid or the
					// constructor throws FormatException.
					if(value == null || value.Length == 0)
						this.entity.UserId = null;
					else
						this.entity.UserId = new Guid(value);
				}
			}

			public System.String QuickBooksOnlineSub
			{
				get
				{
					System.Nullable<System.Guid> data = entity.QuickBooksOnlineSub;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						this.entity.QuickBooksOnlineSub = null;
					else
						this.entity.QuickBooksOnlineSub = new Guid(value);
				}
			}

		}

		protected void InitQuery(esUserExternalIdentifiersQuery query)
		{
			query.OnLoadDelegate =  this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		

		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// Fills the entity first, then throws if the result held more than one row; otherwise
			// it returns what PopulateEntity returned.
			bool dataFound = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esUserExternalIdentifiers can only hold one record of data");
            }

			return dataFound;
		}
	}
}
