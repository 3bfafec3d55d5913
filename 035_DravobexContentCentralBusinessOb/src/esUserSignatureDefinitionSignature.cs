/*
 * Base entity for one row of UserSignatureDefinitionSignature, with thirteen nullable properties
 * that read and write the row through the EntitySpaces typed accessors. Each setter raises
 * PropertyChanged only when the base setter reports that the value changed, and the esStrings view
 * converts every property to and from text. SetProperty and SetProperties send name/value pairs
 * either to the string view or to the typed property, depending on the value's runtime type. A
 * load by primary key runs either a dynamic query from GetDynamicQuery or the stored procedure
 * named in the provider metadata. OnQueryLoaded, wired in by InitQuery, rejects results with more
 * than one row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserSignatureDefinitionSignature : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls it and uses the result at once, so the
		/// dynamic path needs an override that returns a query.
		/// </summary>
		virtual protected esUserSignatureDefinitionSignatureQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserSignatureDefinitionSignature()
		{
		}
		
		public esUserSignatureDefinitionSignature(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Picks the load path from the entity's own connection: DynamicSQL builds a WHERE on Id,
		/// and every other access type calls the stored procedure. Returns what that loader
		/// reports.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
			
		}
		
		/// <summary>
		/// Same as the overload above, except that the caller chooses the access type instead of
		/// the connection.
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
			esUserSignatureDefinitionSignatureQuery query = this.GetDynamicQuery();
			// Filters on the Id column alone and returns what the query's Load reports.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// Passes the key as a parameter named Id to the procedure named in
			// es.spLoadByPrimaryKey.
			parms.Add("Id",id);
		
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		
		}
		
		
		#region INotifyPropertyChanged Members
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged with the given name only when a handler is attached; with no
		/// handlers it does nothing.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		
		/// <summary>
		/// Applies the dictionary's keys one at a time through SetProperty. An unknown key throws
		/// and stops the loop, and keys applied before it stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets one value by property name. If there is no row yet, AddNew creates one first so
		/// there is something to write to. A name known to the metadata goes through a property. An
		/// unknown name that is still a column of the row's table is written straight to the row,
		/// and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if(this.Row == null) this.AddNew();
	
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through the str view, which parses text. For example,
				// SetProperty("Page", "3") sets Page to 3, and null or "" sets Page to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "UserSignatureDefinitionId": this.str.UserSignatureDefinitionId = (string)value; break;							
						case "Page": this.str.Page = (string)value; break;							
						case "Left": this.str.Left = (string)value; break;							
						case "Top": this.str.Top = (string)value; break;							
						case "FontName": this.str.FontName = (string)value; break;							
						case "FontSize": this.str.FontSize = (string)value; break;							
						case "SignatureType": this.str.SignatureType = (string)value; break;							
						case "Name": this.str.Name = (string)value; break;							
						case "DependsOnSignatureId": this.str.DependsOnSignatureId = (string)value; break;							
						case "DefaultValue": this.str.DefaultValue = (string)value; break;							
						case "DateFormat": this.str.DateFormat = (string)value; break;							
						case "WorkflowOrder": this.str.WorkflowOrder = (string)value; break;
						default:
							break;
					}
				}
				else
				{
					// Use the strongly typed property
					switch (name)
					{				
						// Other values are assigned only when their runtime type name exactly
						// matches the column's type. SetProperty("Page", 3) sets Page, but a long
						// 3L matches nothing and leaves Page unchanged without an error.
						case "Id": 
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "UserSignatureDefinitionId": 
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserSignatureDefinitionId = (System.Guid?)value;
							break;
							
						case "Page": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Page = (Int32?)value;
							break;
							
						case "Left": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Left = (Int32?)value;
							break;
							
						case "Top": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Top = (Int32?)value;
							break;
							
						case "FontSize": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FontSize = (Int32?)value;
							break;
							
						case "SignatureType": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SignatureType = (Int32?)value;
							break;
							
						case "DependsOnSignatureId": 
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DependsOnSignatureId = (System.Guid?)value;
							break;
							
						case "WorkflowOrder": 
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.WorkflowOrder = (Int32?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes to the raw DataRow without going through a typed setter, so no
				// PropertyChanged event is raised.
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
		/// Maps to UserSignatureDefinitionSignature.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.Id);
			}
			set
			{
				// Each typed property reads through the base Get accessor for its column and
				// writes through the matching Set accessor. The accessor's return value says
				// whether the stored value changed, and only then is PropertyChanged raised.
				if(base.SetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.Id);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.UserSignatureDefinitionId
		/// </summary>
		virtual public System.Guid? UserSignatureDefinitionId
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.UserSignatureDefinitionId);
			}
			set
			{
				if(base.SetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.UserSignatureDefinitionId, value))
				{
					// A new key drops the cached parent UserSignatureDefinition so it does not
					// stay tied to the old key. Listeners are then told about both the navigation
					// property name and the key.
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId = null;
					this.OnPropertyChanged("UpToUserSignatureDefinitionByUserSignatureDefinitionId");
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.UserSignatureDefinitionId);
				}
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.Page
		/// </summary>
		virtual public System.Int32? Page
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Page);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Page, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.Page);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.[Left]
		/// </summary>
		virtual public System.Int32? Left
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Left);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Left, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.Left);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.[Top]
		/// </summary>
		virtual public System.Int32? Top
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Top);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.Top, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.Top);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.FontName
		/// </summary>
		virtual public System.String FontName
		{
			get
			{
				return base.GetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.FontName);
			}
			set
			{
				if(base.SetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.FontName, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.FontName);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.FontSize
		/// </summary>
		virtual public System.Int32? FontSize
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.FontSize);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.FontSize, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.FontSize);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.SignatureType
		/// </summary>
		virtual public System.Int32? SignatureType
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.SignatureType);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.SignatureType, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.SignatureType);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.Name);
			}
			set
			{
				if(base.SetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.Name, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.Name);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.DependsOnSignatureId
		/// </summary>
		virtual public System.Guid? DependsOnSignatureId
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId);
			}
			set
			{
				if(base.SetSystemGuid(UserSignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.DependsOnSignatureId);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.DefaultValue
		/// </summary>
		virtual public System.String DefaultValue
		{
			get
			{
				return base.GetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue);
			}
			set
			{
				if(base.SetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.DefaultValue);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.DateFormat
		/// </summary>
		virtual public System.String DateFormat
		{
			get
			{
				return base.GetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.DateFormat);
			}
			set
			{
				if(base.SetSystemString(UserSignatureDefinitionSignatureMetadata.ColumnNames.DateFormat, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.DateFormat);
			}
		}		
		
		
		/// <summary>
		/// Maps to UserSignatureDefinitionSignature.WorkflowOrder
		/// </summary>
		virtual public System.Int32? WorkflowOrder
		{
			get
			{
				return base.GetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder);
			}
			set
			{
				if(base.SetSystemInt32(UserSignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder, value))
					this.OnPropertyChanged(UserSignatureDefinitionSignatureMetadata.PropertyNames.WorkflowOrder);
			}
		}		
		
		
		
		/// <summary>
		/// Cached parent object for UserSignatureDefinitionId; the UserSignatureDefinitionId setter
		/// clears it whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal UserSignatureDefinition _UpToUserSignatureDefinitionByUserSignatureDefinitionId;
		
		#region String Properties
		
		
		/// <summary>
		/// Created on first access and then reused. The backing field is not serialized, so after
		/// deserialization a new view is created on the next access.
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
		/// Text view of the entity. Getters return an empty string for null and Convert.ToString
		/// text otherwise; setters turn null or empty text into null and parse anything else into
		/// the property's type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserSignatureDefinitionSignature entity)
			{
				this.entity = entity;
			}
			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Id reads as an empty string, and a set Guid reads in its default
					// hyphenated form.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					// new Guid(text) throws FormatException for text that is not a Guid, and Id
					// then keeps its old value.
					if(string.IsNullOrEmpty(value))
						entity.Id = null;
					else	
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String UserSignatureDefinitionId
			{
				get
				{
					System.Guid? data = entity.UserSignatureDefinitionId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.UserSignatureDefinitionId = null;
					else	
						entity.UserSignatureDefinitionId = new System.Guid(value);
				}
			}
			
			public System.String Page
			{
				get
				{
					System.Int32? data = entity.Page;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException outside the Int32 range, for example "3000000000"; Page
					// then keeps its old value.
					if(string.IsNullOrEmpty(value))
						entity.Page = null;
					else	
						entity.Page = System.Convert.ToInt32(value);
				}
			}
			
			public System.String Left
			{
				get
				{
					System.Int32? data = entity.Left;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.Left = null;
					else	
						entity.Left = System.Convert.ToInt32(value);
				}
			}
			
			public System.String Top
			{
				get
				{
					System.Int32? data = entity.Top;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.Top = null;
					else	
						entity.Top = System.Convert.ToInt32(value);
				}
			}
			
			public System.String FontName
			{
				get
				{
					System.String data = entity.FontName;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Text passes through unchanged and only empty text becomes null, so setting
					// FontName to "" stores null.
					if(string.IsNullOrEmpty(value))
						entity.FontName = null;
					else	
						entity.FontName = System.Convert.ToString(value);
				}
			}
			
			public System.String FontSize
			{
				get
				{
					System.Int32? data = entity.FontSize;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.FontSize = null;
					else	
						entity.FontSize = System.Convert.ToInt32(value);
				}
			}
			
			public System.String SignatureType
			{
				get
				{
					System.Int32? data = entity.SignatureType;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.SignatureType = null;
					else	
						entity.SignatureType = System.Convert.ToInt32(value);
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.Name = null;
					else	
						entity.Name = System.Convert.ToString(value);
				}
			}
			
			public System.String DependsOnSignatureId
			{
				get
				{
					System.Guid? data = entity.DependsOnSignatureId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.DependsOnSignatureId = null;
					else	
						entity.DependsOnSignatureId = new System.Guid(value);
				}
			}
			
			public System.String DefaultValue
			{
				get
				{
					System.String data = entity.DefaultValue;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.DefaultValue = null;
					else	
						entity.DefaultValue = System.Convert.ToString(value);
				}
			}
			
			public System.String DateFormat
			{
				get
				{
					System.String data = entity.DateFormat;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.DateFormat = null;
					else	
						entity.DateFormat = System.Convert.ToString(value);
				}
			}
			
			public System.String WorkflowOrder
			{
				get
				{
					System.Int32? data = entity.WorkflowOrder;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(string.IsNullOrEmpty(value))
						entity.WorkflowOrder = null;
					else	
						entity.WorkflowOrder = System.Convert.ToInt32(value);
				}
			}

			/// <summary>
			/// The entity this view reads and writes, set once by the constructor.
			/// </summary>
			private esUserSignatureDefinitionSignature entity;
		}
		
		[NonSerialized]
		private esStrings esstrings;
		
		#endregion
	
		#region Query Logic
		
		/// <summary>
		/// Binds a query to this entity: results come back through OnQueryLoaded, and the query
		/// uses the entity's own connection.
		/// </summary>
		protected void InitQuery(esUserSignatureDefinitionSignatureQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;	// DataStore needs to know what connection to use
		}
		

		/// <summary>
		/// Fills the entity from the loaded table first, then throws if that table held more than
		/// one row. A query matching two rows therefore populates the entity and then fails;
		/// otherwise the method returns what PopulateEntity reported.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table) 
		{
			bool retVal = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esUserSignatureDefinitionSignature can only hold one record of data");
			}

			return retVal;
		}
			
		#endregion
	}
}
