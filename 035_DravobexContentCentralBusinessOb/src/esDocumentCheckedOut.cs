/*
 * Base entity for one DocumentCheckedOut row, keyed by a GUID and holding a document id, a user id
 * and a UTC checkout time. Loading by key goes one of two ways. It can use a dynamic query, which
 * a derived class supplies through GetDynamicQuery and which InitQuery hooks to OnQueryLoaded. It
 * can also use the stored procedure named in the entity's metadata. Typed properties read and
 * write the underlying row, the nested esStrings view converts the same values to and from text,
 * and SetProperty routes name/value pairs to one or the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;


			
namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	abstract public class esDocumentCheckedOut : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : DocumentCheckedOutMetadata.ColumnNames { }
		public esDocumentCheckedOut()
		{

		}
	
		public esDocumentCheckedOut(DataRow row)
			: base(row)
		{
	
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType; the overload below lets the
		/// caller choose instead.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL) 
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

        /// <summary>
        /// Filters on Id; the loaded table comes back through OnQueryLoaded, which fills this
        /// entity.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
            esDocumentCheckedOutQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
 		}

        /// <summary>
        /// Passes the key as a parameter named Id to the procedure held in es.spLoadByPrimaryKey.
        /// </summary>
        private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
            esParameters parms = new esParameters();
            parms.Add("Id", id);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey , parms);
        }

		#endregion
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
		

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row first if there is none, so setting a property on a fresh entity works.
		/// Names found in the metadata go through the typed setters. Other names are written
		/// straight into the row if its table has that column; otherwise an exception is thrown.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
			{
				// Null and string values go through the esStrings setters, which parse text; for
				// example, SetProperty("UserId", "") sets UserId to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "CheckedOutUtc": this.str.CheckedOutUtc = (string)value; break;							
						default:
							break;
					}
				}
				else
				{
					// Non-string values are assigned only when their runtime type matches the
					// column's type exactly. SetProperty("CheckedOutUtc", 5) passes an Int32 and
					// is ignored without error.
					switch (name)
					{				
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;							
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;							
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;							
						case "CheckedOutUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CheckedOutUtc = (System.DateTime?)value;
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
		/// Maps to DocumentCheckedOut.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{	
				return base.GetSystemGuid("Id");
			}
			set
			{	
				// PropertyChanged is raised only when the base setter returns true.
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		/// <summary>
		/// Maps to DocumentCheckedOut.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{	
				return base.GetSystemGuid("DocumentId");
			}
			set
			{	
				// On a successful change, the cached Document for the old key is dropped and
				// listeners are told that UpToDocumentByDocumentId changed as well. The UserId
				// setter does the same for its User.
				if(base.SetSystemGuid("DocumentId", value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					OnPropertyChanged("DocumentId");
				}
			}
		}
		/// <summary>
		/// Maps to DocumentCheckedOut.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{	
				return base.GetSystemGuid("UserId");
			}
			set
			{	
				if(base.SetSystemGuid("UserId", value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		/// <summary>
		/// Maps to DocumentCheckedOut.CheckedOutUtc
		/// </summary>
		virtual public System.DateTime? CheckedOutUtc
		{
			get
			{	
				return base.GetSystemDateTime("CheckedOutUtc");
			}
			set
			{	
				if(base.SetSystemDateTime("CheckedOutUtc", value))
					OnPropertyChanged("CheckedOutUtc");
			}
		}
		
		/// <summary>
		/// Cached related objects; each is cleared whenever its matching foreign-key property
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		#region String Properties

        /// <summary>
        /// Created lazily on first use. The backing field is not serialized, so it is rebuilt on
        /// demand after deserialization.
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
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocumentCheckedOut entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					// A null key reads as an empty string; otherwise the GUID's default string
					// form is returned.
					System.Guid? data = entity.Id;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the value. Any other text must parse as a GUID, or
					// the Guid constructor throws FormatException.
					if(value == null || value.Length == 0)
                    {
						entity.Id = null;
                    }
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}

			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
                    {
						entity.DocumentId = null;
                    }
					else
					{
						entity.DocumentId = new System.Guid(value);
					}
				}
			}

			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
                    {
						entity.UserId = null;
                    }
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}

			public System.String CheckedOutUtc
			{
				get
				{
					System.DateTime? data = entity.CheckedOutUtc;
					// Convert.ToString and Convert.ToDateTime both follow the current culture, so
					// the text round-trips only under the same culture settings.
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
                    {
						entity.CheckedOutUtc = null;
                    }
					else
					{
						entity.CheckedOutUtc = Convert.ToDateTime(value);
					}
				}
			}

			private esDocumentCheckedOut entity;
		}
		#endregion
		
    	#region Dynamic Query Functions

        /// <summary>
        /// Returns null here; dynamic loading relies on a derived class returning a query that has
        /// been passed through InitQuery.
        /// </summary>
        protected virtual esDocumentCheckedOutQuery GetDynamicQuery()
        {
            return null;
        }

        /// <summary>
        /// Wires the query so its loaded table is handed to OnQueryLoaded and so it runs on this
        /// entity's connection.
        /// </summary>
        protected void InitQuery(esDocumentCheckedOutQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
        }

    	#endregion

        #region OnQueryLoaded
        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            bool retVal = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esDocumentCheckedOut can only hold one record of data");
            }

            return retVal;
        }
        #endregion
		
		[NonSerialized]
		private esStrings esstrings;
	}

}
