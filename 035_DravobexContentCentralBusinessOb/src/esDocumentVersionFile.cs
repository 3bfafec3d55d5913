/*
 * Represents one DocumentVersionFile row as an entity with nullable typed properties. Each
 * property reads and writes its column through the esEntity base and raises PropertyChanged only
 * when the base setter returns true. LoadByPrimaryKey picks either a dynamic query or the
 * primary-key stored procedure, based on the connection's SqlAccessType or an explicit argument.
 * InitQuery wires a query so that OnQueryLoaded fills this entity and rejects more than one row.
 * SetProperty routes untyped input: strings and null go through the esStrings converters in str,
 * typed values go through the matching property, and other names go to a raw row column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;

using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionFile : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : DocumentVersionFileMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so a subclass
		/// must override this for dynamic loading to work.
		/// </summary>
		protected virtual esDocumentVersionFileQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocumentVersionFile()
		{
		}

		public esDocumentVersionFile(DataRow row) 
			: base(row)
		{
		}

		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			// Any access type other than DynamicSQL falls through to the stored procedure path.
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else			
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		/// <summary>
		/// Uses the given access type in place of es.Connection.SqlAccessType, with the same
		/// DynamicSQL-or-procedure split.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else			
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}


		/// <summary>
		/// Loads an entity by primary key
		/// using a dynamic query
		/// </summary>
		/// <param name="documentVersionId"></param>
		/// <returns></returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
		{
			esDocumentVersionFileQuery query = this.GetDynamicQuery();
			// Because DocumentVersionId is an esQueryItem, the == here builds a filter expression
			// for Where rather than comparing two values.
			query.Where(query.DocumentVersionId == documentVersionId);
			return query.Load();
		}

		/// <summary>
		/// Loads an entity by primary key
		/// using the stored procedure named by the metadata
		/// </summary>
		/// <param name="documentVersionId"></param>
		/// <returns></returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			esParameters parms = new esParameters();
			parms.Add("DocumentVersionId", documentVersionId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}


		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has a new value.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion

		public override void SetProperties(IDictionary values)
		{
			// Keys are applied one at a time in enumeration order. A non-string key throws
			// InvalidCastException, and an unknown name throws after the earlier keys have already
			// been written.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists so the typed setters and the raw Row fallback below have
			// something to write into. A name that is then rejected still leaves the new row in
			// place.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so SetProperty(name, null) clears the column
				// through the string converter, which maps null to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Example: SetProperty("FileSize", "1024") reaches str.FileSize, which
						// stores 1024 as an Int64, while an empty string stores null.
						case "DocumentVersionId" : this.str.DocumentVersionId = (string)value; break;							
						case "DocumentFolderId" : this.str.DocumentFolderId = (string)value; break;							
						case "BaseName" : this.str.BaseName = (string)value; break;							
						case "DocName" : this.str.DocName = (string)value; break;							
						case "FullTextForIndex" : this.str.FullTextForIndex = (string)value; break;							
						case "DtsDocTypeId" : this.str.DtsDocTypeId = (string)value; break;							
						case "FileSize" : this.str.FileSize = (string)value; break;							
					}
				}
				else
				{
					switch (name)
					{
						// Each case checks the exact runtime type, so a mismatched value such as a
						// boxed Int32 5 for FileSize matches no assignment and is dropped without
						// error. BaseName and DocName need no case because string values never
						// reach this switch.
						case "DocumentVersionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentVersionId = (System.Guid?)value;
							break;
						case "DocumentFolderId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentFolderId = (System.Guid?)value;
							break;
						case "FullTextForIndex":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FullTextForIndex = (System.Boolean?)value;
							break;
						case "DtsDocTypeId":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.DtsDocTypeId = (System.Int32?)value;
							break;
						case "FileSize":
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.FileSize = (System.Int64?)value;
							break;
						default:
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	

		/// <summary>
		/// Maps to DocumentVersionFile.DocumentVersionId
		/// </summary>
		virtual public System.Guid? DocumentVersionId
		{
			get
			{
				return base.GetSystemGuid(DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
			}
			
			set
			{
				// Notification fires only when SetSystemGuid returns true; the other properties
				// follow the same rule with their own setters.
				if(base.SetSystemGuid(DocumentVersionFileMetadata.ColumnNames.DocumentVersionId, value))
				{
					OnPropertyChanged("DocumentVersionId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.DocumentFolderId
		/// </summary>
		virtual public System.Guid? DocumentFolderId
		{
			get
			{
				return base.GetSystemGuid(DocumentVersionFileMetadata.ColumnNames.DocumentFolderId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentVersionFileMetadata.ColumnNames.DocumentFolderId, value))
				{
					// Changing the foreign key drops the cached DocumentFolder and notifies for it
					// before DocumentFolderId itself, so the object cached for the old id is not
					// handed out for the new one.
					this._UpToDocumentFolderByDocumentFolderId = null;
					this.OnPropertyChanged("UpToDocumentFolderByDocumentFolderId");
					OnPropertyChanged("DocumentFolderId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.BaseName
		/// </summary>
		virtual public System.String BaseName
		{
			get
			{
				return base.GetSystemString(DocumentVersionFileMetadata.ColumnNames.BaseName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionFileMetadata.ColumnNames.BaseName, value))
				{
					OnPropertyChanged("BaseName");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.DocName
		/// </summary>
		virtual public System.String DocName
		{
			get
			{
				return base.GetSystemString(DocumentVersionFileMetadata.ColumnNames.DocName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionFileMetadata.ColumnNames.DocName, value))
				{
					OnPropertyChanged("DocName");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.FullTextForIndex
		/// </summary>
		virtual public System.Boolean? FullTextForIndex
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFileMetadata.ColumnNames.FullTextForIndex);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFileMetadata.ColumnNames.FullTextForIndex, value))
				{
					OnPropertyChanged("FullTextForIndex");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.DtsDocTypeId
		/// </summary>
		virtual public System.Int32? DtsDocTypeId
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionFileMetadata.ColumnNames.DtsDocTypeId);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionFileMetadata.ColumnNames.DtsDocTypeId, value))
				{
					OnPropertyChanged("DtsDocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentVersionFile.FileSize
		/// </summary>
		virtual public System.Int64? FileSize
		{
			get
			{
				return base.GetSystemInt64(DocumentVersionFileMetadata.ColumnNames.FileSize);
			}
			
			set
			{
				if(base.SetSystemInt64(DocumentVersionFileMetadata.ColumnNames.FileSize, value))
				{
					OnPropertyChanged("FileSize");
				}
			}
		}
		
		/// <summary>
		/// Cached related DocumentFolder; the DocumentFolderId setter resets it to null whenever
		/// the id actually changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocumentFolder _UpToDocumentFolderByDocumentFolderId;

		/// <summary>
		/// Not serialized, so it is null after deserialization, and str rebuilds it on the next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Provides strongly typed access to all of the column values as string values. Useful for loading from a flat
		/// file data source. Some uses include:
		///		- Populating WebControls such as labels, textboxes, etc.
		///		- Reading from a text file and then inserting into the database
		/// </summary>
		[Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use and reused afterwards; it holds only a reference back to
				// this entity.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}

		#region Query Logic
		protected void InitQuery(esDocumentVersionFileQuery query)
		{
			// Routing the load callback to OnQueryLoaded makes the query's results fill this
			// entity, and the query runs on the entity's own connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a result with two or
			// more rows throws after the data is already in place.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentVersionFile can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
		
		/// <summary>
		/// Each getter turns null into an empty string, and each setter turns null or empty text
		/// into null, so writing back an empty value clears the column.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocumentVersionFile entity)
			{
				this.entity = entity;
			}
			
	
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid(string) throws FormatException for text that is not a GUID.
					entity.DocumentVersionId = value == null || value.Length == 0 ? null : (System.Guid?)(new System.Guid(value));
				}
			}
				
	
			public System.String DocumentFolderId
			{
				get
				{
					System.Guid? data = entity.DocumentFolderId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.DocumentFolderId = value == null || value.Length == 0 ? null : (System.Guid?)(new System.Guid(value));
				}
			}
				
	
			public System.String BaseName
			{
				get
				{
					System.String data = entity.BaseName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToString returns the string unchanged, so only the empty-to-null
					// mapping alters the value.
					entity.BaseName = value == null || value.Length == 0 ? null : (System.String)Convert.ToString(value);
				}
			}
				
	
			public System.String DocName
			{
				get
				{
					System.String data = entity.DocName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.DocName = value == null || value.Length == 0 ? null : (System.String)Convert.ToString(value);
				}
			}
				
	
			public System.String FullTextForIndex
			{
				get
				{
					System.Boolean? data = entity.FullTextForIndex;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts only True or False text, ignoring case, so text
					// such as 1 throws FormatException.
					entity.FullTextForIndex = value == null || value.Length == 0 ? null : (System.Boolean?)Convert.ToBoolean(value);
				}
			}
				
	
			public System.String DtsDocTypeId
			{
				get
				{
					System.Int32? data = entity.DtsDocTypeId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException outside the Int32 range, for example 3000000000.
					entity.DtsDocTypeId = value == null || value.Length == 0 ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
				
	
			public System.String FileSize
			{
				get
				{
					System.Int64? data = entity.FileSize;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.FileSize = value == null || value.Length == 0 ? null : (System.Int64?)Convert.ToInt64(value);
				}
			}			
	
			private esDocumentVersionFile entity;
		}
	}
}
