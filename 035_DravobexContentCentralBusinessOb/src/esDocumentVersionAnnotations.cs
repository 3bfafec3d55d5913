/*
 * Provides the abstract base entity for one DocumentVersionAnnotations row. It keeps values in a
 * data row, raises PropertyChanged when a setter reports a change, and offers esStrings as a
 * string view of each column. LoadByPrimaryKey picks a dynamic query or the stored procedure
 * depending on the access type. Both paths fill this entity, and OnQueryLoaded rejects any result
 * with more than one row. SetProperty routes string and null values through the string view, so
 * text is parsed into typed columns.
 */
#region Using directives

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.ComponentModel;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionAnnotations : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// The dynamic load path calls Where on this result, so a derived class must override this
		/// to return a real query.
		/// </summary>
		protected virtual esDocumentVersionAnnotationsQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocumentVersionAnnotations()
		{
		}

		public esDocumentVersionAnnotations(DataRow row) : base(row) 
		{
		}
		
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="documentVersionId"></param>
		/// <returns>true if a record was loaded</returns>
		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			// The access type set on the connection decides the path; the overload below lets the
			// caller choose instead.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(documentVersionId);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(documentVersionId);
			}
		}
		
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">Overides the <see cref="esSqlAccessType"/> passed in, very very rarely needed.</param>
		/// <param name="documentVersionId"></param>
		/// <returns>true if a record was loaded</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(documentVersionId);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(documentVersionId);
			}
		}

		/// <summary>
		/// The query returned by GetDynamicQuery is filtered on the key, and Load reports whether a
		/// row was found.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
		{
			esDocumentVersionAnnotationsQuery query = this.GetDynamicQuery();
			query.Where(query.DocumentVersionId == documentVersionId);			
			return query.Load();
		}

		/// <summary>
		/// The parameter name must match the stored procedure's parameter; the procedure name comes
		/// from this entity's es settings.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			esParameters parms = new esParameters();
			parms.Add("DocumentVersionId", documentVersionId);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged - PropertyChanged

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Event which is fired when an entity's property changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		
		#region SetProperties

		public override void SetProperties(IDictionary values) 
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Null or string values go through the str setters, so "" or null clears a column and a
		/// Guid string is parsed, while a non-Guid string throws from the Guid constructor.
		/// </summary>
		public override void SetProperty(string name, object value) 
		{
			// If Necessary, Create New Row (for Empty Entities)
			if(this.Row == null) this.AddNew(); 

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null) 
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentVersionId": this.str.DocumentVersionId = (string)value; break; 
						case "Annotation": this.str.Annotation = (string)value; break; 
						default: break;
					}			
				}
				else
				{
					// Only a boxed Guid is accepted for DocumentVersionId here; a non-string value
					// for Annotation, or any other type, is ignored without error.
					switch (name)
					{
						case "DocumentVersionId": if (value == null || value.GetType().ToString() == "System.Guid")
												this.DocumentVersionId = (System.Guid?)value;
											break;
						default: break;
					}
				}
			}
			else 
			{
				// A name with no column metadata is written straight to the row if the table has
				// that column, for example an extra column from a joined query.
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
		#endregion
		
		#region Properties

		public virtual System.Guid? DocumentVersionId
		{
			get
			{                
				return this.GetSystemGuid(DocumentVersionAnnotationsMetadata.ColumnNames.DocumentVersionId);
			}
			
			// The event fires only when SetSystemGuid returns true, so an assignment that reports
			// no change raises nothing.
			set 
			{ 
				if(this.SetSystemGuid(DocumentVersionAnnotationsMetadata.ColumnNames.DocumentVersionId, value))
					OnPropertyChanged("DocumentVersionId"); 
			}
		}
		
		public virtual System.String Annotation
		{
			get
			{                
				return this.GetSystemString(DocumentVersionAnnotationsMetadata.ColumnNames.Annotation);
			}
			
			set 
			{ 
				if(this.SetSystemString(DocumentVersionAnnotationsMetadata.ColumnNames.Annotation, value))
					OnPropertyChanged("Annotation"); 
			}
		}	
		
		#endregion
		
		#region String Properties

		/// <summary>
		/// Hidden from designers; the instance is made on first use and kept in esstrings.
		/// </summary>
		[BrowsableAttribute( false )]
		public esDocumentVersionAnnotations.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esDocumentVersionAnnotations.esStrings(this);
				}
				return esstrings;
			}
		}
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocumentVersionAnnotations entity)
			{
				this.entity = entity;
			}
			
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					// A null Guid reads as the empty string, and the setter maps empty back to
					// null, so the round trip keeps null.
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					entity.DocumentVersionId = string.IsNullOrEmpty(value) ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String Annotation
			{
				get
				{
					System.String data = entity.Annotation;
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					// Both null and "" are stored as null, so an empty annotation reads back as ""
					// but is never stored as an empty string.
					entity.Annotation = string.IsNullOrEmpty(value) ? null : System.Convert.ToString(value);
				}
			}
			

			private esDocumentVersionAnnotations entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// After this, the query's loaded table is passed to OnQueryLoaded and the query uses this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esDocumentVersionAnnotationsQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table); 
			
			// The table is populated before the count check, so the exception comes after a
			// multi-row result has already been loaded.
			if ( this.RowCount > 1)
				throw new Exception("esDocumentVersionAnnotations can only hold one record of data");
				
			return val;
		}
		#endregion
		
		/// <summary>
		/// Not serialized; after deserialization str creates a new view on first access.
		/// </summary>
		[NonSerialized]
		private esDocumentVersionAnnotations.esStrings esstrings;
	}
}
