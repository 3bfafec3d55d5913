/*
 * Abstract entity base for one SignatureDefinitionSignature row: three Guid columns (Id,
 * SignatureDefinitionId, DependsOnSignatureId), six Int32 columns (Page, Left, Top, FontSize,
 * SignatureType, WorkflowOrder) and four string columns (FontName, Name, DefaultValue,
 * DateFormat). Loading works as in esSignatureDefinition: the connection's access type chooses a
 * dynamic query or the spLoadByPrimaryKey procedure, and OnQueryLoaded rejects more than one row.
 * Typed properties go through base getters and setters and raise PropertyChanged only on a real
 * change. Changing SignatureDefinitionId also drops the cached parent reference. The nested
 * esStrings offers a text view, and SetProperty dispatches by value type between it and the typed
 * properties.
 */
using System;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'SignatureDefinitionSignature' table
	/// </summary>

	[Serializable]
	public abstract class esSignatureDefinitionSignature : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized; the str getter rebuilds it lazily after deserialization.
		/// </summary>
		[NonSerialized]
		private esSignatureDefinitionSignature.esStrings esstrings;
		

		/// <summary>
		/// Cached related SignatureDefinition for the current SignatureDefinitionId. The
		/// SignatureDefinitionId setter clears it whenever the key changes, so it does not keep the
		/// parent of a previous key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal SignatureDefinition _UpToSignatureDefinitionBySignatureDefinitionId;
		#region Dynamic Query Methods

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic uses the result without a check, so
		/// dynamic loading needs a derived class that returns a query.
		/// </summary>
		protected virtual esSignatureDefinitionSignatureQuery GetDynamicQuery()
		{
			return null;
		}

		public esSignatureDefinitionSignature() {}
		public esSignatureDefinitionSignature(DataRow row) : base(row) {}

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{	
			// A DynamicSQL connection builds a query; any other access type calls the stored
			// procedure named in the metadata map.
			if(((IEntity)this).Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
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

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSignatureDefinitionSignatureQuery query = GetDynamicQuery();
			// The == on the column item builds a where condition for the query rather than a bool.
			query.Where(query.Id == id);
			return query.Load();
		}
	
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// Passes the key under the name "Id" to whatever procedure spLoadByPrimaryKey names
			// for this table.
			return Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}

		protected void InitQuery(esSignatureDefinitionSignatureQuery query)
		{
			// Routes the loaded table into OnQueryLoaded and shares this entity's connection with
			// the query.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// More than one matching row throws, because this entity models a single record.
			if (this.RowCount > 1)
			{
				throw new Exception("esSignatureDefinitionSignature can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
 		

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null and nothing is raised.
			if(this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region esProperties
		
			
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// An empty entity gets a new row first, so the assignment below has a row to write
			// into.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Strings and null go through str, which parses text. For example,
				// SetProperty("Page", "3") sets str.Page to "3", and Convert.ToInt32 then stores
				// 3; SetProperty("Page", "") stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 
						case "SignatureDefinitionId": this.str.SignatureDefinitionId = (string)value; break; 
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
						default: break;
					}
				}
				else
				{
					// Typed values land here. FontName, Name, DefaultValue and DateFormat have no
					// case, so a non-string, non-null value for them is ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "SignatureDefinitionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SignatureDefinitionId = (System.Guid?)value;
							break;
						case "Page":
							// The check needs an exact runtime type, so a value such as (long)3 or
							// (short)3 for Page is silently dropped rather than converted.
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Page = (System.Int32?)value;
							break;
						case "Left":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Left = (System.Int32?)value;
							break;
						case "Top":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Top = (System.Int32?)value;
							break;
						case "FontSize":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FontSize = (System.Int32?)value;
							break;
						case "SignatureType":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SignatureType = (System.Int32?)value;
							break;
						case "DependsOnSignatureId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DependsOnSignatureId = (System.Guid?)value;
							break;
						case "WorkflowOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.WorkflowOrder = (System.Int32?)value;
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
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}			
					
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.Id, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.Id);
			}
		}			
					
		public virtual System.Guid? SignatureDefinitionId
		{
			get
			{
				return base.GetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureDefinitionId);
			}
			
			set
			{
				// The cache is cleared and announced before the key's own notification, so
				// listeners on the key see the parent reference already reset.
				if(base.SetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureDefinitionId, value))
				{
					this._UpToSignatureDefinitionBySignatureDefinitionId = null;
					this.OnPropertyChanged("UpToSignatureDefinitionBySignatureDefinitionId");
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.SignatureDefinitionId);
				}
			}
		}			
					
		public virtual System.Int32? Page
		{
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Page);
			}
			
			set
			{
				// Notifies only when SetSystemInt32 reports a change, so setting Page from 2 to 2
				// raises nothing.
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Page, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.Page);
			}
		}			
					
		public virtual System.Int32? Left
		{
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Left);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Left, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.Left);
			}
		}			
					
		public virtual System.Int32? Top
		{
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Top);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.Top, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.Top);
			}
		}			
					
		public virtual System.String FontName
		{
			get
			{
				return base.GetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.FontName);
			}
			
			set
			{
				if(base.SetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.FontName, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.FontName);
			}
		}			
					
		public virtual System.Int32? FontSize
		{
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.FontSize);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.FontSize, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.FontSize);
			}
		}			
		
		/// <summary>
		/// Maps to SignatureDefinitionSignature.SignatureType
		/// </summary>
		public virtual System.Int32? SignatureType
		{
			// Reads the SignatureType column as a nullable Int32; null means the column has no
			// value.
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureType);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureType, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.SignatureType);
			}
		}			
					
		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.Name, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.Name);
			}
		}			
					
		public virtual System.Guid? DependsOnSignatureId
		{
			get
			{
				return base.GetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId);
			}
			
			set
			{
				// This is the only Guid column besides SignatureDefinitionId that another setter
				// does not react to; no cached object is cleared here.
				if(base.SetSystemGuid(SignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.DependsOnSignatureId);
			}
		}			
					
		public virtual System.String DefaultValue
		{
			get
			{
				return base.GetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue);
			}
			
			set
			{
				if(base.SetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.DefaultValue);
			}
		}			
					
		public virtual System.String DateFormat
		{
			get
			{
				return base.GetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.DateFormat);
			}
			
			set
			{
				if(base.SetSystemString(SignatureDefinitionSignatureMetadata.ColumnNames.DateFormat, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.DateFormat);
			}
		}			

		public virtual System.Int32? WorkflowOrder
		{
			get
			{
				return base.GetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder, value))
					OnPropertyChanged(SignatureDefinitionSignatureMetadata.PropertyNames.WorkflowOrder);
			}
		}			


		/// <summary>
		/// Hidden from property browsers; created on first access and then reused.
		/// </summary>
		[BrowsableAttribute( false )]
		public esSignatureDefinitionSignature.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esSignatureDefinitionSignature.esStrings(this);
				}
				return esstrings;
			}
		}		
		
	
		#endregion

		#region String Properties

	    [Serializable]
		public sealed class esStrings
		{
			private esSignatureDefinitionSignature entity;
			public esStrings(esSignatureDefinitionSignature entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Guid reads as "", and a set value is written by Guid.ToString().
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Null or "" clears Id; other text goes to new Guid, which throws
					// FormatException when it cannot parse.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}

			public System.String SignatureDefinitionId
			{
				get
				{
					System.Guid? data = entity.SignatureDefinitionId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Assigns through the typed setter, so a text change also clears the cached
					// parent SignatureDefinition.
					if(value == null || value.Length == 0)
						entity.SignatureDefinitionId = null;
					else
						entity.SignatureDefinitionId = new Guid(value);
				}
			}

			public System.String Page
			{
				get
				{
					System.Int32? data = entity.Page;
					// Null reads as "". For example, Page 7 reads back as "7".
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Page = null;
					else
						entity.Page = Convert.ToInt32(value);
				}
			}

			public System.String Left
			{
				get
				{
					System.Int32? data = entity.Left;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Left = null;
					else
						entity.Left = Convert.ToInt32(value);
				}
			}

			public System.String Top
			{
				get
				{
					System.Int32? data = entity.Top;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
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
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					// An empty font name is stored as null, so "" and null both read back as "".
					if(value == null || value.Length == 0)
						entity.FontName = null;
					else
						entity.FontName = value;
				}
			}

			public System.String FontSize
			{
				get
				{
					System.Int32? data = entity.FontSize;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Same rule as Page: "" clears the value, and non-numeric text throws from
					// Convert.ToInt32.
					if(value == null || value.Length == 0)
						entity.FontSize = null;
					else
						entity.FontSize = Convert.ToInt32(value);
				}
			}

			public System.String SignatureType
			{
				get
				{
					System.Int32? data = entity.SignatureType;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// A numeric string such as "2" stores 2.
					if(value == null || value.Length == 0)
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
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = value;
				}
			}

			public System.String DependsOnSignatureId
			{
				get
				{
					System.Guid? data = entity.DependsOnSignatureId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Text must parse as a Guid, or new Guid throws; "" clears the dependency.
					if(value == null || value.Length == 0)
						entity.DependsOnSignatureId = null;
					else
						entity.DependsOnSignatureId = new Guid(value);
				}
			}

			public System.String DefaultValue
			{
				get
				{
					System.String data = entity.DefaultValue;
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					// An empty default value cannot be stored; "" becomes null and reads back as
					// "".
					if(value == null || value.Length == 0)
						entity.DefaultValue = null;
					else
						entity.DefaultValue = value;
				}
			}

			public System.String DateFormat
			{
				get
				{
					System.String data = entity.DateFormat;
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					// An empty date format is stored as null, so "" and null read back alike as
					// "".
					if(value == null || value.Length == 0)
						entity.DateFormat = null;
					else
						entity.DateFormat = value;
				}
			}

			public System.String WorkflowOrder
			{
				get
				{
					System.Int32? data = entity.WorkflowOrder;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// "" clears the order, and a numeric string such as "1" stores 1.
					if(value == null || value.Length == 0)
						entity.WorkflowOrder = null;
					else
						entity.WorkflowOrder = Convert.ToInt32(value);
				}
			}
		}
		#endregion

	}
}
