using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Base collection of UIThemeStorage entities. Typed members cast the base results with as, so
	/// a mismatched type yields null rather than an exception.
	/// </summary>
	[Serializable]
	abstract public class esUIThemeStorageCollection : EntitySpaces.Core.esEntityCollection
	{
		public esUIThemeStorageCollection()
		{
	
		}
	
		protected override string GetCollectionName()
		{
			return "UIThemeStorageCollection";
		}				
		
		#region OnQuerySelect Method
		/// <summary>
		/// Hooks the query's load handler and connection to this collection.
		/// </summary>
		/// <param name="query">The query to initialize.</param>
		protected void InitQuery(esUIThemeStorageQuery query)
		{	
			// Query results populate this collection, and the query runs on the collection's
			// connection.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		#region Private Method OnQueryLoaded
		/// <summary>
		/// Called after a Dynamic Query uses the PopulateDelegate property of a Query.
		/// </summary>
		/// <param name="table">A <see cref="System.Data.DataTable"/> that is the result of a query.</param>
		/// <returns>True if the method has been handled.</returns>

		protected bool OnQueryLoaded(DataTable table)
		{
			// Loads every returned row.
			this.PopulateCollection(table);
			// An empty result reports false even though the load itself succeeded.
			return (this.RowCount > 0);
		}
		#endregion

		#endregion
		#region AttachEntityToQuery
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			// A query of any other type becomes null here, and InitQuery then dereferences it.
			this.InitQuery(query as esUIThemeStorageQuery);
		}		
		#endregion

		#region DetachEntity

		/// <summary>
		/// Detaches a UIThemeStorage from the current UIThemeStorageCollection.
		/// </summary>
		/// <returns>Returns a UIThemeStorage if the parameter was actually detached, Null otherwise.</returns>
		public virtual UIThemeStorage DetachEntity(UIThemeStorage entity)
		{
			// Returns null when the entity was not detached.
			return base.DetachEntity(entity) as UIThemeStorage;
		}
		#endregion
		
		#region AttachEntity

		/// <summary>
		/// Adds a single UIThemeStorage to the current UIThemeStorageCollection.
		/// </summary>
		/// <returns>Returns a UIThemeStorage if the parameter was actually attached, Null otherwise.</returns>
		public virtual UIThemeStorage AttachEntity(UIThemeStorage entity)
		{
			// Returns null when the entity was not attached.
			return base.AttachEntity(entity) as UIThemeStorage;
		}
		#endregion

		#region Combine

		/// <summary>
		/// Adds the entities from a Collection to the current UIThemeStorageCollection.
		/// </summary>
		public virtual void Combine(UIThemeStorageCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		public UIThemeStorage this[int index]
		{
			// Returns null when the item at the index is not a UIThemeStorage.
			get { return base[index] as UIThemeStorage; }
		}

		public override Type GetEntityType()
		{
			return typeof(UIThemeStorage);
		}
	}
	
	/// <summary>
	/// Base entity for one UIThemeStorage row: a Guid key and binary contents.
	/// </summary>
	[Serializable]
	abstract public class esUIThemeStorage : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{		
		/// <summary>
		/// Not serialized; the str getter rebuilds it on first access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// A derived class must return a real query here. The dynamic load path calls Where on the
		/// result without a null check.
		/// </summary>
		virtual protected esUIThemeStorageQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public esUIThemeStorage()
		{
		}

		/// <summary>
		/// Constructor used by the row factory methods.
		/// </summary>
		/// <param name="row"></param>
		public esUIThemeStorage(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Loads a single row from the database.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			// Only DynamicSQL uses the ad hoc query. Every other access type goes through the
			// stored procedure.
			if(base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads a single row from the database.
		/// </summary>
		/// <param name="sqlAccessType"></param>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads a single row from the database using a ad hoc SQL statement.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUIThemeStorageQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Loads a single row from the database using a stored procedure.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name must match what the load-by-key procedure declares.
			parms.Add("Id", id);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region Properties
	
        /// <summary>
        /// Occurs when a new property value is being set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        protected void OnPropertyChanged(String propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the check and the call
            // from causing a null invocation.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
		/// <summary>
		/// Set the value for the specified property.
		/// </summary>
		/// <param name="values">An IDictionary instance containing the properties to set.</param>
		public override void SetProperties(IDictionary values)
		{
			foreach(string key in values.Keys)
			{
				this.SetProperty(key, values[key]);
			}
		}

		/// <summary>
		/// Set the specified parameter.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The new value of the property to set.</param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first so every branch below has a row to write to.
			if(this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if(col != null)
			{
				// Only Id has a string conversion. Null or string values for Contents are ignored,
				// so Contents cannot be cleared through SetProperty.
				if(value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id":					str.Id = (string)value; break;							
						default:
                            break;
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

							// Contents is accepted only as a byte array, compared by exact type
							// name.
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
				// Covers columns present in the row's table but not in the metadata, written
				// without conversion.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}


		/// <summary>
		/// Id
		/// </summary>
		virtual public System.Guid? Id
		{
            get
            {
                return base.GetSystemGuid(UIThemeStorageMetadata.ColumnNames.Id);
            }

			set
			{
                if (base.SetSystemGuid(UIThemeStorageMetadata.ColumnNames.Id, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(UIThemeStorageMetadata.ColumnNames.Id));
                    }
                }
			}
		}		
		
		/// <summary>
		/// Contents
		/// </summary>
		virtual public System.Byte[] Contents
		{
            get
            {
                return base.GetSystemByteArray(UIThemeStorageMetadata.ColumnNames.Contents);
            }

			set
			{
                if (base.SetSystemByteArray(UIThemeStorageMetadata.ColumnNames.Contents, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(UIThemeStorageMetadata.ColumnNames.Contents));
                    }
                }
			}
		}		
		#endregion
		
		#region String Properties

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
		sealed public class esStrings
		{
			public esStrings(esUIThemeStorage entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			

			private esUIThemeStorage entity;
		}
		#endregion

		#region OnQuerySelect Method
		/// <summary>
		/// Hooks the query's load handler and connection to this entity.
		/// </summary>
		/// <param name="query">The query to initialize.</param>
		protected void InitQuery(esUIThemeStorageQuery query)
		{	
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		#region Private Method OnQueryLoaded
		/// <summary>
		/// Called after a Dynamic Query uses the PopulateDelegate property of a Query.
		/// </summary>
		/// <param name="table">A <see cref="System.Data.DataTable"/> that is the result of a query.</param>
		/// <returns>True if the method has been handled.</returns>
        [DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);
			
			// Checked after population, so the rows are already loaded when this throws.
			if(this.RowCount > 1)
			{
				throw new Exception("esUIThemeStorage can only hold one record of data");
			}
			return retVal;
		}

		#endregion
		
		#endregion
	}
	
	[Serializable]
	abstract public class esUIThemeStorageQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return UIThemeStorageMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, UIThemeStorageMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem Contents
		{
			get
			{
				// Binary column; it has no string form in esStrings.
				return new esQueryItem(this, UIThemeStorageMetadata.ColumnNames.Contents, esSystemType.ByteArray);
			}
		}
		
	}
}
