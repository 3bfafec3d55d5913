/*
 * Base entity for one DocTypeFieldSpentNumericValue row. It exposes Id, DocTypeFieldId and
 * SpentValue as nullable typed properties, backed by the EntitySpaces row accessors and the column
 * names in DocTypeFieldSpentNumericValueMetadata. Loading by key goes either through a dynamic
 * query obtained from GetDynamicQuery or through a stored procedure called with an "Id" parameter.
 * SetProperty sends string or null input through the esStrings wrapper, which parses the text, and
 * other values straight to the typed properties. Setters raise PropertyChanged, and OnQueryLoaded
 * rejects any result with more than one row.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldSpentNumericValue : esEntity,  INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic works only when a subclass overrides this
		/// to return a query; otherwise it throws NullReferenceException on query.Where.
		/// </summary>
		virtual protected esDocTypeFieldSpentNumericValueQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypeFieldSpentNumericValue()
		{
		}

		public esDocTypeFieldSpentNumericValue(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey
		
		/// <summary>
		/// Chooses the path from the connection's SqlAccessType; any value other than DynamicSQL
		/// uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}		
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldSpentNumericValueQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as parameter "Id" to the procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field is excluded from serialization, so subscribers are not carried along with the
        /// entity.
        /// </summary>
        [field:NonSerialized]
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
        /// Applies each key through SetProperty, so an unknown key throws partway through and
        /// leaves the earlier keys already set.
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
            // Creates a row first, so setting a property on an empty entity starts a new record.
            if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null or string input goes through esStrings, which parses it: for example "42"
				// for SpentValue becomes the Int64 42, and "" or null becomes null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;						
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;						
						case "SpentValue": this.str.SpentValue = (string)value; break;
						default: break;
					}
				}
				else
				{
					// Other values are assigned only when their runtime type matches exactly; a
					// boxed Int32 5 for SpentValue is ignored without an error because its type is
					// System.Int32.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Nullable<System.Guid>)value;
							break;
						case "SpentValue":
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.SpentValue = (System.Nullable<System.Int64>)value;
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
                throw new Exception("SetProperty Error: '" + name + "' not found");
		}

		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSpentNumericValueMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldSpentNumericValueMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}

		/// <summary>
		/// Cached related DocTypeField; the DocTypeFieldId setter clears it.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;


		virtual public System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldSpentNumericValueMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				// On a reported change it drops the cached DocTypeField so it no longer refers to
				// the old id, and notifies for both the reference and the id.
				if(base.SetSystemGuid(DocTypeFieldSpentNumericValueMetadata.ColumnNames.DocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged("DocTypeFieldId");
				}
			}
		}

		virtual public System.Nullable<System.Int64> SpentValue
		{
			get
			{
				return base.GetSystemInt64(DocTypeFieldSpentNumericValueMetadata.ColumnNames.SpentValue);
			}
			
			set
			{
				if(base.SetSystemInt64(DocTypeFieldSpentNumericValueMetadata.ColumnNames.SpentValue, value))
					this.OnPropertyChanged("SpentValue");
			}
		}
		
		/// <summary>
		/// Lazily created string view of the properties, hidden from designers.
		/// </summary>
		[BrowsableAttribute( false )]
		public esDocTypeFieldSpentNumericValue.esStrings str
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
		/// Not serialized; after deserialization it is null and str recreates it on the next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocTypeFieldSpentNumericValue entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null becomes an empty string; otherwise Guid.ToString gives the hyphenated
					// format.
					return (data == null) ? String.Empty : ((System.Nullable<System.Guid>)data).ToString();
				}

				set
				{
					// Empty or null clears the value; a malformed string makes the Guid
					// constructor throw FormatException.
					if(value == null || value.Length == 0)
						this.entity.Id = null;
					else
						this.entity.Id = new System.Guid(value);
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;
					return (data == null) ? String.Empty : ((System.Nullable<System.Guid>)data).ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.DocTypeFieldId = null;
					else
						this.entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String SpentValue
			{
				get
				{
					System.Nullable<System.Int64> data = entity.SpentValue;
					return (data == null) ? String.Empty : ((System.Nullable<System.Int64>)data).ToString();
				}

				set
				{
					// Int64.Parse throws FormatException for non-numeric text and
					// OverflowException outside the Int64 range.
					if(value == null || value.Length == 0)
						this.entity.SpentValue = null;
					else
						this.entity.SpentValue = System.Int64.Parse(value);
				}
			}
			

			private esDocTypeFieldSpentNumericValue entity;
		}
		/// <summary>
		/// Routes the query's loaded table back into this entity and makes the query use this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldSpentNumericValueQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates the entity before checking the row count, so on the exception the rows are
			// already loaded.
			bool retVal = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldSpentNumericValue can only hold one record of data");
			}
			return retVal;
		}
	}
}
