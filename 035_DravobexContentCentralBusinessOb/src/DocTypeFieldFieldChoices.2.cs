/*
 * Gives the DocTypeFieldFieldChoices table an abstract typed collection and an abstract single-row
 * entity on top of EntitySpaces. Both point a query's OnLoadDelegate at their own OnQueryLoaded
 * and pass on their connection, so a loaded DataTable flows back into the collection's rows or the
 * entity's single row. The entity loads by its DocTypeFieldId key through either a dynamic query
 * or the key-load stored procedure, depending on the access type. It exposes its two columns as
 * typed properties that raise PropertyChanged, and as strings through the esStrings wrapper, which
 * SetProperty uses for string input.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldFieldChoices' table
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldFieldChoicesCollection : esEntityCollection
	{
		public esDocTypeFieldFieldChoicesCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocTypeFieldFieldChoicesCollection";
		}
	
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at OnQueryLoaded and gives it this collection's
		/// connection, so the query runs on that connection and fills this collection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldFieldChoicesQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{	
			this.PopulateCollection(table);		
			// Fills the collection from the table and reports whether any row came back; an empty
			// table yields false.
			return (this.RowCount > 0)  ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The query passed in must be an esDocTypeFieldFieldChoicesQuery, since the as cast
			// yields null for any other type.
			this.InitQuery(query as esDocTypeFieldFieldChoicesQuery);
		}
		#endregion
		
		#region Methods

		public virtual DocTypeFieldFieldChoices DetachEntity(DocTypeFieldFieldChoices entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldFieldChoices;
		}
		
		public virtual DocTypeFieldFieldChoices AttachEntity(DocTypeFieldFieldChoices entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldFieldChoices;
		}

		public virtual void Combine(DocTypeFieldFieldChoicesCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; an element of another type comes back
		/// as null through the as cast.
		/// </summary>
		new public DocTypeFieldFieldChoices this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldFieldChoices;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldFieldChoices);
		}
		#endregion
	}

	/// <summary>
	/// Encapsulates the 'DocTypeFieldFieldChoices' table
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldFieldChoices : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public esDocTypeFieldFieldChoices()
		{

		}

		public esDocTypeFieldFieldChoices(DataRow row)
			: base(row)
		{

		}
	
		/// <summary>
		/// This event fires when a property value changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the property value that is changing.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		#region LoadByPrimaryKey
		
		public virtual bool LoadByPrimaryKey(System.Guid docTypeFieldId)
		{
			// Picks the load path from the connection's access type. DynamicSQL builds a WHERE on
			// DocTypeFieldId, and any other value calls the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldId);
		}

		/// <summary>
		/// Makes the same choice, but the caller fixes the access type instead of it being read
		/// from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid docTypeFieldId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeFieldId)
		{
			esDocTypeFieldFieldChoicesQuery query = this.GetDynamicQuery();
			// Filters on the single-column primary key; if more than one row comes back,
			// OnQueryLoaded throws.
			query.Where(query.DocTypeFieldId == docTypeFieldId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeFieldId)
		{
			esParameters parms = new esParameters();
			// The procedure named by es.spLoadByPrimaryKey receives the key under the parameter
			// name DocTypeFieldId.
			parms.Add("DocTypeFieldId",docTypeFieldId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion
		
		#region Dynamic Query API
		/// <summary>
		/// Returns null in this type. LoadByPrimaryKeyDynamic calls Where on the result, so dynamic
		/// loading needs an override that returns a query.
		/// </summary>
		protected virtual esDocTypeFieldFieldChoicesQuery GetDynamicQuery()
		{
			return null;
		}

		#endregion

		#region Utility Functions
		public override void SetProperties(IDictionary values)
		{
			// The foreach casts each key to string, so a non-string key throws
			// InvalidCastException. Values are applied in the dictionary's enumeration order.
			foreach (string propertyName in values.Keys)
				this.SetProperty(propertyName, values[propertyName]);
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so the column lookup and the direct row write below have a row
			// to work on.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// The test compares the exact runtime type name, so only null and System.String
				// values take the string route. For example, "" sets DocTypeFieldId to null, while
				// text that is not a Guid makes the Guid constructor throw FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;						
						case "FieldChoices": this.str.FieldChoices = (string)value; break;						
						default: break;
					}
				}
				else
				{
					// For non-string values, only a Guid for DocTypeFieldId is applied. Any other
					// type, including a non-string value for FieldChoices, falls to default and is
					// ignored without error.
					switch (name)
					{
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a mapped property but exists as a column in the row's table
				// is written directly, with no conversion and no change event. Any other name
				// throws.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		#endregion
		
		#region esStrings
		/// <summary>
		/// Access strings for this object. Useful in situations where typed values are not
		/// required. Makes setting object values from the UI easier.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{		
			public esStrings(esDocTypeFieldFieldChoices entity)
			{
				this.entity = entity;
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					// Null is shown as an empty string, and a Guid is formatted by
					// Convert.ToString in its default hyphenated form.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null and empty input both clear the value, so a blank UI field maps to null
					// rather than to an empty Guid.
					if(value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String FieldChoices
			{
				get
				{
					System.String data = entity.FieldChoices;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.FieldChoices = null;
					else
						entity.FieldChoices = System.Convert.ToString(value);
				}
			}
			
			
			private esDocTypeFieldFieldChoices entity;
		}
		#endregion
		
		#region Properties

		public virtual System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldFieldChoicesMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid returns true, and it carries the
				// property name.
				if(base.SetSystemGuid(DocTypeFieldFieldChoicesMetadata.ColumnNames.DocTypeFieldId, value))
					OnPropertyChanged("DocTypeFieldId");
			}
		}
		
		public virtual System.String FieldChoices
		{
			get
			{
				return base.GetSystemString(DocTypeFieldFieldChoicesMetadata.ColumnNames.FieldChoices);
			}
			
			set
			{
				// As with the key, PropertyChanged is raised only when the base setter returns
				// true.
				if(base.SetSystemString(DocTypeFieldFieldChoicesMetadata.ColumnNames.FieldChoices, value))
					OnPropertyChanged("FieldChoices");
			}
		}
		
		#endregion
		
		#region String Properties
		
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// The wrapper is created on first use and cached. esstrings is not serialized, so
				// after deserialization a new wrapper is built on the next access.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}

				return esstrings;
			}
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esDocTypeFieldFieldChoicesQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{	
			// The entity is populated before the count check, so with more than one row the
			// exception comes after the data has been loaded. Otherwise the result is whatever
			// PopulateEntity reported.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldFieldChoices can only hold one record of data");
			}

			return dataFound;
		}
		#endregion	
		
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
