/*
 * Abstract EntitySpaces entity for one DocumentVersion row. Its typed nullable properties read and
 * write the columns named in DocumentVersionMetadata through the base Get and Set helpers. A
 * setter raises PropertyChanged only when the base setter returns true. LoadByPrimaryKey picks a
 * dynamic query from GetDynamicQuery or the stored procedure in es.spLoadByPrimaryKey, based on
 * the connection's SqlAccessType or an explicit argument. The nested esStrings wrapper shows every
 * column as text and converts both ways, and SetProperty routes values by name either through that
 * wrapper or to the typed properties. InitQuery points a query's load callback at OnQueryLoaded,
 * which fills the entity and rejects results with more than one row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.ComponentModel;
using System.Security.Permissions;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersion : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the column name constants so callers can write
		/// esDocumentVersion.ColumnNames.Id.
		/// </summary>
		public class ColumnNames : DocumentVersionMetadata.ColumnNames { }
		public esDocumentVersion()
		{

		}
	
		public esDocumentVersion(DataRow row) : base(row) 
		{ 

		}
	
		/// <summary>
		/// Any access type other than DynamicSQL, including stored procedures or any other value,
		/// takes the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL) 
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
	
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL) 
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
	
		/// <summary>
		/// GetDynamicQuery returns null in this class, and this method calls Where on its result,
		/// so the dynamic path depends on a subclass override.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
	        esDocumentVersionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
	        // The parameter is named "Id" after the primary key column, and the procedure name
	        // comes from es.spLoadByPrimaryKey.
	        esParameters parms = new esParameters();
  			parms.Add("Id", id);
            return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		/// <summary>
		/// Raised when a property value has changed
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This will raise the PropertyChanged event indicating the propertyName specified has changed
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, so nothing is raised and no event args
			// are allocated.
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	
		/// <summary>
		/// Sets the current properties to values contained in the IDictionary.
		/// </summary>
		/// <param name="values">Key value pair where key is the property name 
		/// and value is the value to use as the current value.</param>
		public override void SetProperties(IDictionary values)
		{
			// Each key is cast to string, so a non-string key throws InvalidCastException. Keys
			// are applied one at a time through SetProperty, so an unknown name throws partway
			// through and leaves the earlier values already set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
	
		/// <summary>
		/// Sets a property using the passed in name.  If the property doesen't exist an Exception
		/// is raised.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The new value for the property.</param>
		public override void SetProperty(string name, object value)
		{
			// Setting a value on an entity with no row first creates one through AddNew, so
			// SetProperty works on a freshly constructed entity.
			if(this.Row == null) this.AddNew();

			// Looks the name up among the metadata property names, which here match the column
			// names one to one.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if(col != null)
			{
				// Null and string values go through the esStrings wrapper, which parses them. For
				// example, SetProperty("VersionMajor", "3") runs str.VersionMajor = "3", which
				// calls Convert.ToInt32 and stores 3. Both null and "" store null.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch(name)
					{
						case "Id": this.str.Id = (string)value; break;												
						case "DocumentId": this.str.DocumentId = (string)value; break;										
						case "VersionMajor": this.str.VersionMajor = (string)value; break;								
						case "VersionMinor": this.str.VersionMinor = (string)value; break;								
						case "DomainUserName": this.str.DomainUserName = (string)value; break;							
						case "ActionType": this.str.ActionType = (string)value; break;									
						case "XmlKeyValuePairs": this.str.XmlKeyValuePairs = (string)value; break;						
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;									
						case "IsCaptureForm": this.str.IsCaptureForm = (string)value; break;							
						case "PagesCaptured": this.str.PagesCaptured = (string)value; break;							
						case "CreatedByWorkflow": this.str.CreatedByWorkflow = (string)value; break;					
					}
				}
				else
				{
					// Other values are assigned only when the runtime type name matches exactly. A
					// long 3 for VersionMajor is "System.Int64", not "System.Int32", so it is
					// silently ignored and nothing changes.
					switch(name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Nullable<System.Guid>)value;
							break;
						case "VersionMajor":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.VersionMajor = (System.Nullable<System.Int32>)value;
							break;
						case "VersionMinor":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.VersionMinor = (System.Nullable<System.Int32>)value;
							break;
						case "DomainUserName":
							if (value == null || value.GetType().ToString() == "System.String")
								this.DomainUserName = (System.String)value;
							break;
						case "ActionType":
							if (value == null || value.GetType().ToString() == "System.String")
								this.ActionType = (System.String)value;
							break;
						case "XmlKeyValuePairs":
							if (value == null || value.GetType().ToString() == "System.String")
								this.XmlKeyValuePairs = (System.String)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "IsCaptureForm":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsCaptureForm = (System.Nullable<System.Boolean>)value;
							break;
						case "PagesCaptured":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.PagesCaptured = (System.Nullable<System.Int32>)value;
							break;
						case "CreatedByWorkflow":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.CreatedByWorkflow = (System.Nullable<System.Boolean>)value;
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
				// A name found neither in the metadata nor in the row's table is rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocumentVersionMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentVersionMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.Id);
			}
		}	
		
		/// <summary>
		/// Holds a cached related Document for this row's DocumentId. The DocumentId setter clears
		/// it whenever the id changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Document _UpToDocumentByDocumentId;	
		virtual public System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentVersionMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				// When the id changes, the cached Document is dropped and
				// "UpToDocumentByDocumentId" is raised before "DocumentId", so listeners know the
				// related object must be fetched again.
				if(base.SetSystemGuid(DocumentVersionMetadata.ColumnNames.DocumentId, value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.DocumentId);
				}
			}
		}	
		
		virtual public System.Nullable<System.Int32> VersionMajor
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionMetadata.ColumnNames.VersionMajor);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionMetadata.ColumnNames.VersionMajor, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.VersionMajor);
			}
		}	
		
		virtual public System.Nullable<System.Int32> VersionMinor
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionMetadata.ColumnNames.VersionMinor);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionMetadata.ColumnNames.VersionMinor, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.VersionMinor);
			}
		}	
		
		virtual public System.String DomainUserName
		{
			get
			{
				return base.GetSystemString(DocumentVersionMetadata.ColumnNames.DomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionMetadata.ColumnNames.DomainUserName, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.DomainUserName);
			}
		}	
		
		virtual public System.String ActionType
		{
			get
			{
				return base.GetSystemString(DocumentVersionMetadata.ColumnNames.ActionType);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionMetadata.ColumnNames.ActionType, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.ActionType);
			}
		}	
		
		virtual public System.String XmlKeyValuePairs
		{
			get
			{
				return base.GetSystemString(DocumentVersionMetadata.ColumnNames.XmlKeyValuePairs);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionMetadata.ColumnNames.XmlKeyValuePairs, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.XmlKeyValuePairs);
			}
		}	
		
		virtual public System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentVersionMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentVersionMetadata.ColumnNames.CreatedUtc, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.CreatedUtc);
			}
		}	
		
		virtual public System.Nullable<System.Boolean> IsCaptureForm
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionMetadata.ColumnNames.IsCaptureForm);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionMetadata.ColumnNames.IsCaptureForm, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.IsCaptureForm);
			}
		}	
		
		virtual public System.Nullable<System.Int32> PagesCaptured
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionMetadata.ColumnNames.PagesCaptured);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionMetadata.ColumnNames.PagesCaptured, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.PagesCaptured);
			}
		}	
		
		virtual public System.Nullable<System.Boolean> CreatedByWorkflow
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionMetadata.ColumnNames.CreatedByWorkflow);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionMetadata.ColumnNames.CreatedByWorkflow, value))
					this.OnPropertyChanged(DocumentVersionMetadata.PropertyNames.CreatedByWorkflow);
			}
		}	
		
        /// <summary>
        /// Returns null here; LoadByPrimaryKeyDynamic needs an override that returns a usable
        /// query.
        /// </summary>
        virtual protected esDocumentVersionQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Created lazily and reused for the entity's lifetime. Browsable(false) keeps it out of
		/// designers and property grids.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esDocumentVersion.esStrings str
		{
			get
			{
				if(esstrings == null)
				{
					esstrings = new esDocumentVersion.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Not serialized, so after deserialization the field is null and str builds a new wrapper
		/// on its next access.
		/// </summary>
		[System.NonSerialized]
		private esDocumentVersion.esStrings esstrings = null;
		
		[Serializable]
		sealed public class esStrings
		{
			/// <summary>
			/// Keeps a reference to the owning entity, so every read and write goes straight
			/// through to that entity's typed properties.
			/// </summary>
			public esStrings(esDocumentVersion entity)
			{
				this.entity = entity;
			}
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// A null value reads as String.Empty, and writing "" back stores null, so null
					// survives a round trip through the wrapper.
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					// Null or empty text clears the value. Any other text goes to the Guid
					// constructor, which throws FormatException if the text is not a valid GUID.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}		
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocumentId;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocumentId = null;
					else
						entity.DocumentId = new Guid(value);
				}		
			}
			
			public System.String VersionMajor
			{
				get
				{
					System.Nullable<System.Int32> data = entity.VersionMajor;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToInt32 parses with the current culture and throws FormatException
					// or OverflowException on bad text, for example "1.5" or "99999999999".
					if(value == null || value.Length == 0) 
						entity.VersionMajor = null;
					else
						entity.VersionMajor = Convert.ToInt32(value);
				}		
			}
			
			public System.String VersionMinor
			{
				get
				{
					System.Nullable<System.Int32> data = entity.VersionMinor;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.VersionMinor = null;
					else
						entity.VersionMinor = Convert.ToInt32(value);
				}		
			}
			
			public System.String DomainUserName
			{
				get
				{
					System.String data = entity.DomainUserName;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					// Empty text becomes null, so "" cannot be stored through this wrapper even
					// though the column's database default is ''.
					if(value == null || value.Length == 0) 
						entity.DomainUserName = null;
					else
						entity.DomainUserName = Convert.ToString(value);
				}		
			}
			
			public System.String ActionType
			{
				get
				{
					System.String data = entity.ActionType;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ActionType = null;
					else
						entity.ActionType = Convert.ToString(value);
				}		
			}
			
			public System.String XmlKeyValuePairs
			{
				get
				{
					System.String data = entity.XmlKeyValuePairs;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.XmlKeyValuePairs = null;
					else
						entity.XmlKeyValuePairs = Convert.ToString(value);
				}		
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToDateTime parses with the current culture, and the getter formats
					// with it too, so the text round-trips only within the same culture.
					if(value == null || value.Length == 0) 
						entity.CreatedUtc = null;
					else
						entity.CreatedUtc = Convert.ToDateTime(value);
				}		
			}
			
			public System.String IsCaptureForm
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsCaptureForm;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any case; text such as "1"
					// throws FormatException.
					if(value == null || value.Length == 0) 
						entity.IsCaptureForm = null;
					else
						entity.IsCaptureForm = Convert.ToBoolean(value);
				}		
			}
			
			public System.String PagesCaptured
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PagesCaptured;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.PagesCaptured = null;
					else
						entity.PagesCaptured = Convert.ToInt32(value);
				}		
			}
			
			public System.String CreatedByWorkflow
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.CreatedByWorkflow;
					return (data == null) ? String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedByWorkflow = null;
					else
						entity.CreatedByWorkflow = Convert.ToBoolean(value);
				}		
			}			
			
			private esDocumentVersion entity;
		}
		
		/// <summary>
		/// Every query used to load this entity must pass through here, so that its results fill
		/// this entity and it runs on the entity's connection.
		/// </summary>
		protected void InitQuery(esDocumentVersionQuery query)
		{
            query.OnLoadDelegate = OnQueryLoaded;		
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table) 
		{
	        bool val = this.PopulateEntity(table);
	        
	        if(this.RowCount > 1)
	        {
	        	throw new Exception("esDocumentVersion can only hold one record of data");
	        }
	        
	        return val;
		}		
	}
}
