/*
 * Holds one row of a signature placement (page, position, font, type, order and link keys) as an
 * EntitySpaces entity, with nullable typed properties over its columns and a string view of each.
 * Loading by primary key runs either a dynamic query from GetDynamicQuery, whose load callback is
 * OnQueryLoaded, or a stored procedure, chosen by the connection's access type or by the caller.
 * SetProperty routes untyped values by runtime type to either the string view or the typed
 * setters. Typed setters raise PropertyChanged only when the base setter returns true, and
 * changing the signatory key also drops the cached parent signatory.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.ComponentModel;

using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureSessionSignatorySignature : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the metadata column names under this entity's type so callers can name
		/// columns through it.
		/// </summary>
		public class ColumnNames : SignatureSessionSignatorySignatureMetadata.ColumnNames { }
		/// <summary>
		/// Cached parent signatory for SignatureSessionSignatoryId; the key's setter nulls it
		/// whenever the key is stored, so a parent for the old key is not kept.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal SignatureSessionSignatory _UpToSignatureSessionSignatoryBySignatureSessionSignatoryId;

		/// <summary>
		/// Supplies the query for the dynamic-SQL load path; LoadByPrimaryKeyDynamic adds its Where
		/// clause to whatever this returns, and this base version returns null.
		/// </summary>
		protected virtual esSignatureSessionSignatorySignatureQuery GetDynamicQuery()
		{
			return null;
		}

		public esSignatureSessionSignatorySignature()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, so the entity reads and writes that row's columns through the
		/// base class.
		/// </summary>
		public esSignatureSessionSignatorySignature(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a query, any
		/// other value calls the stored procedure. Returns whether data was found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the other overload, but the caller picks the access type and the connection's
		/// setting is ignored.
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
			esSignatureSessionSignatorySignatureQuery query = this.GetDynamicQuery();
			// query.Id yields a query item, so the comparison becomes a SQL condition on the Id
			// column rather than a bool.
			query.Where(query.Id == id);
			// Load runs the query; when the query was set up through InitQuery, the result table
			// comes back through OnQueryLoaded into this entity.
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name has to match the stored procedure's key parameter.
			parms.Add("Id", id);
			// The procedure name comes from the entity's es settings rather than being fixed here.
			return base.Load(esQueryType.StoredProcedure,
				this.es.spLoadByPrimaryKey, parms);
		}

		#region Events

		/// <summary>
		/// Not serialized, so after deserialization it is null and str rebuilds it on first use.
		/// </summary>
		[NonSerialized]
		private esSignatureSessionSignatorySignature.esStrings esstrings;
	
		/// <summary>
		/// Raises PropertyChanged for any name, including names that are not columns, such as the
		/// parent navigation name used by the signatory key setter.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Set/Get Methods
	
		/// <summary>
		/// Applies each key through SetProperty in enumeration order, so an unknown key throws
		/// partway and leaves the keys before it already set.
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
			// Starts a new row when none exists, so setting a property on an empty entity creates
			// the record.
			if (this.Row == null) this.AddNew();
	
			// Lookup is by property name; a miss falls through to the raw row column or the
			// exception below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null) 
			{
				// Null and string values go through the str wrappers, which parse text into the
				// column type; e.g. SetProperty("Page", "3") sets str.Page, which calls
				// Convert.ToInt32 and stores 3. String columns such as Value, Name, FontName and
				// DateFormat are only set here.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 
						case "SignatureSessionSignatoryId": this.str.SignatureSessionSignatoryId = (string)value; break; 
						case "Value": this.str.Value = (string)value; break; 
						case "Page": this.str.Page = (string)value; break; 
						case "Left": this.str.Left = (string)value; break; 
						case "Top": this.str.Top = (string)value; break; 
						case "FontName": this.str.FontName = (string)value; break; 
						case "FontSize": this.str.FontSize = (string)value; break; 
						case "LocationIsLocked": this.str.LocationIsLocked = (string)value; break;
						case "SignatureType": this.str.SignatureType = (string)value; break; 
						case "Name": this.str.Name = (string)value; break; 
						case "DependsOnSignatureId": this.str.DependsOnSignatureId = (string)value; break; 
						case "SourceSignatureDefinitionSignatureId": this.str.SourceSignatureDefinitionSignatureId = (string)value; break; 
						case "DateFormat": this.str.DateFormat = (string)value; break; 
						case "WorkflowOrder": this.str.WorkflowOrder = (string)value; break;						
					}
				}
	
				// Typed values are assigned only when the runtime type name matches exactly; e.g.
				// SetProperty("Page", 3) skips the first switch and sets Page to 3 here, while a
				// null reaches both switches and clears the column twice. A value of another type,
				// such as a long for Page, matches neither branch and is not assigned.
				switch (name)
				{
					case "Id":
			
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.Id = (System.Nullable<System.Guid>)value;
						break;
					
					case "SignatureSessionSignatoryId":
			
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.SignatureSessionSignatoryId = (System.Nullable<System.Guid>)value;
						break;
					
					case "Page":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.Page = (System.Nullable<System.Int32>)value;
						break;
					
					case "Left":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.Left = (System.Nullable<System.Int32>)value;
						break;
					
					case "Top":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.Top = (System.Nullable<System.Int32>)value;
						break;
					
					case "FontSize":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.FontSize = (System.Nullable<System.Int32>)value;
						break;
					
					case "LocationIsLocked":
			
						if (value == null || value.GetType().ToString() == "System.Boolean")
							this.LocationIsLocked = (System.Nullable<System.Boolean>)value;
						break;
						
					case "SignatureType":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.SignatureType = (System.Nullable<System.Int32>)value;
						break;
					
					case "DependsOnSignatureId":
			
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.DependsOnSignatureId = (System.Nullable<System.Guid>)value;
						break;
					
					case "SourceSignatureDefinitionSignatureId":
			
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.SourceSignatureDefinitionSignatureId = (System.Nullable<System.Guid>)value;
						break;
					
					case "WorkflowOrder":
			
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.WorkflowOrder = (System.Nullable<System.Int32>)value;
						break;
				}				
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				// Reached only for a name that is neither a mapped property nor a column of the
				// current row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}			
		}

		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{

				// PropertyChanged is raised only when SetSystemGuid returns true; every typed
				// setter below follows the same pattern with its own base setter.
				if (base.SetSystemGuid("Id", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.SignatureSessionSignatoryId
		/// Foreign Key to EsSignatureSessionSignatory.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> SignatureSessionSignatoryId
		{
			get
			{
				return base.GetSystemGuid("SignatureSessionSignatoryId");
			}
			
			set
			{

				if(base.SetSystemGuid("SignatureSessionSignatoryId", value))
				{
					// Drops the cached parent so it is not reused for the new key, then announces
					// the navigation property and then the key itself.
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId = null;
					this.OnPropertyChanged("UpToSignatureSessionSignatoryBySignatureSessionSignatoryId");
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SignatureSessionSignatoryId"));
				}

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Value
		/// </summary>
		virtual public string Value
		{
			// GetSystemString may return null; the str view turns that null into empty text.
			get
			{
				return base.GetSystemString("Value");
			}
			
			set
			{

				if (base.SetSystemString("Value", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Page
		/// </summary>
		virtual public System.Nullable<System.Int32> Page
		{
			get
			{
				return base.GetSystemInt32("Page");
			}
			
			set
			{

				if (base.SetSystemInt32("Page", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Page"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Left
		/// </summary>
		virtual public System.Nullable<System.Int32> Left
		{
			get
			{
				return base.GetSystemInt32("Left");
			}
			
			set
			{

				if (base.SetSystemInt32("Left", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Left"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Top
		/// </summary>
		virtual public System.Nullable<System.Int32> Top
		{
			get
			{
				return base.GetSystemInt32("Top");
			}
			
			set
			{

				if (base.SetSystemInt32("Top", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Top"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.FontName
		/// </summary>
		virtual public string FontName
		{
			get
			{
				return base.GetSystemString("FontName");
			}
			
			set
			{

				if (base.SetSystemString("FontName", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FontName"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.FontSize
		/// </summary>
		virtual public System.Nullable<System.Int32> FontSize
		{
			get
			{
				return base.GetSystemInt32("FontSize");
			}
			
			set
			{

				if (base.SetSystemInt32("FontSize", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FontSize"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.LocationIsLocked
		/// </summary>
		virtual public System.Nullable<System.Boolean> LocationIsLocked
		{
			get
			{
				return base.GetSystemBoolean("LocationIsLocked");
			}
			
			set
			{

				if (base.SetSystemBoolean("LocationIsLocked", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LocationIsLocked"));

			}
		}

		virtual public System.Nullable<System.Int32> SignatureType
		{
			get
			{
				return base.GetSystemInt32("SignatureType");
			}
			
			set
			{

				if (base.SetSystemInt32("SignatureType", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SignatureType"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.Name
		/// </summary>
		virtual public string Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{

				if (base.SetSystemString("Name", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.DependsOnSignatureId
		/// </summary>
		virtual public System.Nullable<System.Guid> DependsOnSignatureId
		{
			get
			{
				return base.GetSystemGuid("DependsOnSignatureId");
			}
			
			set
			{

				if (base.SetSystemGuid("DependsOnSignatureId", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DependsOnSignatureId"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.SourceSignatureDefinitionSignatureId
		/// </summary>
		virtual public System.Nullable<System.Guid> SourceSignatureDefinitionSignatureId
		{
			get
			{
				return base.GetSystemGuid("SourceSignatureDefinitionSignatureId");
			}
			
			set
			{

				if (base.SetSystemGuid("SourceSignatureDefinitionSignatureId", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SourceSignatureDefinitionSignatureId"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.DateFormat
		/// </summary>
		virtual public string DateFormat
		{
			get
			{
				return base.GetSystemString("DateFormat");
			}
			
			set
			{

				if (base.SetSystemString("DateFormat", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DateFormat"));

			}
		}
		
		/// <summary>
		/// Maps to EsSignatureSessionSignatorySignature.WorkflowOrder
		/// </summary>
		virtual public System.Nullable<System.Int32> WorkflowOrder
		{
			get
			{
				return base.GetSystemInt32("WorkflowOrder");
			}
			
			set
			{

				if (base.SetSystemInt32("WorkflowOrder", value) )
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WorkflowOrder"));

			}
		}
		#endregion	
		
		#region String Properties

		/// <summary>
		/// Hidden from designers; created lazily once per entity instance and reused, reading and
		/// writing through the typed properties.
		/// </summary>
		[Browsable(false)]
		public esSignatureSessionSignatorySignature.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esSignatureSessionSignatorySignature.esStrings(this);
				}
				
				return esstrings;
			}
		}	
		
		/// <summary>
		/// Text view of the entity: getters return an empty string for null and otherwise format
		/// the typed value, setters treat null or empty text as null and otherwise parse it into
		/// the column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Every getter and setter forwards to this entity, so change events and row writes
			/// happen there.
			/// </summary>
			private esSignatureSessionSignatorySignature entity;

			public esStrings(esSignatureSessionSignatorySignature entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on the Guid gives its standard hyphenated form, which the
					// setter's new Guid accepts back.
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a GUID, so bad text
					// fails the whole SetProperty call.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String SignatureSessionSignatoryId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.SignatureSessionSignatoryId;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SignatureSessionSignatoryId = null;
					else
						entity.SignatureSessionSignatoryId = new System.Guid(value);
				}
			}
			
			public System.String Value
			{
				get
				{
					System.String data = entity.Value;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					// Empty text clears the column, so an empty string cannot be stored through
					// this view.
					if (value == null || value.Length == 0)
						entity.Value = null;
					else
						entity.Value = System.Convert.ToString(value);
				}
			}
			
			public System.String Page
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Page;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException outside Int32 range, e.g. "3000000000".
					if (value == null || value.Length == 0)
						entity.Page = null;
					else
						entity.Page = Convert.ToInt32(value);
				}
			}
			
			public System.String Left
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Left;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Left = null;
					else
						entity.Left = Convert.ToInt32(value);
				}
			}
			
			public System.String Top
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Top;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Top = null;
					else
						entity.Top = Convert.ToInt32(value);
				}
			}
			
			public System.String FontName
			{
				get
				{
					System.String data = entity.FontName;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FontName = null;
					else
						entity.FontName = System.Convert.ToString(value);
				}
			}
			
			public System.String FontSize
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FontSize;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FontSize = null;
					else
						entity.FontSize = Convert.ToInt32(value);
				}
			}
			
			public System.String LocationIsLocked
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.LocationIsLocked;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False", ignoring case and
					// surrounding whitespace; text such as "1" throws FormatException.
					if (value == null || value.Length == 0)
						entity.LocationIsLocked = null;
					else
						entity.LocationIsLocked = Convert.ToBoolean(value);
				}
			}
			
			public System.String SignatureType
			{
				get
				{
					System.Nullable<System.Int32> data = entity.SignatureType;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SignatureType = null;
					else
						entity.SignatureType = Convert.ToInt32(value);
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}
			}
			
			public System.String DependsOnSignatureId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DependsOnSignatureId;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DependsOnSignatureId = null;
					else
						entity.DependsOnSignatureId = new System.Guid(value);
				}
			}
			
			public System.String SourceSignatureDefinitionSignatureId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.SourceSignatureDefinitionSignatureId;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SourceSignatureDefinitionSignatureId = null;
					else
						entity.SourceSignatureDefinitionSignatureId = new System.Guid(value);
				}
			}
			
			public System.String DateFormat
			{
				get
				{
					System.String data = entity.DateFormat;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DateFormat = null;
					else
						entity.DateFormat = System.Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Follows the same parsing rules as Page: empty clears, anything else must be a valid
			/// Int32.
			/// </summary>
			public System.String WorkflowOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.WorkflowOrder;
					return (data != null) ? Convert.ToString(data) : string.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.WorkflowOrder = null;
					else
						entity.WorkflowOrder = Convert.ToInt32(value);
				}
			}			
		
		
		}		
		#endregion
		
		#region Query Logic
		protected void InitQuery(esSignatureSessionSignatorySignatureQuery query)
		{
			// Routes the query's result table into this entity through OnQueryLoaded.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Gives the query the entity's own connection, so it runs against the same connection
			// settings.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first and checks the row count afterwards, so a multi-row result is
			// already loaded when the exception is thrown.
			bool dataFound = this.PopulateEntity(table);
			
			// The entity holds a single record; a result of two or more rows throws instead of
			// keeping one of them.
			if (this.RowCount > 1)
			{
				throw new Exception("esSignatureSessionSignatorySignature can only hold one record of data");
			}

			return dataFound;			
		}
		#endregion
	}
}
