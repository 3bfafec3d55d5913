/*
 * Base classes for the PacketTemplateDocType entity and its collection, built on EntitySpaces. The
 * entity reads and writes each column through typed nullable properties and raises PropertyChanged
 * when a base setter reports a change. When a key column changes, it clears the cached related
 * DocType, DocTypeField or PacketTemplate object. The esStrings helper exposes the same columns as
 * text and parses text back. SetProperty routes each incoming value either through that helper or
 * through the typed properties, by the value's runtime type. Loading by primary key uses a dynamic
 * query from GetDynamicQuery or a stored procedure, chosen by access type.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.ComponentModel;
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection base; a dynamic query attached through HookupQuery delivers its rows to
	/// OnQueryLoaded.
	/// </summary>
	[Serializable]
	abstract public class esPacketTemplateDocTypeCollection : esEntityCollection
	{
		public esPacketTemplateDocTypeCollection()
		{
	
		}			
	
		protected override string GetCollectionName()
		{
			return "PacketTemplateDocTypeCollection";
		}
	
		#region Query Logic
		/// <summary>
		/// Wires the query so its loaded DataTable comes back to this collection and the query runs
		/// on the collection's connection.
		/// </summary>
		protected void InitQuery(esPacketTemplateDocTypeQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection from the table and returns true only if at least one row is now
		/// held; an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// The as-cast yields null for any other query type, and InitQuery then throws
		/// NullReferenceException on its first line.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esPacketTemplateDocTypeQuery);
		}
		#endregion

		#region Casting
		
		public virtual PacketTemplateDocType  DetachEntity(PacketTemplateDocType  entity)
		{
			return base.DetachEntity(entity) as PacketTemplateDocType ;
		}
		
		public virtual PacketTemplateDocType  AttachEntity(PacketTemplateDocType  entity)
		{
			return base.AttachEntity(entity) as PacketTemplateDocType ;
		}
		
		public virtual void  Combine(PacketTemplateDocTypeCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; an item of another type comes back as
		/// null.
		/// </summary>
		new public PacketTemplateDocType this[int index]
		{
			get
			{
				return base[index] as PacketTemplateDocType;
			}
		}

		public override Type GetEntityType() { return typeof(PacketTemplateDocType); }		

		#endregion
	}	


	/// <summary>
	/// Entity base meant to hold a single row; OnQueryLoaded rejects any result with more.
	/// </summary>
	[Serializable]
	abstract public class esPacketTemplateDocType : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : PacketTemplateDocTypeMetadata.ColumnNames { }
		#region Virtual Properties
		
		/// <summary>
		/// Cached related objects, one per foreign-key column; each is reset to null when its key
		/// property changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByFinalSortDocTypeFieldId;
		[CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;

		#endregion		
		
		#region Dynamic SQL Query Override
	
		// virtual
		protected virtual esPacketTemplateDocTypeQuery GetDynamicQuery()
		{
			// Returns null here, so LoadByPrimaryKeyDynamic needs a subclass override or it throws
			// NullReferenceException at query.Where.
			return null;
		}

		#endregion
		
		public esPacketTemplateDocType()
		{	
	
		}
		
		public esPacketTemplateDocType(DataRow row)
			: base(row)
		{
	
		}		
		
		/// <summary>
		/// Every access type other than DynamicSQL takes the stored-procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);		
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same choice as the overload above, but taken from the caller's access type instead of
		/// the connection's.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);		
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPacketTemplateDocTypeQuery query = this.GetDynamicQuery();
			// Filters on Id equality; Load's result says whether a row came back.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// Single parameter named Id, passed to the procedure named by es.spLoadByPrimaryKey.
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey , parms);
		}
		
		#region INotifyPropertyChanged (PropertyChanged)
		/// <summary>
		/// Not serialized; after deserialization it is null again and the str getter recreates it
		/// on demand.
		/// </summary>
		[NonSerialized]
		private esPacketTemplateDocType.esStrings esstrings = null;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Override the IsDirty Properties

		public override void SetProperties(IDictionary values)
		{
			// Keys must be strings or the foreach cast throws InvalidCastException; pairs are
			// applied through SetProperty in the dictionary's enumeration order.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first so that the writes below have somewhere to go.
			if (this.Row == null) this.AddNew();
			
			// Only names known to the metadata get the type-based routing below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);			
			
			if (col != null)
			{
				// Strings and null go through the str helper, which parses them. Null matches this
				// branch first, so it clears any known column. Example: SetProperty("ItemOrder",
				// "5") sets ItemOrder to 5 via Convert.ToInt32, while SetProperty("ItemOrder",
				// null) sets it to null.
				if ((value == null || value.GetType().ToString() == "System.String") &&
					 value != System.DBNull.Value)
				{
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break;
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						case "RequiredForCompletion": this.str.RequiredForCompletion = (string)value; break;
						case "LookupFieldValues": this.str.LookupFieldValues = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
						case "FinalSortDocTypeFieldId": this.str.FinalSortDocTypeFieldId = (string)value; break;
						case "FinalSortDir": this.str.FinalSortDir = (string)value; break;
					}
				}
				else if ((value == null || value.GetType().ToString() == "System.Guid") &&
					 value != System.DBNull.Value)
				{
					// A typed value changes a column only when its runtime type matches that
					// column's branch. A long for ItemOrder, a Guid for ItemOrder, or DBNull for
					// any column passes every case and changes nothing.
					switch (name)
					{				
						case "Id": this.Id = (System.Guid)value; break;
						case "PacketTemplateId": this.PacketTemplateId = (System.Guid?)value; break;
						case "DocTypeId": this.DocTypeId = (System.Guid?)value; break;
						case "FinalSortDocTypeFieldId": this.FinalSortDocTypeFieldId = (System.Guid?)value; break;
					}
				}
				else if ((value == null || value.GetType().ToString() == "System.Boolean") &&
					 value != System.DBNull.Value)
				{
					switch (name)
					{				
						case "RequiredForCompletion": this.RequiredForCompletion = (System.Boolean?)value; break;
						case "LookupFieldValues": this.LookupFieldValues = (System.Boolean?)value; break;
					}
				}
				else if ((value == null || value.GetType().ToString() == "System.Int32") &&
					 value != System.DBNull.Value)
				{
					switch (name)
					{				
						case "ItemOrder": this.ItemOrder = (System.Int32?)value; break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column present in the row but not in the metadata is written directly, with no
				// conversion and no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}			
		
		#endregion		

		#region Properties


		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when the base setter returns true.
				if(base.SetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.Id, value))
				{
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Id")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.PacketTemplateId
		/// </summary>
		public virtual System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId, value))
				{
			
					// Clears the cached PacketTemplate and announces
					// UpToPacketTemplateByPacketTemplateId before PacketTemplateId itself;
					// DocTypeId and FinalSortDocTypeFieldId follow the same order for their
					// related objects.
					this._UpToPacketTemplateByPacketTemplateId = null;
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PacketTemplateId")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.DocTypeId
		/// </summary>
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId, value))
				{
			
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DocTypeId")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.RequiredForCompletion
		/// </summary>
		public virtual System.Boolean? RequiredForCompletion
		{
			get
			{
				return base.GetSystemBoolean(PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion);
			}
			
			set
			{
				if(base.SetSystemBoolean(PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion, value))
				{
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("RequiredForCompletion")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.LookupFieldValues
		/// </summary>
		public virtual System.Boolean? LookupFieldValues
		{
			get
			{
				return base.GetSystemBoolean(PacketTemplateDocTypeMetadata.ColumnNames.LookupFieldValues);
			}
			
			set
			{
				if(base.SetSystemBoolean(PacketTemplateDocTypeMetadata.ColumnNames.LookupFieldValues, value))
				{
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("LookupFieldValues")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.ItemOrder
		/// </summary>
		public virtual System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(PacketTemplateDocTypeMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(PacketTemplateDocTypeMetadata.ColumnNames.ItemOrder, value))
				{
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ItemOrder")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.FinalSortDocTypeFieldId
		/// </summary>
		public virtual System.Guid? FinalSortDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDocTypeFieldId, value))
				{
			
					this._UpToDocTypeFieldByFinalSortDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByFinalSortDocTypeFieldId");
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("FinalSortDocTypeFieldId")); }
				}
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplateDocType.FinalSortDir
		/// </summary>
		public virtual System.String FinalSortDir
		{
			get
			{
				return base.GetSystemString(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDir);
			}
			
			set
			{
				if(base.SetSystemString(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDir, value))
				{
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("FinalSortDir")); }
				}
			}
		}
		

		#endregion	
		

		#region String Properties

		/// <summary>
		/// Browsable(false) keeps this text view out of property grids; it is created on first use
		/// and then kept for the entity.
		/// </summary>
		[Browsable(false)]
		public esPacketTemplateDocType.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esPacketTemplateDocType.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Text view over the entity. Getters give an empty string for null; setters turn null or
		/// empty text into null and parse anything else.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esPacketTemplateDocType entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a GUID.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
	
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.PacketTemplateId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
	
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.DocTypeId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
	
			public System.String RequiredForCompletion
			{
				get
				{
					System.Boolean? data = entity.RequiredForCompletion;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "false" in any case but throws
					// FormatException for "1" or "yes". The getter writes "True" or "False", so a
					// round trip keeps the value.
					entity.RequiredForCompletion = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value);
				}
			}
			
	
			public System.String LookupFieldValues
			{
				get
				{
					System.Boolean? data = entity.LookupFieldValues;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.LookupFieldValues = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value);
				}
			}
			
	
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for "abc" and OverflowException for
					// "3000000000", which exceeds 2147483647.
					entity.ItemOrder = value == null || value.Length == 0 ? (System.Int32?)null : Convert.ToInt32(value);
				}
			}
			
	
			public System.String FinalSortDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.FinalSortDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.FinalSortDocTypeFieldId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
	
			public System.String FinalSortDir
			{
				get
				{
					System.String data = entity.FinalSortDir;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text is stored as null, so through this helper an empty FinalSortDir
					// and a null one both read back as empty.
					entity.FinalSortDir = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
			

			private esPacketTemplateDocType entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Same wiring as the collection's, but using the entity's connection.
		/// </summary>
		protected void InitQuery(esPacketTemplateDocTypeQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Checked after populating: two or more rows throw, and otherwise the method returns
			// what PopulateEntity reported.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esPacketTemplateDocType can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
	}
}
