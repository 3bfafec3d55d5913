using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so callers work with a concrete subclass; any non-null GetDynamicQuery has to come
	/// from that subclass.
	/// </summary>
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemData : esEntity, INotifyPropertyChanged
	{
		public esCaptureJobSinglePageImageItemData()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow instead of starting empty; the row is handed to the base
		/// constructor.
		/// </summary>
		public esCaptureJobSinglePageImageItemData(DataRow row)
			: base(row)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// When called raises the PropertyChanged event.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// The event is raised only when at least one handler is attached; with none, a
			// property still changes in the row without notice.
			if(PropertyChanged != null) {
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Dynamically builds a where clause based on primary key values passed in then executes it.
		/// Then returns to the first record found, so keep unique primary keys in mind.
		/// Useful so you don't have to predefine indexers for your PK in the business layer.
		/// </summary>
		public virtual bool LoadByPrimaryKey(Guid captureJobSinglePageImageItemId)
		{
			// Routes on the access type configured on this entity's connection; any value other
			// than DynamicSQL, including StoredProcedure, takes the procedure path.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL) {
				return this.LoadByPrimaryKeyDynamic(captureJobSinglePageImageItemId);
			}
			else {
				return this.LoadByPrimaryKeyStoredProcedure(captureJobSinglePageImageItemId);
			}
		}

		/// <summary>
		/// Dynamically builds a where clause based on primary key values passed in then executes it.
		/// Then returns to the first record found, so keep unique primary keys in mind.
		/// Useful so you don't have to predefine indexers for your PK in the business layer.
		/// </summary>
		/// <param name="sqlAccessType">Enum that indicates DynamicSQL or StoredProcedure.</param>
		/// <param name="captureJobSinglePageImageItemId">Primary key Property captureJobSinglePageImageItemId</param>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid captureJobSinglePageImageItemId)
		{
			// Same routing as the overload above, except that the caller chooses the access type
			// instead of the connection.
			if(sqlAccessType == esSqlAccessType.DynamicSQL) {
				return this.LoadByPrimaryKeyDynamic(captureJobSinglePageImageItemId);
			}
			else {
				return this.LoadByPrimaryKeyStoredProcedure(captureJobSinglePageImageItemId);
			}
		}

		#region Query Logic
		private bool LoadByPrimaryKeyDynamic(Guid captureJobSinglePageImageItemId)
		{
			// GetDynamicQuery returns null in this class, so this path relies on an override
			// supplying the query object.
			esCaptureJobSinglePageImageItemDataQuery query = this.GetDynamicQuery();
			// Comparing the key query item with the argument builds the where condition; Load runs
			// the filtered select and its bool becomes this method's result.
			query.Where(query.CaptureJobSinglePageImageItemId == captureJobSinglePageImageItemId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(Guid captureJobSinglePageImageItemId)
		{
			esParameters parms = new esParameters();
			// The parameter name has to match the one the load-by-key procedure declares.
			parms.Add("CaptureJobSinglePageImageItemId", captureJobSinglePageImageItemId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region esGetDynamicQuery
		protected virtual esCaptureJobSinglePageImageItemDataQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion 
		
		#region esIQueryable Members

		#region Query Logic
		/// <summary>
		/// Wires a query to this entity: the query's loaded table is passed to OnQueryLoaded, and
		/// the query uses this entity's connection, so the dynamic load reads from the same
		/// database.
		/// </summary>
		protected void InitQuery(esCaptureJobSinglePageImageItemDataQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the row check, so when two rows match, the entity is
			// filled first and the exception is thrown afterwards.
			bool result = this.PopulateEntity(table);
			if (this.RowCount > 1) throw new Exception("esCaptureJobSinglePageImageItemData can only hold one record of data");
			return result;
		}
		#endregion
		#endregion
		
		#region esDynamicSetProperty Method
		public override void SetProperties(IDictionary values)
		{
			// Applies the entries in the dictionary's key order; a name that is neither a mapped
			// property nor a row column throws, stopping the loop with earlier entries already
			// applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// The first assignment on an empty entity adds a row, so the typed setters have a row
			// to write into.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
		        // Strings and nulls go through esStrings, which parses text into the column type;
		        // for example, "" for the key stores null, and text that is not a Guid makes new
		        // Guid throw FormatException.
		        if (value == null || value.GetType() == typeof(System.String))
		        {
				    // Use the strongly typed property
					switch (name)
					{
						case "CaptureJobSinglePageImageItemId":			str.CaptureJobSinglePageImageItemId = (string)value; break; 
						case "ItemOcrXml":	str.ItemOcrXml = (string)value; break; 
						default: break;
					}
		        }
		        else
		        {
				    // Use the strongly typed property
					switch (name)
					{
						// Non-string values are applied only when their runtime type matches the
						// column exactly; a value of another type, such as an int for the key, is
						// skipped without error.
						case "CaptureJobSinglePageImageItemId":
							if (value == null || value.GetType() == typeof(System.Guid))
								this.CaptureJobSinglePageImageItemId = (System.Guid?)value;
							break; 
						case "ItemData":
							if (value == null || value.GetType() == typeof(System.Byte[]))
								this.ItemData = (System.Byte[])value;
							break; 
						case "ItemDataCcittGroup4":
							if (value == null || value.GetType() == typeof(System.Byte[]))
								this.ItemDataCcittGroup4 = (System.Byte[])value;
							break; 
						default: break;
					}
		        }
		    }
		    else
		    {
		        // A name without property metadata can still be set if the row's table has a
		        // column of that name; otherwise an exception names it.
		        if (this.Row.Table.Columns.Contains(name))
		            this.Row[name] = value;
		        else
		            throw new Exception("SetProperty Error: '" + name + "' not found");
		    }
		}
		#endregion
			
		#region Properties
	
		public virtual Guid? CaptureJobSinglePageImageItemId
		{
			get
			{
				return this.GetSystemGuid(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.CaptureJobSinglePageImageItemId);
			}
			
			set
			{
				    if (base.SetSystemGuid(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.CaptureJobSinglePageImageItemId, value))
				 {
				 	OnPropertyChanged("CaptureJobSinglePageImageItemId");
				 }
			}
		}
		
		public virtual byte[] ItemData
		{
			get
			{
				return this.GetSystemByteArray(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemData);
			}
			
			set
			{
				    if (base.SetSystemByteArray(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemData, value))
				 {
				 	OnPropertyChanged("ItemData");
				 }
			}
		}
		
		public virtual byte[] ItemDataCcittGroup4
		{
			get
			{
				return this.GetSystemByteArray(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemDataCcittGroup4);
			}
			
			set
			{
				    if (base.SetSystemByteArray(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemDataCcittGroup4, value))
				 {
				 	OnPropertyChanged("ItemDataCcittGroup4");
				 }
			}
		}
		
		public virtual string ItemOcrXml
		{
			get
			{
				return this.GetSystemString(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemOcrXml);
			}
			
			set
			{
				    if (base.SetSystemString(CaptureJobSinglePageImageItemDataMetadata.ColumnNames.ItemOcrXml, value))
				 {
				 	OnPropertyChanged("ItemOcrXml");
				 }
			}
		}
			
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily; the backing field is NonSerialized, so after deserialization it
				// is null and is rebuilt here on the next access.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		#endregion
		
		#region 
		
		#region String Properties

		/// <summary>
		/// Text view of the entity: getters turn null into String.Empty, and setters turn null or
		/// empty text into null before writing through the typed properties.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCaptureJobSinglePageImageItemData entity)
			{
				this.entity = entity;
			}
			
			public string CaptureJobSinglePageImageItemId
			{
				get
				{
					Guid? data = entity.CaptureJobSinglePageImageItemId;
					// Convert.ToString on a Guid gives the hyphenated 32-hex-digit form, which new
					// Guid in the setter below parses back.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CaptureJobSinglePageImageItemId = null; 
					else
						entity.CaptureJobSinglePageImageItemId = new Guid(value);
				}
			}
			
			public string ItemOcrXml
			{
				get
				{
					string data = entity.ItemOcrXml;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ItemOcrXml = null; 
					else
						entity.ItemOcrXml = Convert.ToString(value);
				}
			}
			

			/// <summary>
			/// The entity whose typed properties every accessor here reads and writes.
			/// </summary>
			private esCaptureJobSinglePageImageItemData entity;
		}
		#endregion
		
		[NonSerialized]
		private esCaptureJobSinglePageImageItemData.esStrings esstrings;
		#endregion
		
	}
}
