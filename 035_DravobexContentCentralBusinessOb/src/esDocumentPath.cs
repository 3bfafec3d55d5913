using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentPath : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here; a derived class can override it to supply a query for this entity.
		/// </summary>
		virtual protected esDocumentPathQuery GetDynamicQuery()
		{
			return null;
		}
		
		#region Constructors
		public esDocumentPath()
		{

		}
	
		/// <summary>
		/// Builds the entity around an existing DataRow through the base constructor.
		/// </summary>
		public esDocumentPath(DataRow row)
			: base(row)
		{
		}
		#endregion
		
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged only if a handler is attached; the property setters below raise
		/// the event inline instead of calling this.
		/// </summary>
		protected void OnPropertyChanged( string propertyName )
		{
			if(PropertyChanged != null)
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
		#endregion

		#region CloneHelpers
		/// <summary>
		/// Passes each key to SetProperty in the dictionary's enumeration order; the foreach cast
		/// throws InvalidCastException if a key is not a string.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creates a row first so the assignments below have somewhere to write.
			if (this.Row == null) this.AddNew();

			// Only names known to the metadata take the typed path; other names can still be
			// written if the row's table happens to have such a column.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str converters. For example, "3" for
				// VersionMajor becomes 3 via Convert.ToInt32, while null or an empty string clears
				// the value. A name missing from this switch is ignored.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentId": this.str.DocumentId = (string)value; break;						
						case "DocumentVersionId": this.str.DocumentVersionId = (string)value; break;						
						case "DocTypeId": this.str.DocTypeId = (string)value; break;						
						case "DocumentFolderId": this.str.DocumentFolderId = (string)value; break;						
						case "CatalogName": this.str.CatalogName = (string)value; break;						
						case "DocTypeName": this.str.DocTypeName = (string)value; break;						
						case "DocFolder": this.str.DocFolder = (string)value; break;						
						case "BaseName": this.str.BaseName = (string)value; break;						
						case "DocName": this.str.DocName = (string)value; break;						
						case "VersionMajor": this.str.VersionMajor = (string)value; break;						
						case "VersionMinor": this.str.VersionMinor = (string)value; break;						
						case "DocPath": this.str.DocPath = (string)value; break;						
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;						
					}
				}
				else
				{
					// Non-string values are assigned only when their runtime type matches exactly.
					// A long 3 for VersionMajor fails the System.Int32 check and changes nothing.
					// A non-string value for a string column such as DocName reaches default and
					// is ignored.
					switch (name)
					{
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;							
							break;
						
						case "DocumentVersionId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentVersionId = (System.Guid?)value;							
							break;
						
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;							
							break;
						
						case "DocumentFolderId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentFolderId = (System.Guid?)value;							
							break;
						
						case "VersionMajor":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.VersionMajor = (System.Int32?)value;							
							break;
						
						case "VersionMinor":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.VersionMinor = (System.Int32?)value;							
							break;
						
						case "ModifiedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.DateTime?)value;							
							break;
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes straight into the DataRow, with no typed conversion and no
				// PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Neither the metadata nor the row's table knows this name.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		#region Properties

		#region DocumentId
		/// <summary>
		/// Reads go through the base helper, where null means the column has no value; the setter
		/// notifies listeners only when SetSystemGuid returns true, and the remaining properties
		/// follow the same pattern.
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentId, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocumentId" ) );
				}
			}
		}
		#endregion

		#region DocumentVersionId
		virtual public System.Guid? DocumentVersionId
		{
			get
			{
				return base.GetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentVersionId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentVersionId, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocumentVersionId" ) );
				}
			}
		}
		#endregion

		#region DocTypeId
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocumentPathMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPathMetadata.ColumnNames.DocTypeId, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocTypeId" ) );
				}
			}
		}
		#endregion

		#region DocumentFolderId
		virtual public System.Guid? DocumentFolderId
		{
			get
			{
				return base.GetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentFolderId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPathMetadata.ColumnNames.DocumentFolderId, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocumentFolderId" ) );
				}
			}
		}
		#endregion

		#region CatalogName
		virtual public System.String CatalogName
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.CatalogName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.CatalogName, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "CatalogName" ) );
				}
			}
		}
		#endregion

		#region DocTypeName
		virtual public System.String DocTypeName
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.DocTypeName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.DocTypeName, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocTypeName" ) );
				}
			}
		}
		#endregion

		#region DocFolder
		virtual public System.String DocFolder
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.DocFolder);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.DocFolder, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocFolder" ) );
				}
			}
		}
		#endregion

		#region BaseName
		virtual public System.String BaseName
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.BaseName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.BaseName, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "BaseName" ) );
				}
			}
		}
		#endregion

		#region DocName
		virtual public System.String DocName
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.DocName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.DocName, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocName" ) );
				}
			}
		}
		#endregion

		#region VersionMajor
		virtual public System.Int32? VersionMajor
		{
			get
			{
				return base.GetSystemInt32(DocumentPathMetadata.ColumnNames.VersionMajor);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentPathMetadata.ColumnNames.VersionMajor, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "VersionMajor" ) );
				}
			}
		}
		#endregion

		#region VersionMinor
		virtual public System.Int32? VersionMinor
		{
			get
			{
				return base.GetSystemInt32(DocumentPathMetadata.ColumnNames.VersionMinor);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentPathMetadata.ColumnNames.VersionMinor, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "VersionMinor" ) );
				}
			}
		}
		#endregion

		#region DocPath
		virtual public System.String DocPath
		{
			get
			{
				return base.GetSystemString(DocumentPathMetadata.ColumnNames.DocPath);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPathMetadata.ColumnNames.DocPath, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "DocPath" ) );
				}
			}
		}
		#endregion

		#region ModifiedUtc
		virtual public System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentPathMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentPathMetadata.ColumnNames.ModifiedUtc, value) && PropertyChanged != null)
				{
					PropertyChanged( this, new PropertyChangedEventArgs( "ModifiedUtc" ) );
				}
			}
		}
		#endregion

		#endregion
		
		#region String Properties

		/// <summary>
		/// Hidden from designers by Browsable(false) and created lazily on first access; this also
		/// rebuilds it after deserialization, because the cached field is not serialized.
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
		/// Text view over the entity. Getters turn null into String.Empty and format other values
		/// with Convert.ToString. Setters turn null or empty input into null and otherwise parse it
		/// into the typed property, so that property's change notification still fires.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentPath entity)
			{
				this.entity = entity;
			}
			
		
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid(value) throws FormatException for text that is not a GUID, and the
					// throw happens before the entity's value is changed.
					if(value == null || value.Length == 0) 
						entity.DocumentId = null;
					else 
						entity.DocumentId = new System.Guid(value);
				}
			}
			
		
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocumentVersionId = null;
					else 
						entity.DocumentVersionId = new System.Guid(value);
				}
			}
			
		
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else 
						entity.DocTypeId = new System.Guid(value);
				}
			}
			
		
			public System.String DocumentFolderId
			{
				get
				{
					System.Guid? data = entity.DocumentFolderId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocumentFolderId = null;
					else 
						entity.DocumentFolderId = new System.Guid(value);
				}
			}
			
		
			public System.String CatalogName
			{
				get
				{
					System.String data = entity.CatalogName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CatalogName = null;
					else 
						entity.CatalogName = Convert.ToString(value);
				}
			}
			
		
			public System.String DocTypeName
			{
				get
				{
					System.String data = entity.DocTypeName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeName = null;
					else 
						entity.DocTypeName = Convert.ToString(value);
				}
			}
			
		
			public System.String DocFolder
			{
				get
				{
					System.String data = entity.DocFolder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocFolder = null;
					else 
						entity.DocFolder = Convert.ToString(value);
				}
			}
			
		
			public System.String BaseName
			{
				get
				{
					System.String data = entity.BaseName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.BaseName = null;
					else 
						entity.BaseName = Convert.ToString(value);
				}
			}
			
		
			public System.String DocName
			{
				get
				{
					System.String data = entity.DocName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocName = null;
					else 
						entity.DocName = Convert.ToString(value);
				}
			}
			
		
			/// <summary>
			/// Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
			/// outside the Int32 range, such as "2147483648".
			/// </summary>
			public System.String VersionMajor
			{
				get
				{
					System.Int32? data = entity.VersionMajor;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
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
					System.Int32? data = entity.VersionMinor;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.VersionMinor = null;
					else 
						entity.VersionMinor = Convert.ToInt32(value);
				}
			}
			
		
			public System.String DocPath
			{
				get
				{
					System.String data = entity.DocPath;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocPath = null;
					else 
						entity.DocPath = Convert.ToString(value);
				}
			}
			
		
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					// The getter's formatting and Convert.ToDateTime in the setter both use the
					// current culture, so the text round-trips reliably only under the same
					// culture settings.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ModifiedUtc = null;
					else 
						entity.ModifiedUtc = Convert.ToDateTime(value);
				}
			}
			

			/// <summary>
			/// Back-reference set once by the constructor; all reads and writes go through this
			/// entity's typed properties.
			/// </summary>
			private esDocumentPath entity;
		}
		#endregion

		#region Query Logic

		/// <summary>
		/// Sends the query's load result to OnQueryLoaded and makes the query run on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esDocumentPathQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over this method. The method fills the
		/// entity from the loaded table, then throws if it now holds more than one row, so a query
		/// for this entity must match at most one record. The return value comes from
		/// PopulateEntity.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentPath can only hold one record of data");
			}

			return val;
		}
		#endregion
				
		/// <summary>
		/// Not serialized; the str property recreates it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}
}
