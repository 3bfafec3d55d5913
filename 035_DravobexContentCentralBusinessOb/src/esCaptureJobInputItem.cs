/*
 * Holds one CaptureJobInputItem record as an entity whose typed nullable properties read and write
 * the underlying DataRow through base Get/Set helpers, raising PropertyChanged only when a helper
 * reports a change. Loading by primary key uses either a dynamic query built from
 * esCaptureJobInputItemQuery or a stored procedure, depending on the connection's or the caller's
 * access type. InitQuery wires a query back to this entity so that OnQueryLoaded fills it and
 * rejects more than one row. SetProperty takes loosely typed values by name and routes text
 * through the nested esStrings wrapper, which converts between strings and each column's type.
 * Changing CaptureJobId also drops the cached related CaptureJob.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The class is abstract, so it is used through a concrete subclass; it is serializable, but
	/// the lazily built string wrapper is excluded from serialization.
	/// </summary>
	[Serializable]
	public abstract class esCaptureJobInputItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related CaptureJob for the CaptureJobId key; the CaptureJobId setter resets it to
		/// null whenever the key changes, so a parent object for the old key is not kept.
		/// </summary>
		[CLSCompliant(false)]
		protected internal CaptureJob _UpToCaptureJobByCaptureJobId;
		
		/// <summary>
		/// Returns null here, yet LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
		/// load path needs an override that returns a query instance.
		/// </summary>
		virtual protected esCaptureJobInputItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esCaptureJobInputItem()
		{
		}
		
		public esCaptureJobInputItem(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Picks the load path from the access type configured on this entity's connection:
		/// DynamicSQL filters a query on Id, and any other setting calls the stored procedure; the
		/// result is whatever the chosen load reports as found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch, but the caller's access type takes precedence over the connection
		/// setting; any value other than DynamicSQL falls through to the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Rows reach this entity only if the returned query's load delegate points at it,
			// which is what InitQuery sets up.
			esCaptureJobInputItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter is named "Id" and the procedure name comes from es.spLoadByPrimaryKey,
			// so both must match what the database procedure expects.
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is raised only when one is attached, which avoids a NullReferenceException
		/// on entities with no listeners.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)	
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's enumeration order. Keys are
		/// cast to string, so a non-string key throws InvalidCastException. An unknown name throws
		/// partway through, and the entries already applied stay in place.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
    		}
		}
        
		/// <summary>
		/// Creates a new row first if the entity has none, so calling this on an empty entity adds
		/// a record before any value is set.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			// Names found in the metadata go through the typed setters. Names missing from the
			// metadata but present as columns of the row's DataTable are written raw, and any
			// other name throws.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name); 
			if (col != null)
			{
				// Null and string values go through esStrings, which parses the text into the
				// column's type. For example, SetProperty("ItemOrder", "7") stores 7, while null
				// or "" stores null. The test compares the runtime type's full name.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "CaptureJobId": this.str.CaptureJobId = (string)value; break;							
						case "Name": this.str.Name = (string)value; break;							
						case "LastWriteTimeUtcTicks": this.str.LastWriteTimeUtcTicks = (string)value; break;							
						case "ItemGroup": this.str.ItemGroup = (string)value; break;							
						case "ItemOrder": this.str.ItemOrder = (string)value; break;							
						case "LastItemInGroup": this.str.LastItemInGroup = (string)value; break;							
						case "QueuedForSplit": this.str.QueuedForSplit = (string)value; break;							
						case "SinglePageSplitComplete": this.str.SinglePageSplitComplete = (string)value; break;							
						case "NoQCardMessageSent": this.str.NoQCardMessageSent = (string)value; break;							
						case "QCardId": this.str.QCardId = (string)value; break;							
						case "EmailCaptureFieldsXml": this.str.EmailCaptureFieldsXml = (string)value; break;							
						case "DirectScanLastPage": this.str.DirectScanLastPage = (string)value; break;							
						case "Priority": this.str.Priority = (string)value; break;							
						case "DisableXmlOdbcLookup": this.str.DisableXmlOdbcLookup = (string)value; break;							
						case "DisableXmlWorkflowProcessing": this.str.DisableXmlWorkflowProcessing = (string)value; break;							
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type name matches the
					// column exactly; otherwise the case breaks without assigning anything. For
					// example, SetProperty("ItemOrder", 7L) is ignored because System.Int64 is not
					// System.Int32. Name and EmailCaptureFieldsXml have no case here, so a
					// non-string value for either is also ignored.
					switch (name)
					{				
						case "Id": if (value == null || value.GetType().ToString() == "System.Guid") this.Id = (System.Guid?)value; break;
						case "CaptureJobId": if (value == null || value.GetType().ToString() == "System.Guid") this.CaptureJobId = (System.Guid?)value; break;
						case "LastWriteTimeUtcTicks": if (value == null || value.GetType().ToString() == "System.Int64") this.LastWriteTimeUtcTicks = (System.Int64?)value; break;
						case "ItemGroup": if (value == null || value.GetType().ToString() == "System.Guid") this.ItemGroup = (System.Guid?)value; break;
						case "ItemOrder": if (value == null || value.GetType().ToString() == "System.Int32") this.ItemOrder = (System.Int32?)value; break;
						case "LastItemInGroup": if (value == null || value.GetType().ToString() == "System.Boolean") this.LastItemInGroup = (System.Boolean?)value; break;
						case "QueuedForSplit": if (value == null || value.GetType().ToString() == "System.Boolean") this.QueuedForSplit = (System.Boolean?)value; break;
						case "SinglePageSplitComplete": if (value == null || value.GetType().ToString() == "System.Boolean") this.SinglePageSplitComplete = (System.Boolean?)value; break;
						case "NoQCardMessageSent": if (value == null || value.GetType().ToString() == "System.Boolean") this.NoQCardMessageSent = (System.Boolean?)value; break;
						case "QCardId": if (value == null || value.GetType().ToString() == "System.Int32") this.QCardId = (System.Int32?)value; break;
						case "DirectScanLastPage": if (value == null || value.GetType().ToString() == "System.Boolean") this.DirectScanLastPage = (System.Boolean?)value; break;
						case "Priority": if (value == null || value.GetType().ToString() == "System.Int32") this.Priority = (System.Int32?)value; break;
						case "DisableXmlOdbcLookup": if (value == null || value.GetType().ToString() == "System.Boolean") this.DisableXmlOdbcLookup = (System.Boolean?)value; break;
						case "DisableXmlWorkflowProcessing": if (value == null || value.GetType().ToString() == "System.Boolean") this.DisableXmlWorkflowProcessing = (System.Boolean?)value; break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Written straight into the DataRow with no type conversion and no PropertyChanged
				// event.
				this.Row[name] = value;
			}
			else
			{
				// Reached when the name is neither a metadata property nor a column of the row's
				// table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The Set helper returns a bool, and PropertyChanged is raised only when it
				// returns true; every property below follows the same pattern.
				if(base.SetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.CaptureJobId
		/// </summary>
		virtual public System.Guid? CaptureJobId
		{
			get
			{
				return base.GetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.CaptureJobId);
			}
			
			set
			{
				// When the key changes, the cached parent is cleared and PropertyChanged is raised
				// for the relation first and then for the key itself.
				if(base.SetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.CaptureJobId, value))
				{
					this._UpToCaptureJobByCaptureJobId = null;
					this.OnPropertyChanged("UpToCaptureJobByCaptureJobId");
					this.OnPropertyChanged("CaptureJobId");
				}
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(CaptureJobInputItemMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(CaptureJobInputItemMetadata.ColumnNames.Name, value))
					this.OnPropertyChanged("Name");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.LastWriteTimeUtcTicks
		/// </summary>
		virtual public System.Int64? LastWriteTimeUtcTicks
		{
			get
			{
				return base.GetSystemInt64(CaptureJobInputItemMetadata.ColumnNames.LastWriteTimeUtcTicks);
			}
			
			set
			{
				if(base.SetSystemInt64(CaptureJobInputItemMetadata.ColumnNames.LastWriteTimeUtcTicks, value))
					this.OnPropertyChanged("LastWriteTimeUtcTicks");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.ItemGroup
		/// </summary>
		virtual public System.Guid? ItemGroup
		{
			get
			{
				return base.GetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.ItemGroup);
			}
			
			set
			{
				if(base.SetSystemGuid(CaptureJobInputItemMetadata.ColumnNames.ItemGroup, value))
					this.OnPropertyChanged("ItemGroup");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.ItemOrder
		/// </summary>
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.ItemOrder, value))
					this.OnPropertyChanged("ItemOrder");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.LastItemInGroup
		/// </summary>
		virtual public System.Boolean? LastItemInGroup
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.LastItemInGroup);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.LastItemInGroup, value))
					this.OnPropertyChanged("LastItemInGroup");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.QueuedForSplit
		/// </summary>
		virtual public System.Boolean? QueuedForSplit
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.QueuedForSplit);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.QueuedForSplit, value))
					this.OnPropertyChanged("QueuedForSplit");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.SinglePageSplitComplete
		/// </summary>
		virtual public System.Boolean? SinglePageSplitComplete
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.SinglePageSplitComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.SinglePageSplitComplete, value))
					this.OnPropertyChanged("SinglePageSplitComplete");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.NoQCardMessageSent
		/// </summary>
		virtual public System.Boolean? NoQCardMessageSent
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.NoQCardMessageSent);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.NoQCardMessageSent, value))
					this.OnPropertyChanged("NoQCardMessageSent");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.QCardId
		/// </summary>
		virtual public System.Int32? QCardId
		{
			get
			{
				return base.GetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.QCardId);
			}
			
			set
			{
				if(base.SetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.QCardId, value))
					this.OnPropertyChanged("QCardId");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.EmailCaptureFieldsXml
		/// </summary>
		virtual public System.String EmailCaptureFieldsXml
		{
			get
			{
				return base.GetSystemString(CaptureJobInputItemMetadata.ColumnNames.EmailCaptureFieldsXml);
			}
			
			set
			{
				if(base.SetSystemString(CaptureJobInputItemMetadata.ColumnNames.EmailCaptureFieldsXml, value))
					this.OnPropertyChanged("EmailCaptureFieldsXml");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.DirectScanLastPage
		/// </summary>
		virtual public System.Boolean? DirectScanLastPage
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DirectScanLastPage);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DirectScanLastPage, value))
					this.OnPropertyChanged("DirectScanLastPage");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.Priority
		/// </summary>
		virtual public System.Int32? Priority
		{
			get
			{
				return base.GetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.Priority);
			}
			
			set
			{
				if(base.SetSystemInt32(CaptureJobInputItemMetadata.ColumnNames.Priority, value))
					this.OnPropertyChanged("Priority");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.DisableXmlOdbcLookup
		/// </summary>
		virtual public System.Boolean? DisableXmlOdbcLookup
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DisableXmlOdbcLookup);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DisableXmlOdbcLookup, value))
					this.OnPropertyChanged("DisableXmlOdbcLookup");
			}
		}
		
		/// <summary>
		/// Maps to CaptureJobInputItem.DisableXmlWorkflowProcessing
		/// </summary>
		virtual public System.Boolean? DisableXmlWorkflowProcessing
		{
			get
			{
				return base.GetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DisableXmlWorkflowProcessing);
			}
			
			set
			{
				if(base.SetSystemBoolean(CaptureJobInputItemMetadata.ColumnNames.DisableXmlWorkflowProcessing, value))
					this.OnPropertyChanged("DisableXmlWorkflowProcessing");
			}
		}
		
		/// <summary>
		/// Creates the wrapper on first access and reuses it afterwards; because the backing field
		/// is NonSerialized, a deserialized entity rebuilds it here on demand.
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
		
		/// <summary>
		/// Points the query's load callback at OnQueryLoaded and gives the query this entity's
		/// connection, so loading the query fills this entity and runs on the same connection.
		/// </summary>
		protected void InitQuery(esCaptureJobInputItemQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row count is checked after PopulateEntity, so a result with two or more rows
			// throws, while one row or none returns whether data was found.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esCaptureJobInputItem can only hold one record of data");
			}

			return dataFound;
		}
		
		#region String Properties
		
		/// <summary>
		/// Text view of the entity: each getter renders the typed value with ToString, or "" for
		/// null, and each setter maps null or "" to null and otherwise parses. Values round-trip:
		/// true reads as "True", and Convert.ToBoolean("True") gives true again.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCaptureJobInputItem entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// An unset Id reads as "", which is the same text the setter turns back into
					// null.
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// The Guid constructor throws FormatException on malformed text, so
					// SetProperty with a bad Guid string fails instead of being ignored.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
	
			public System.String CaptureJobId
			{
				get
				{
					System.Guid? data = entity.CaptureJobId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CaptureJobId = null;
					else
						entity.CaptureJobId = new System.Guid(value);
				}
			}
			
	
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Only null or zero-length text becomes null; whitespace-only text is stored
					// as is.
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = Convert.ToString(value);
				}
			}
			
	
			public System.String LastWriteTimeUtcTicks
			{
				get
				{
					System.Int64? data = entity.LastWriteTimeUtcTicks;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Convert.ToInt64 throws FormatException for non-numeric text and
					// OverflowException for text outside the Int64 range.
					if(value == null || value.Length == 0)
						entity.LastWriteTimeUtcTicks = null;
					else
						entity.LastWriteTimeUtcTicks = Convert.ToInt64(value);
				}
			}
			
	
			public System.String ItemGroup
			{
				get
				{
					System.Guid? data = entity.ItemGroup;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ItemGroup = null;
					else
						entity.ItemGroup = new System.Guid(value);
				}
			}
			
	
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Convert.ToInt32 rejects out-of-range text: "2147483648" throws
					// OverflowException, while "2147483647" is stored.
					if(value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}
			
	
			public System.String LastItemInGroup
			{
				get
				{
					System.Boolean? data = entity.LastItemInGroup;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False", ignoring case and
					// surrounding whitespace, so "1" or "yes" throws FormatException.
					if(value == null || value.Length == 0)
						entity.LastItemInGroup = null;
					else
						entity.LastItemInGroup = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String QueuedForSplit
			{
				get
				{
					System.Boolean? data = entity.QueuedForSplit;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.QueuedForSplit = null;
					else
						entity.QueuedForSplit = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String SinglePageSplitComplete
			{
				get
				{
					System.Boolean? data = entity.SinglePageSplitComplete;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SinglePageSplitComplete = null;
					else
						entity.SinglePageSplitComplete = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String NoQCardMessageSent
			{
				get
				{
					System.Boolean? data = entity.NoQCardMessageSent;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.NoQCardMessageSent = null;
					else
						entity.NoQCardMessageSent = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String QCardId
			{
				get
				{
					System.Int32? data = entity.QCardId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.QCardId = null;
					else
						entity.QCardId = Convert.ToInt32(value);
				}
			}
			
	
			public System.String EmailCaptureFieldsXml
			{
				get
				{
					System.String data = entity.EmailCaptureFieldsXml;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.EmailCaptureFieldsXml = null;
					else
						entity.EmailCaptureFieldsXml = Convert.ToString(value);
				}
			}
			
	
			public System.String DirectScanLastPage
			{
				get
				{
					System.Boolean? data = entity.DirectScanLastPage;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DirectScanLastPage = null;
					else
						entity.DirectScanLastPage = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String Priority
			{
				get
				{
					System.Int32? data = entity.Priority;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Priority = null;
					else
						entity.Priority = Convert.ToInt32(value);
				}
			}
			
	
			public System.String DisableXmlOdbcLookup
			{
				get
				{
					System.Boolean? data = entity.DisableXmlOdbcLookup;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DisableXmlOdbcLookup = null;
					else
						entity.DisableXmlOdbcLookup = Convert.ToBoolean(value);
				}
			}
			
	
			public System.String DisableXmlWorkflowProcessing
			{
				get
				{
					System.Boolean? data = entity.DisableXmlWorkflowProcessing;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DisableXmlWorkflowProcessing = null;
					else
						entity.DisableXmlWorkflowProcessing = Convert.ToBoolean(value);
				}
			}
			

			/// <summary>
			/// The wrapped entity; every property reads and writes through it, so the wrapper holds
			/// no values of its own.
			/// </summary>
			private esCaptureJobInputItem entity;
		}
		#endregion
		
		/// <summary>
		/// Excluded from serialization; the str property recreates it when it is first needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
