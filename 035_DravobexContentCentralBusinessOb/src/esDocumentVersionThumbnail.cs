/*
 * Entity base for one DocumentVersionThumbnail row, offering typed nullable properties over the
 * row, a string view of those properties, and loading by primary key. LoadByPrimaryKey chooses
 * dynamic SQL or a stored procedure from the access type. The dynamic route needs a derived class
 * to supply the query from GetDynamicQuery, and InitQuery wires that query's results back into
 * OnQueryLoaded, which refuses more than one row. SetProperty sends string and null values through
 * the esStrings view, which parses text, and typed values straight to the properties, whose
 * setters raise PropertyChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionThumbnail : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so a derived class must override it. LoadByPrimaryKeyDynamic calls
		/// Where on the result and would throw NullReferenceException on null.
		/// </summary>
		virtual protected esDocumentVersionThumbnailQuery GetDynamicQuery()
		{
			return null;
		}
	
		public esDocumentVersionThumbnail()
		{
		}
	
		public esDocumentVersionThumbnail(DataRow row)
			: base(row)
		{
		}
				
					
		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			// Any access type other than DynamicSQL, including stored procedures, takes the
			// stored-procedure route.
			if (base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
		{
            esDocumentVersionThumbnailQuery query = this.GetDynamicQuery();
            // Results come back through the query's load delegate. When the query was set up with
            // InitQuery, that delegate is OnQueryLoaded, so more than one matching row throws.
            query.Where(query.DocumentVersionId == documentVersionId);
            return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the stored procedure's parameter.
			parms.Add("DocumentVersionId", documentVersionId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}			
		
			#region Object Events
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised when any property on this class has changed.
		/// </summary>
		/// <param name="propertyName">The property name of the changed value.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Skips raising the event when nobody has subscribed.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	

		

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// A new row is added first when the entity has none, so SetProperty works on a fresh
			// object.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Null and string values go through the esStrings view, which parses text. For
				// example, SetProperty("Processed", "true") stores true, and a null or empty
				// string stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
                    // Use the strongly typed property
                    switch (name)
                    {
					
						case "DocumentVersionId" :
						
							this.str.DocumentVersionId = (string)value;
							break;
						
						case "ThumbnailPath" :
						
							this.str.ThumbnailPath = (string)value;
							break;
						
						case "Processed" :
						
							this.str.Processed = (string)value;
							break;
						

						default:
							break;
					}
				}
				else
				{
					// Typed values are taken only when the runtime type matches exactly.
					// SetProperty("Processed", 1) passes an Int32 and changes nothing, and
					// ThumbnailPath has no case here, so non-string values for it are ignored.
					switch (name)
					{
						case "DocumentVersionId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentVersionId = (System.Guid?)value;
							

							break;
						
						case "Processed":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Processed = (System.Boolean?)value;
							

							break;
						
						default:
							break;
					}
				}
			}
			else		
			{
				// A name with no column metadata can still be written if the loaded table carries
				// a column of that name; any other name throws.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else 
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}	
		}
		
		public virtual System.Guid? DocumentVersionId
		{
			get
			{
				return base.GetSystemGuid(DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true. The column name
				// addresses the row, and the property name goes into the event.
				if(base.SetSystemGuid(DocumentVersionThumbnailMetadata.ColumnNames.DocumentVersionId, value))
					OnPropertyChanged(DocumentVersionThumbnailMetadata.PropertyNames.DocumentVersionId);
			}
		}
		
		public virtual System.String ThumbnailPath
		{
			get
			{
				return base.GetSystemString(DocumentVersionThumbnailMetadata.ColumnNames.ThumbnailPath);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionThumbnailMetadata.ColumnNames.ThumbnailPath, value))
					OnPropertyChanged(DocumentVersionThumbnailMetadata.PropertyNames.ThumbnailPath);
			}
		}
		
		public virtual System.Boolean? Processed
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionThumbnailMetadata.ColumnNames.Processed);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionThumbnailMetadata.ColumnNames.Processed, value))
					OnPropertyChanged(DocumentVersionThumbnailMetadata.PropertyNames.Processed);
			}
		}
		
		
		/// <summary>
		/// Gets an esStrings object for Getting and Setting strongly typed values using string. 
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily. The field is NonSerialized, so after deserialization it is null
				// and is rebuilt here on the next access.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				  
				return esstrings;
			}
		}

		#region String Properties

		[Serializable]
		public sealed class esStrings
		{		
			public esStrings(esDocumentVersionThumbnail entity)
			{
				this.entity = entity;
			}
			
	
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					// A null key reads as the empty string; otherwise Guid.ToString gives the
					// 36-character hyphenated form.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Null or empty text clears the value to null. Any other text goes to new
					// Guid, which throws FormatException if the text is not a valid Guid.
					if(value == null || value.Length == 0)
						entity.DocumentVersionId = null;
					else
						entity.DocumentVersionId = new System.Guid(value);
				}
			}
			
			public System.String ThumbnailPath
			{
				get
				{
					System.String data = entity.ThumbnailPath;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ThumbnailPath = null;
					else
						entity.ThumbnailPath = System.Convert.ToString(value);
				}
			}
			
			public System.String Processed
			{
				get
				{
					System.Boolean? data = entity.Processed;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Null or empty text clears the value. Convert.ToBoolean accepts True or False
					// in any letter case and throws FormatException on other text, such as 1.
					if(value == null || value.Length == 0)
						entity.Processed = null;
					else
						entity.Processed = System.Convert.ToBoolean(value);
				}
			}			

		
			private esDocumentVersionThumbnail entity;
		}
		#endregion
		[NonSerialized]
		private esStrings esstrings = null;

		/// <summary>
		/// Points the query's results at OnQueryLoaded and gives the query this entity's
		/// connection, so a query built by a derived class loads into this entity.
		/// </summary>
		protected void InitQuery(esDocumentVersionThumbnailQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs first. An entity may hold only one record, so a result with two
			// or more rows ends in an exception instead of a return value.
			bool retVal = this.PopulateEntity(table);
			if (this.RowCount > 1)
				throw new Exception("esDocumentVersionThumbnail can only hold one record of data");

			return retVal;
		}
	}
}
