/*
 * Gives typed access to one row of the DocumentVersionForm table, built on the EntitySpaces entity
 * base. A record is loaded by its Guid key in one of two ways: a dynamic query from
 * GetDynamicQuery, or a stored procedure. The connection's SqlAccessType picks the way, unless the
 * caller passes one. Each typed nullable property reads and writes its column through the base
 * GetSystemX/SetSystemX helpers, and raises PropertyChanged only when the base setter returns
 * true. The nested esStrings wrapper, reached lazily through str, shows the same columns as text.
 * SetProperty sends string or null input through that wrapper and exactly typed input straight to
 * the typed properties.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so callers work with a derived class. That class is also where GetDynamicQuery can
	/// be overridden to return a real query object.
	/// </summary>
	[Serializable]
	abstract public class esDocumentVersionForm : esEntity , INotifyPropertyChanged
	{
        /// <summary>
        /// Holds the string wrapper that str creates lazily. Because it is NonSerialized, it comes
        /// back null after deserialization, and str then builds a new one on next access.
        /// </summary>
        [NonSerialized]
        private esDocumentVersionForm.esStrings esstrings;

		/// <summary>
		/// Returns null unless a derived class overrides it. LoadByPrimaryKeyDynamic calls Where on
		/// the result straight away, so the dynamic-SQL path needs an override that returns a
		/// query.
		/// </summary>
		protected virtual esDocumentVersionFormQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocumentVersionForm() : base() {}
		/// <summary>
		/// Wraps an existing DataRow through the base constructor, so the entity reads and writes
		/// that row instead of loading one.
		/// </summary>
		public esDocumentVersionForm(DataRow row) : base(row) {}


		/// <summary>
		/// Chooses the load path from the connection's configured SqlAccessType. DynamicSQL goes to
		/// the query path, and every other value goes to the stored procedure. The result is the
		/// boolean that the chosen path returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		/// <summary>
		/// Same dispatch as the overload above, but the caller picks the access type for this one
		/// call, whatever the connection is set to.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

        private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
        {
            // The query object must come from an override. InitQuery is the helper that links its
            // load callback and connection back to this entity.
            esDocumentVersionFormQuery query = this.GetDynamicQuery();
            // Filters on the key column alone, so a match yields at most the one row that
            // OnQueryLoaded accepts.
            query.Where(query.DocumentVersionId == documentVersionId);
            return query.Load();
        }

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			// The parameter name "DocumentVersionId" must match the parameter of the procedure
			// named by es.spLoadByPrimaryKey. The procedure's name itself comes from the entity's
			// es settings, not from this class.
			esParameters parms = new esParameters();
			parms.Add("DocumentVersionId",documentVersionId);			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

        /// <summary>
        /// Raised by each typed property setter below after the base setter reports a change, and
        /// by OnPropertyChanged for derived classes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Lets derived classes raise the event. It tests for subscribers first, because invoking a
        /// null delegate would throw.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Applies each key/value pair in turn through SetProperty. If one key is unknown,
        /// SetProperty throws and the loop stops, but the pairs already applied stay on the row.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
        }

        /// <summary>
        /// Sets the value for the named property. Values of a 
        /// non-matching type are ignored. 
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="value">Value to set</param>
        public override void SetProperty(string name, object value)
        {
            // Setting a value on an empty entity first creates a new row, so SetProperty can be
            // used to fill in a fresh record.
            if (this.Row == null) this.AddNew();

            // Looks up the column by its property name in the entity metadata. Names that are not
            // in the metadata fall through to the raw-row branch below.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // Null and string input both go through the esStrings wrapper. There, null or
                // empty input clears the column, and other text is converted to the column's type.
                // For example, "true" for AllowSubmitRevisions becomes a Boolean, and a bad string
                // such as "abc" for SignatureCount makes the conversion throw.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    { 
                        case "DocumentVersionId": this.str.DocumentVersionId = (string)value; break; 
                        case "FormType": this.str.FormType = (string)value; break; 
                        case "SubmitButtonName": this.str.SubmitButtonName = (string)value; break; 
                        case "SubmitButtonVisibility": this.str.SubmitButtonVisibility = (string)value; break; 
                        case "FormFieldsXml": this.str.FormFieldsXml = (string)value; break; 
                        case "AllowSubmitRevisions": this.str.AllowSubmitRevisions = (string)value; break; 
                        case "AllowFieldUpdatesFromDocuments": this.str.AllowFieldUpdatesFromDocuments = (string)value; break; 
                        case "IsDynamicSubmitOnlyForm": this.str.IsDynamicSubmitOnlyForm = (string)value; break; 
                        case "SupportAnnotationField": this.str.SupportAnnotationField = (string)value; break; 
                        case "SupportSignatureField": this.str.SupportSignatureField = (string)value; break; 
                        case "SignatureCount": this.str.SignatureCount = (string)value; break; 
                        case "SubmitLeft": this.str.SubmitLeft = (string)value; break; 
                        case "SubmitTop": this.str.SubmitTop = (string)value; break; 
                        case "SubmitWidth": this.str.SubmitWidth = (string)value; break; 
                        case "SubmitHeight": this.str.SubmitHeight = (string)value; break; 
                        case "ExpirationMultiplier": this.str.ExpirationMultiplier = (string)value; break; 
                        case "ExpirationInterval": this.str.ExpirationInterval = (string)value; break; 
                        case "AllowRevisionsByAnnotationsOnly": this.str.AllowRevisionsByAnnotationsOnly = (string)value; break; 
                        case "MinimumAnnotations": this.str.MinimumAnnotations = (string)value; break; 
                        case "AllowSubmissionByEmailRecipients": this.str.AllowSubmissionByEmailRecipients = (string)value; break; 
                    }
                }
                else
                {
                    // Non-string input is applied only when its runtime type name matches the
                    // column's type exactly, with no numeric widening. For example, 12 as an Int32
                    // for SubmitLeft fails the System.Decimal test, so nothing changes and no
                    // error is raised. Text columns such as FormType and ExpirationInterval have
                    // no case here, so non-string input for them is dropped.
                    switch (name)
                    { 
                        case "DocumentVersionId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.DocumentVersionId = (System.Guid?)value;
                            break;
                        case "AllowSubmitRevisions":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.AllowSubmitRevisions = (System.Boolean?)value;
                            break;
                        case "AllowFieldUpdatesFromDocuments":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.AllowFieldUpdatesFromDocuments = (System.Boolean?)value;
                            break;
                        case "IsDynamicSubmitOnlyForm":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.IsDynamicSubmitOnlyForm = (System.Boolean?)value;
                            break;
                        case "SupportAnnotationField":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.SupportAnnotationField = (System.Boolean?)value;
                            break;
                        case "SupportSignatureField":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.SupportSignatureField = (System.Boolean?)value;
                            break;
                        // SignatureCount, ExpirationMultiplier and MinimumAnnotations accept only
                        // boxed Int32. A long or short with the same value is ignored.
                        case "SignatureCount":
                            if (value == null || value.GetType().ToString() == "System.Int32")
                                this.SignatureCount = (System.Int32?)value;
                            break;
                        // The four Submit position and size columns accept only boxed Decimal. A
                        // double such as 10.5 is ignored.
                        case "SubmitLeft":
                            if (value == null || value.GetType().ToString() == "System.Decimal")
                                this.SubmitLeft = (System.Decimal?)value;
                            break;
                        case "SubmitTop":
                            if (value == null || value.GetType().ToString() == "System.Decimal")
                                this.SubmitTop = (System.Decimal?)value;
                            break;
                        case "SubmitWidth":
                            if (value == null || value.GetType().ToString() == "System.Decimal")
                                this.SubmitWidth = (System.Decimal?)value;
                            break;
                        case "SubmitHeight":
                            if (value == null || value.GetType().ToString() == "System.Decimal")
                                this.SubmitHeight = (System.Decimal?)value;
                            break;
                        case "ExpirationMultiplier":
                            if (value == null || value.GetType().ToString() == "System.Int32")
                                this.ExpirationMultiplier = (System.Int32?)value;
                            break;
                        case "AllowRevisionsByAnnotationsOnly":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.AllowRevisionsByAnnotationsOnly = (System.Boolean?)value;
                            break;
                        case "MinimumAnnotations":
                            if (value == null || value.GetType().ToString() == "System.Int32")
                                this.MinimumAnnotations = (System.Int32?)value;
                            break;
                        case "AllowSubmissionByEmailRecipients":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.AllowSubmissionByEmailRecipients = (System.Boolean?)value;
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
                // A name found in neither the metadata nor the row's table is treated as a caller
                // error rather than ignored.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
        }

		/// <summary>
		/// Maps to DocumentVersionForm.DocumentVersionId
		/// </summary>
		virtual public System.Guid? DocumentVersionId
		{
			get
			{
				// Reads the column through the base helper, keyed by the metadata column name. The
				// nullable result lets a DBNull or missing value read as null.
				return base.GetSystemGuid(DocumentVersionFormMetadata.ColumnNames.DocumentVersionId);
			}
			
			set
			{
				// The event fires only when SetSystemGuid returns true. Every typed property below
				// follows the same pattern with its own type's helper, each keyed by the column
				// name and raising the event under the property's own name.
				if(base.SetSystemGuid(DocumentVersionFormMetadata.ColumnNames.DocumentVersionId, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("DocumentVersionId"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.FormType
		/// </summary>
		virtual public System.String FormType
		{
			get
			{
				return base.GetSystemString(DocumentVersionFormMetadata.ColumnNames.FormType);
			}
			
			set
			{
				// String columns keep null as a distinct value here. Only the esStrings wrapper
				// turns an empty string into null.
				if(base.SetSystemString(DocumentVersionFormMetadata.ColumnNames.FormType, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("FormType"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitButtonName
		/// </summary>
		virtual public System.String SubmitButtonName
		{
			get
			{
				return base.GetSystemString(DocumentVersionFormMetadata.ColumnNames.SubmitButtonName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionFormMetadata.ColumnNames.SubmitButtonName, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitButtonName"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitButtonVisibility
		/// </summary>
		virtual public System.String SubmitButtonVisibility
		{
			get
			{
				return base.GetSystemString(DocumentVersionFormMetadata.ColumnNames.SubmitButtonVisibility);
			}
			
			set
			{
				if(base.SetSystemString(DocumentVersionFormMetadata.ColumnNames.SubmitButtonVisibility, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitButtonVisibility"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.FormFieldsXml
		/// </summary>
		virtual public System.String FormFieldsXml
		{
			get
			{
				return base.GetSystemString(DocumentVersionFormMetadata.ColumnNames.FormFieldsXml);
			}
			
			set
			{
				// The XML is stored and returned as plain text. No parsing or validation happens
				// at this level.
				if(base.SetSystemString(DocumentVersionFormMetadata.ColumnNames.FormFieldsXml, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("FormFieldsXml"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.AllowSubmitRevisions
		/// </summary>
		virtual public System.Boolean? AllowSubmitRevisions
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowSubmitRevisions);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowSubmitRevisions, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AllowSubmitRevisions"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.AllowFieldUpdatesFromDocuments
		/// </summary>
		virtual public System.Boolean? AllowFieldUpdatesFromDocuments
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AllowFieldUpdatesFromDocuments"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.IsDynamicSubmitOnlyForm
		/// </summary>
		virtual public System.Boolean? IsDynamicSubmitOnlyForm
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("IsDynamicSubmitOnlyForm"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SupportAnnotationField
		/// </summary>
		virtual public System.Boolean? SupportAnnotationField
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.SupportAnnotationField);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.SupportAnnotationField, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SupportAnnotationField"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SupportSignatureField
		/// </summary>
		virtual public System.Boolean? SupportSignatureField
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.SupportSignatureField);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.SupportSignatureField, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SupportSignatureField"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SignatureCount
		/// </summary>
		virtual public System.Int32? SignatureCount
		{
			get
			{
				// Read as Int32?, so a null column stays null rather than becoming zero.
				return base.GetSystemInt32(DocumentVersionFormMetadata.ColumnNames.SignatureCount);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionFormMetadata.ColumnNames.SignatureCount, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SignatureCount"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitLeft
		/// </summary>
		virtual public System.Decimal? SubmitLeft
		{
			get
			{
				// Decimal columns keep their exact stored value here. Culture only comes into play
				// when esStrings turns them into text or back.
				return base.GetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitLeft);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitLeft, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitLeft"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitTop
		/// </summary>
		virtual public System.Decimal? SubmitTop
		{
			get
			{
				return base.GetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitTop);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitTop, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitTop"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitWidth
		/// </summary>
		virtual public System.Decimal? SubmitWidth
		{
			get
			{
				return base.GetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitWidth);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitWidth, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitWidth"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.SubmitHeight
		/// </summary>
		virtual public System.Decimal? SubmitHeight
		{
			get
			{
				return base.GetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitHeight);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocumentVersionFormMetadata.ColumnNames.SubmitHeight, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SubmitHeight"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.ExpirationMultiplier
		/// </summary>
		virtual public System.Int32? ExpirationMultiplier
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionFormMetadata.ColumnNames.ExpirationMultiplier);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionFormMetadata.ColumnNames.ExpirationMultiplier, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ExpirationMultiplier"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.ExpirationInterval
		/// </summary>
		virtual public System.String ExpirationInterval
		{
			get
			{
				return base.GetSystemString(DocumentVersionFormMetadata.ColumnNames.ExpirationInterval);
			}
			
			set
			{
				// Stored as free text next to the Int32 ExpirationMultiplier column. No code in
				// this class checks or combines the two.
				if(base.SetSystemString(DocumentVersionFormMetadata.ColumnNames.ExpirationInterval, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ExpirationInterval"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.AllowRevisionsByAnnotationsOnly
		/// </summary>
		virtual public System.Boolean? AllowRevisionsByAnnotationsOnly
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AllowRevisionsByAnnotationsOnly"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.MinimumAnnotations
		/// </summary>
		virtual public System.Int32? MinimumAnnotations
		{
			get
			{
				return base.GetSystemInt32(DocumentVersionFormMetadata.ColumnNames.MinimumAnnotations);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentVersionFormMetadata.ColumnNames.MinimumAnnotations, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("MinimumAnnotations"));
					}
				}
			}
		}
		/// <summary>
		/// Maps to DocumentVersionForm.AllowSubmissionByEmailRecipients
		/// </summary>
		virtual public System.Boolean? AllowSubmissionByEmailRecipients
		{
			get
			{
				return base.GetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentVersionFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AllowSubmissionByEmailRecipients"));
					}
				}
			}
		}

		/// <summary>
		/// Hidden from designers and property grids, so data binding shows the typed properties and
		/// not the wrapper object.
		/// </summary>
		[BrowsableAttribute( false )]
		public esDocumentVersionForm.esStrings str
		{
			get
			{
				// Created on first access and then reused. Every esStrings instance reads and
				// writes through this same entity, so it holds no values of its own.
				if (esstrings == null)
				{
					esstrings = new esDocumentVersionForm.esStrings(this);
				}
				return esstrings;
			}
		}	

		/// <summary>
		/// Links a query to this entity. Loading the query hands its result table to OnQueryLoaded,
		/// and the query shares this entity's connection. Call it on a new query before Load.
		/// </summary>
		protected void InitQuery(esDocumentVersionFormQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}

        [DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity fills this entity from the loaded table. Its boolean result is what
			// the load methods finally return.
			bool dataFound = this.PopulateEntity(table);

            // The row-count check comes after populating, so a query that returns two or more rows
            // throws. Any query used to load this entity must be filtered down to one record.
            if (this.RowCount > 1)
            {
                throw new Exception("esDocumentVersionForm can only hold one record of data");
            }
				
			return dataFound;
		}	

		/// <summary>
		/// A text view of the same columns, for callers that deal in strings, such as form posts or
		/// SetProperty with string input. Its getters never return null, and its setters treat null
		/// and "" alike.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentVersionForm entity)
			{
				// Keeps a reference to the owning entity. Every property reads and writes through
				// that entity's typed properties, so their change events still fire.
				this.entity = entity;
			}	
			
	
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					// The Guid is boxed and formatted in its default 8-4-4-4-12 hyphenated form. A
					// null key reads as an empty string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.DocumentVersionId = null;
					}
					else
					{
						// The Guid constructor throws FormatException for text that is not a valid
						// Guid, so a bad key string fails here before any column changes.
						entity.DocumentVersionId = new Guid(value);
					}
				}
			}
				
	
			public System.String FormType
			{
				get
				{
					System.String data = entity.FormType;
					// For text columns, a null column reads as "", and writing "" back through the
					// setter stores null. Round-tripping an empty stored string through this
					// wrapper therefore turns it into null.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.FormType = null;
					}
					else
					{
						entity.FormType = System.Convert.ToString(value);
					}
				}
			}
				
	
			public System.String SubmitButtonName
			{
				get
				{
					System.String data = entity.SubmitButtonName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitButtonName = null;
					}
					else
					{
						entity.SubmitButtonName = System.Convert.ToString(value);
					}
				}
			}
				
	
			public System.String SubmitButtonVisibility
			{
				get
				{
					System.String data = entity.SubmitButtonVisibility;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitButtonVisibility = null;
					}
					else
					{
						entity.SubmitButtonVisibility = System.Convert.ToString(value);
					}
				}
			}
				
	
			public System.String FormFieldsXml
			{
				get
				{
					System.String data = entity.FormFieldsXml;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.FormFieldsXml = null;
					}
					else
					{
						entity.FormFieldsXml = System.Convert.ToString(value);
					}
				}
			}
				
	
			public System.String AllowSubmitRevisions
			{
				get
				{
					System.Boolean? data = entity.AllowSubmitRevisions;
					// Boolean.ToString gives "True" or "False", and Convert.ToBoolean in the
					// setter reads those back without regard to case.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.AllowSubmitRevisions = null;
					}
					else
					{
						// Only "true" or "false" text is accepted. Input such as "1" or "yes"
						// makes Convert.ToBoolean throw FormatException.
						entity.AllowSubmitRevisions = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String AllowFieldUpdatesFromDocuments
			{
				get
				{
					System.Boolean? data = entity.AllowFieldUpdatesFromDocuments;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.AllowFieldUpdatesFromDocuments = null;
					}
					else
					{
						entity.AllowFieldUpdatesFromDocuments = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String IsDynamicSubmitOnlyForm
			{
				get
				{
					System.Boolean? data = entity.IsDynamicSubmitOnlyForm;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.IsDynamicSubmitOnlyForm = null;
					}
					else
					{
						entity.IsDynamicSubmitOnlyForm = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String SupportAnnotationField
			{
				get
				{
					System.Boolean? data = entity.SupportAnnotationField;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SupportAnnotationField = null;
					}
					else
					{
						entity.SupportAnnotationField = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String SupportSignatureField
			{
				get
				{
					System.Boolean? data = entity.SupportSignatureField;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SupportSignatureField = null;
					}
					else
					{
						entity.SupportSignatureField = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String SignatureCount
			{
				get
				{
					System.Int32? data = entity.SignatureCount;
					// Formatted with the current culture and read back the same way by the setter,
					// so text round-trips when the culture does not change.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SignatureCount = null;
					}
					else
					{
						// Convert.ToInt32 throws FormatException for text such as "2.5", and
						// OverflowException for values beyond the Int32 range, such as
						// "3000000000".
						entity.SignatureCount = System.Convert.ToInt32(value);
					}
				}
			}
				
	
			public System.String SubmitLeft
			{
				get
				{
					System.Decimal? data = entity.SubmitLeft;
					// Decimal text uses the current culture's decimal separator. A value written
					// under one culture may read back differently, or fail, under another.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitLeft = null;
					}
					else
					{
						// Convert.ToDecimal parses with the current culture. Invalid text throws,
						// and the column keeps its earlier value.
						entity.SubmitLeft = System.Convert.ToDecimal(value);
					}
				}
			}
				
	
			public System.String SubmitTop
			{
				get
				{
					System.Decimal? data = entity.SubmitTop;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitTop = null;
					}
					else
					{
						entity.SubmitTop = System.Convert.ToDecimal(value);
					}
				}
			}
				
	
			public System.String SubmitWidth
			{
				get
				{
					System.Decimal? data = entity.SubmitWidth;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitWidth = null;
					}
					else
					{
						entity.SubmitWidth = System.Convert.ToDecimal(value);
					}
				}
			}
				
	
			public System.String SubmitHeight
			{
				get
				{
					System.Decimal? data = entity.SubmitHeight;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.SubmitHeight = null;
					}
					else
					{
						entity.SubmitHeight = System.Convert.ToDecimal(value);
					}
				}
			}
				
	
			public System.String ExpirationMultiplier
			{
				get
				{
					System.Int32? data = entity.ExpirationMultiplier;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.ExpirationMultiplier = null;
					}
					else
					{
						// Same parsing rules as SignatureCount. A negative number is accepted,
						// because nothing here limits the range.
						entity.ExpirationMultiplier = System.Convert.ToInt32(value);
					}
				}
			}
				
	
			public System.String ExpirationInterval
			{
				get
				{
					System.String data = entity.ExpirationInterval;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.ExpirationInterval = null;
					}
					else
					{
						entity.ExpirationInterval = System.Convert.ToString(value);
					}
				}
			}
				
	
			public System.String AllowRevisionsByAnnotationsOnly
			{
				get
				{
					System.Boolean? data = entity.AllowRevisionsByAnnotationsOnly;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.AllowRevisionsByAnnotationsOnly = null;
					}
					else
					{
						entity.AllowRevisionsByAnnotationsOnly = System.Convert.ToBoolean(value);
					}
				}
			}
				
	
			public System.String MinimumAnnotations
			{
				get
				{
					System.Int32? data = entity.MinimumAnnotations;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.MinimumAnnotations = null;
					}
					else
					{
						// Stored as given. Zero and negative values are not rejected at this
						// level.
						entity.MinimumAnnotations = System.Convert.ToInt32(value);
					}
				}
			}
				
	
			public System.String AllowSubmissionByEmailRecipients
			{
				get
				{
					System.Boolean? data = entity.AllowSubmissionByEmailRecipients;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
					{
						entity.AllowSubmissionByEmailRecipients = null;
					}
					else
					{
						// Empty text clears the column to null, which is distinct from false. Any
						// other text must parse as a Boolean or the setter throws.
						entity.AllowSubmissionByEmailRecipients = System.Convert.ToBoolean(value);
					}
				}
			}
			

			/// <summary>
			/// Set once by the constructor and never reassigned, so a wrapper always reflects the
			/// entity it was created for.
			/// </summary>
			private esDocumentVersionForm entity;
		}	

	}
}
