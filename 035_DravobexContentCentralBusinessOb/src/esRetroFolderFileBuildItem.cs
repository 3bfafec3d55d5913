/*
 * Presents one RetroFolderFileBuildItem row as a typed object on top of the EntitySpaces esEntity
 * base. Each property reads and writes its column through the base GetSystem/SetSystem helpers,
 * keyed by RetroFolderFileBuildItemMetadata.ColumnNames, and raises PropertyChanged only when the
 * base setter returns true. The nested esStrings view converts the same columns to and from text.
 * SetProperty routes name/value pairs either through that view, through the typed properties, or
 * straight into the DataRow. LoadByPrimaryKey fetches a row by DocumentId through either a dynamic
 * query or a stored procedure, and OnQueryLoaded throws once more than one row is held.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esRetroFolderFileBuildItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Starts without a row; SetProperty calls AddNew to create one on first use.
		/// </summary>
		public esRetroFolderFileBuildItem()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, passing it to the esEntity base.
		/// </summary>
		public esRetroFolderFileBuildItem(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Subclasses override this to supply the query for the dynamic path. This base version
		/// returns null, and LoadByPrimaryKeyDynamic dereferences the result, so a DynamicSQL load
		/// needs the override.
		/// </summary>
		virtual protected esRetroFolderFileBuildItemQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Loads a single row of data for esRetroFolderFileBuildItem.
		/// </summary>
		/// <param name="documentId">Key: DocumentId</param>
		public virtual bool LoadByPrimaryKey(System.Guid documentId)
		{
			// The connection's SqlAccessType picks the path: DynamicSQL builds a query in code,
			// and any other value goes to the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}
		
		/// <summary>
		/// Accepts <see cref="esSqlAccessType.StoredProcedure"/> or <see cref="esSqlAccessType.DynamicSQL"/>.
		/// </summary>
		/// <param name="sqlAccessType">The access type if this method can do both.</param>
		/// <param name="documentId">Key: DocumentId</param>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentId)
		{
			// Makes the same choice, but from the caller's argument instead of the connection
			// setting; any value other than DynamicSQL again means the stored procedure.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}
		
		/// <summary>
		/// Loads a single row of data for esRetroFolderFileBuildItem.
		/// </summary>
		/// <param name="documentId">Key: DocumentId</param>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentId)
		{
			// Where receives the comparison built from the DocumentId query item, and Load runs
			// it. A query set up through InitQuery hands its result table to OnQueryLoaded on this
			// entity.
			esRetroFolderFileBuildItemQuery query = this.GetDynamicQuery();
			query.Where(query.DocumentId == documentId);
			return query.Load();
		}

		/// <summary>
		/// Loads a single row of data for esRetroFolderFileBuildItem.
		/// </summary>
		/// <param name="documentId">Key: DocumentId</param>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentId)
		{
			// The parameter name DocumentId has to match the stored procedure's parameter. The
			// procedure name comes from es.spLoadByPrimaryKey, and Load's result is returned
			// unchanged.
			esParameters parms = new esParameters();
			parms.Add("DocumentId", documentId);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for a given name. The typed setters below repeat the same null
		/// check inline instead of calling this helper.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region SetProperties

		/// <summary>
		/// Applies each dictionary key in enumeration order through SetProperty. An unknown key
		/// throws partway through, and the assignments already made stay in place.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row on the first assignment so the column writes below have a row to land
			// in.
			if (this.Row == null) this.AddNew();

			// Names known to the metadata go through the string or typed paths; other names fall
			// through to the raw DataRow check further down.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// A null or a string goes through esStrings, which turns null or empty into null
				// and parses anything else. For example, SetProperty("TempRenameComplete", "true")
				// ends in Convert.ToBoolean("true"), which is true, and SetProperty("CreatedUtc",
				// "") clears CreatedUtc. FolderBuilderDocTypeTracker has no case here, so a null
				// or a string for it leaves the column unchanged.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "DocumentId": this.str.DocumentId = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;
						case "OriginalFolder": this.str.OriginalFolder = (string)value; break;
						case "OriginalDocName": this.str.OriginalDocName = (string)value; break;
						case "OriginalBaseName": this.str.OriginalBaseName = (string)value; break;
						case "TempFolder": this.str.TempFolder = (string)value; break;
						case "TempBaseName": this.str.TempBaseName = (string)value; break;
						case "NewFolder": this.str.NewFolder = (string)value; break;
						case "NewBaseName": this.str.NewBaseName = (string)value; break;
						case "TempRenameComplete": this.str.TempRenameComplete = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type matches the column
					// exactly, so an Int32 1 for TempRenameComplete is ignored without error. The
					// seven string columns reach default here and are ignored as well.
					switch (name)
					{
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case "ModifiedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.DateTime?)value;
							break;
						case "TempRenameComplete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.TempRenameComplete = (bool?)value;
							break;
						case "FolderBuilderDocTypeTracker":
							if (value == null || value.GetType().ToString() == "System.Byte[]")
								this.FolderBuilderDocTypeTracker = (byte[])value;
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
				// A name found neither in the metadata nor in the row's table raises a plain
				// Exception.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

#endregion
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				// Returns Guid?, so callers must handle a missing value.
				return base.GetSystemGuid(RetroFolderFileBuildItemMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true, and every typed
				// property below follows the same pattern with its own base setter.
				if(base.SetSystemGuid(RetroFolderFileBuildItemMetadata.ColumnNames.DocumentId, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.DocumentId));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(RetroFolderFileBuildItemMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(RetroFolderFileBuildItemMetadata.ColumnNames.CreatedUtc, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.CreatedUtc));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.ModifiedUtc
		/// </summary>
		virtual public System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(RetroFolderFileBuildItemMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(RetroFolderFileBuildItemMetadata.ColumnNames.ModifiedUtc, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.ModifiedUtc));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.OriginalFolder
		/// </summary>
		virtual public System.String OriginalFolder
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalFolder);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalFolder, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.OriginalFolder));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.OriginalDocName
		/// </summary>
		virtual public System.String OriginalDocName
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalDocName);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalDocName, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.OriginalDocName));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.OriginalBaseName
		/// </summary>
		virtual public System.String OriginalBaseName
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalBaseName);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.OriginalBaseName, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.OriginalBaseName));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.TempFolder
		/// </summary>
		virtual public System.String TempFolder
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.TempFolder);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.TempFolder, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.TempFolder));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.TempBaseName
		/// </summary>
		virtual public System.String TempBaseName
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.TempBaseName);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.TempBaseName, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.TempBaseName));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.NewFolder
		/// </summary>
		virtual public System.String NewFolder
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.NewFolder);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.NewFolder, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.NewFolder));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.NewBaseName
		/// </summary>
		virtual public System.String NewBaseName
		{
			get
			{
				return base.GetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.NewBaseName);
			}
			
			set
			{
				if(base.SetSystemString(RetroFolderFileBuildItemMetadata.ColumnNames.NewBaseName, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.NewBaseName));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.TempRenameComplete
		/// </summary>
		virtual public System.Boolean? TempRenameComplete
		{
			get
			{
				// Nullable, so a missing value stays distinct from false for callers.
				return base.GetSystemBoolean(RetroFolderFileBuildItemMetadata.ColumnNames.TempRenameComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(RetroFolderFileBuildItemMetadata.ColumnNames.TempRenameComplete, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.TempRenameComplete));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to RetroFolderFileBuildItem.FolderBuilderDocTypeTracker
		/// </summary>
		virtual public System.Byte[] FolderBuilderDocTypeTracker
		{
			get
			{
				return base.GetSystemByteArray(RetroFolderFileBuildItemMetadata.ColumnNames.FolderBuilderDocTypeTracker);
			}
			
			set
			{
				if(base.SetSystemByteArray(RetroFolderFileBuildItemMetadata.ColumnNames.FolderBuilderDocTypeTracker, value))
				{
					if(this.PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(RetroFolderFileBuildItemMetadata.PropertyNames.FolderBuilderDocTypeTracker));
					}
				}
			}
		}

		/// <summary>
		/// The attributes suppress the CA1720 warning about identifiers containing type names, and
		/// Browsable(false) keeps str out of designers and property grids.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Int16")]		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Guid")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Decimal")]	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Int64")]	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Int32")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Byte[]")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Boolean")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.String")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.Char[]")]	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="System.DateTime")]
		[System.ComponentModel.BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first access and then reused. The backing field is NonSerialized, so
				// after deserialization it is null and gets rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// A text view over the entity. Reads turn null into an empty string and any other value
		/// into Convert.ToString output. Writes turn null or empty into null and parse anything
		/// else, so every change goes through the typed property and raises its event.
		/// FolderBuilderDocTypeTracker has no member here.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esRetroFolderFileBuildItem entity)
			{
				this.entity = entity;
			}

			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					// Convert.ToString on a Guid gives its default hyphenated form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.DocumentId = null;
					}
					else
					{
						// new Guid throws FormatException for text that is not in a recognized
						// Guid format, so SetProperty can throw from here.
						entity.DocumentId = new System.Guid(value);
					}
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// Convert.ToString formats dates with the current culture, so the text depends
					// on the thread culture and may not parse back the same way under a different
					// one.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.CreatedUtc = null;
					}
					else
					{
						// Convert.ToDateTime parses with the current culture and throws
						// FormatException on text it cannot read.
						entity.CreatedUtc = System.Convert.ToDateTime(value);
					}
				}
			}
				
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.ModifiedUtc = null;
					}
					else
					{
						entity.ModifiedUtc = System.Convert.ToDateTime(value);
					}
				}
			}
				
			public System.String OriginalFolder
			{
				get
				{
					System.String data = entity.OriginalFolder;
					// An empty string here cannot tell a null column from a stored empty string,
					// and writing an empty string back through the setter stores null.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.OriginalFolder = null;
					}
					else
					{
						entity.OriginalFolder = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String OriginalDocName
			{
				get
				{
					System.String data = entity.OriginalDocName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.OriginalDocName = null;
					}
					else
					{
						entity.OriginalDocName = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String OriginalBaseName
			{
				get
				{
					System.String data = entity.OriginalBaseName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.OriginalBaseName = null;
					}
					else
					{
						entity.OriginalBaseName = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String TempFolder
			{
				get
				{
					System.String data = entity.TempFolder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.TempFolder = null;
					}
					else
					{
						entity.TempFolder = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String TempBaseName
			{
				get
				{
					System.String data = entity.TempBaseName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.TempBaseName = null;
					}
					else
					{
						entity.TempBaseName = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String NewFolder
			{
				get
				{
					System.String data = entity.NewFolder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.NewFolder = null;
					}
					else
					{
						entity.NewFolder = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String NewBaseName
			{
				get
				{
					System.String data = entity.NewBaseName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.NewBaseName = null;
					}
					else
					{
						entity.NewBaseName = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String TempRenameComplete
			{
				get
				{
					System.Boolean? data = entity.TempRenameComplete;
					// Gives True or False for a stored value.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == System.String.Empty || value == null)
					{
						entity.TempRenameComplete = null;
					}
					else
					{
						// Convert.ToBoolean accepts True or False in any letter case, ignoring
						// surrounding white space, and throws FormatException otherwise; for
						// example, "1" fails.
						entity.TempRenameComplete = System.Convert.ToBoolean(value);
					}
				}
			}
			

			/// <summary>
			/// The owning entity; every member reads and writes through it, so the view holds no
			/// values of its own.
			/// </summary>
			private esRetroFolderFileBuildItem entity;
		}
		/// <summary>
		/// Not serialized; str rebuilds it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
		
		
		#region Query Logic
		/// <summary>
		/// Hooks a query to this entity: its loaded table is handed to OnQueryLoaded, and the query
		/// runs on the entity's connection.
		/// </summary>
		protected void InitQuery(esRetroFolderFileBuildItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the row count is checked, so when several rows arrive the
			// entity already holds them at the moment the exception is thrown.
			bool val = this.PopulateEntity(table);

			// Zero or one row passes; in that case the method returns PopulateEntity's result.
			if (this.RowCount > 1)
			{
				throw new Exception("esRetroFolderFileBuildItem can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
	}
}
