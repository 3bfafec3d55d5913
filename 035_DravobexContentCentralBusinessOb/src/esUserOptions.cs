/*
 * Wraps one row of the UserOptions table as an abstract entity built on the esEntity base class.
 * Typed nullable properties read and write columns through the base class getters and setters, and
 * raise PropertyChanged only when a setter reports that the value changed. Loading by UserId goes
 * one of two ways: a dynamic query, whose OnQueryLoaded callback fills the entity and rejects more
 * than one row, or the stored procedure named by es.spLoadByPrimaryKey. SetProperty routes by
 * name: null and string values go through the esStrings wrapper, which parses text into Guid or
 * Boolean and turns empty text into null, while typed values reach a typed property only when
 * their runtime type matches. Setting DefaultCaptureCatalogId also drops the cached related
 * Catalog.
 */
using System;
using System.Data;
using System.Collections;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserOptions' table
	/// </summary>
	
	[Serializable]
	public abstract class esUserOptions : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        /// <summary>
        /// Holds a cached Catalog related through DefaultCaptureCatalogId. The
        /// DefaultCaptureCatalogId setter sets it to null whenever the key really changes, so a
        /// Catalog cached under the old key is dropped.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal Catalog _UpToCatalogByDefaultCaptureCatalogId;
        			
		/// <summary>
		/// Gets the dynamic query instance.
		/// </summary>
		protected virtual esUserOptionsQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public esUserOptions() : base()	{}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="row">A DataRow sometimes obtained during custom 
        /// callbacks and used to populate this business object.</param>
		public esUserOptions(DataRow row) : base(row) {}
		
		/// <summary>
		/// Loads a single row of via the primary key
		/// </summary>
		/// <param name="userId">UserId</param>
		/// <returns>true on success false on failure</returns>
		virtual public bool LoadByPrimaryKey(Guid userId)
		{
			// Takes its path from the connection's SqlAccessType. Only DynamicSQL uses the query
			// path; every other access type falls through to the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId);
			else
				return LoadByPrimaryKeyStoredProcedure(userId);
		}
		
		/// <summary>
		/// Loads a single row of via the primary key
		/// </summary>
		/// <param name="userId">UserId</param>
		/// <returns>true on success false on failure</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid userId)
		{
			// Same routing as the overload above, except that the caller's sqlAccessType decides
			// the path in place of the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId);
			else
				return LoadByPrimaryKeyStoredProcedure(userId);
		}

		/// <summary>
		/// Loads a single row via the primary key
		/// </summary>
		/// <param name="userId">UserId</param>
		/// <returns>true on success false on failure</returns>
		private bool LoadByPrimaryKeyDynamic(Guid userId)
		{
		    // The WHERE clause is built on whatever query GetDynamicQuery returns, so this path
		    // depends on that method producing a usable esUserOptionsQuery.
		    esUserOptionsQuery query = this.GetDynamicQuery();
            // Adds an equality filter on the primary key column, so at most one row should match.
            query.Where(query.UserId == userId);
            // When the query was prepared through InitQuery, Load hands the result table to
            // OnQueryLoaded, which fills this entity; the bool from that callback decides the
            // result.
            return query.Load();
		}
		
		/// <summary>
		/// Loads a single row via the primary key
		/// </summary>
		/// <param name="userId">UserId</param>
		/// <returns>true on success false on failure</returns>
		private bool LoadByPrimaryKeyStoredProcedure(Guid userId)
		{
		    // The parameter name "UserId" has to match the stored procedure's parameter name,
		    // because it is passed by name.
		    esParameters parms = new esParameters();
			parms.Add("UserId",userId);
			// es.spLoadByPrimaryKey supplies the procedure name; base.Load runs it and fills this
			// entity from the returned row.
			return base.Load( esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by every typed setter, but only after the base setter reports a real change, so
		/// assigning the same value again raises nothing.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Guards against raising the event with no subscribers, which would throw a
			// NullReferenceException.
			if (PropertyChanged != null) 
			{ 
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
			}
		}
		#endregion
    	
		#region Properties
	 			
		///<summary>
		/// Loads a row using a IDictionary. 
		///</summary>	 
		///<param name="values"> IDictionary that contains the properties to set,
		/// e.g. values = table.GetColumnsAsDictionary().
		///</param>
		public override void SetProperties(IDictionary values)
		{
			// Each key is cast to string by the foreach, so a non-string key throws
			// InvalidCastException. Keys are applied in enumeration order, and an unknown name
			// makes SetProperty throw, leaving the keys before it already applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		///<summary> 
		/// Sets the property using the property name and value. 
		///</summary>
		///<remarks>
		/// Does not call AcceptChanges() or SetModified().
		/// This method is used by all the Load methods to set the values.
		/// You shouldn't need to call this.
		///</remarks>
		///<param name="name">The name fo the property to set.</param>
		///<param name="value">The value to set the property to.</param>
		override public void SetProperty(string name, object value)
		{
			// Creates a row on first write so the later column access and the typed setters have
			// storage to write to.
			if (this.Row == null) this.AddNew();
			
			// Looks the name up in the entity metadata by property name; null means the name is
			// not a mapped column, and the fallback further down handles that case.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    
			if (col != null) 
			{
				// Null and string values go through the str wrapper, which parses text. The type
				// test compares the full type name as a string. For example, "true" for
				// SendCopyToEmail becomes Convert.ToBoolean("true"), which is true, and "" becomes
				// null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{								 
						// A non-empty string must be valid Guid text here, because the wrapper
						// calls new Guid(value), which throws FormatException for anything else.
						case "UserId" : this.str.UserId = (string)value; break; 
						case "SendCopyToEmail" : this.str.SendCopyToEmail = (string)value; break; 
						case "NotifyApprovalQueue" : this.str.NotifyApprovalQueue = (string)value; break; 
						case "NotifyWorkQueue" : this.str.NotifyWorkQueue = (string)value; break; 
						case "NotifyZonalRecognition" : this.str.NotifyZonalRecognition = (string)value; break; 
						case "NotifyUnprocessed" : this.str.NotifyUnprocessed = (string)value; break; 
						case "AutoOpenFirstDoc" : this.str.AutoOpenFirstDoc = (string)value; break; 
						case "DoubleClickOpen" : this.str.DoubleClickOpen = (string)value; break; 
						case "AutoPrintQCard" : this.str.AutoPrintQCard = (string)value; break; 
						case "Language" : this.str.Language = (string)value; break; 
						// Goes through the typed DefaultCaptureCatalogId setter by way of the
						// wrapper, so a string assignment also drops the cached Catalog when the
						// key changes.
						case "DefaultCaptureCatalogId" : this.str.DefaultCaptureCatalogId = (string)value; break; 
						case "XmlKeyValuePairs" : this.str.XmlKeyValuePairs = (string)value; break; 
						case "RefreshGridOnDocPropChange" : this.str.RefreshGridOnDocPropChange = (string)value; break; 
						case "DisablePDFStreaming" : this.str.DisablePDFStreaming = (string)value; break; 
						case "EnableSubstitute" : this.str.EnableSubstitute = (string)value; break; 
						case "ContentMode" : this.str.ContentMode = (string)value; break; 
						case "UseClassicMode" : this.str.UseClassicMode = (string)value; break; 
						case "SignatureSignatureText" : this.str.SignatureSignatureText = (string)value; break; 
						case "SignaturePrintedName" : this.str.SignaturePrintedName = (string)value; break; 
						case "SignatureInitials" : this.str.SignatureInitials = (string)value; break; 
						case "SignatureTitle" : this.str.SignatureTitle = (string)value; break; 
						case "SignatureSignatureTextFontName" : this.str.SignatureSignatureTextFontName = (string)value; break; 
						case "SignaturePrintedNameFontName" : this.str.SignaturePrintedNameFontName = (string)value; break; 
						case "SignatureInitialsFontName" : this.str.SignatureInitialsFontName = (string)value; break; 
					}
				}
				else
				{
					// Typed values are assigned only when their runtime type name matches the
					// column type exactly. Anything else is ignored without an error: an int 1 for
					// SendCopyToEmail, for example, leaves the column unchanged.
					switch (name)
					{
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case "SendCopyToEmail":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendCopyToEmail = (System.Boolean?)value;
							break;
						case "NotifyApprovalQueue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.NotifyApprovalQueue = (System.Boolean?)value;
							break;
						case "NotifyWorkQueue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.NotifyWorkQueue = (System.Boolean?)value;
							break;
						case "NotifyZonalRecognition":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.NotifyZonalRecognition = (System.Boolean?)value;
							break;
						case "NotifyUnprocessed":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.NotifyUnprocessed = (System.Boolean?)value;
							break;
						case "AutoOpenFirstDoc":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AutoOpenFirstDoc = (System.Boolean?)value;
							break;
						case "DoubleClickOpen":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DoubleClickOpen = (System.Boolean?)value;
							break;
						case "DefaultCaptureCatalogId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DefaultCaptureCatalogId = (System.Guid?)value;
							break;
						case "RefreshGridOnDocPropChange":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RefreshGridOnDocPropChange = (System.Boolean?)value;
							break;
						case "DisablePDFStreaming":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisablePDFStreaming = (System.Boolean?)value;
							break;
						case "EnableSubstitute":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableSubstitute = (System.Boolean?)value;
							break;
						case "UseClassicMode":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseClassicMode = (System.Boolean?)value;
							break;
						// String-typed columns such as Language or ContentMode land here when
						// given a non-string value, and nothing is written.
						default:
							break;
					}
				}
			}
			else
			{
				// Handles a name with no metadata entry that still exists as a column in the row's
				// DataTable, for example an extra column from a custom query. The value is written
				// raw, with no type check and no PropertyChanged event.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					// A name that is neither a mapped property nor a table column is rejected, and
					// this also ends a SetProperties loop at that key.
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
		
		/// <summary>
		/// Maps to UserOptions.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				// Reads the column named by the UserOptionsMetadata constant; a null result is how
				// the base getter reports an empty column.
				return base.GetSystemGuid(UserOptionsMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// SetSystemGuid's bool result gates the notification, so listeners hear only about
				// real changes.
				if(base.SetSystemGuid(UserOptionsMetadata.ColumnNames.UserId, value))
					OnPropertyChanged("UserId");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.SendCopyToEmail
		/// </summary>
		virtual public System.Boolean? SendCopyToEmail
		{
			get
			{
				// Nullable so that a database NULL can be told apart from false.
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.SendCopyToEmail);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.SendCopyToEmail, value))
					OnPropertyChanged("SendCopyToEmail");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.NotifyApprovalQueue
		/// </summary>
		virtual public System.Boolean? NotifyApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyApprovalQueue);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyApprovalQueue, value))
					OnPropertyChanged("NotifyApprovalQueue");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.NotifyWorkQueue
		/// </summary>
		virtual public System.Boolean? NotifyWorkQueue
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyWorkQueue);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyWorkQueue, value))
					OnPropertyChanged("NotifyWorkQueue");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.NotifyZonalRecognition
		/// </summary>
		virtual public System.Boolean? NotifyZonalRecognition
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyZonalRecognition);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyZonalRecognition, value))
					OnPropertyChanged("NotifyZonalRecognition");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.NotifyUnprocessed
		/// </summary>
		virtual public System.Boolean? NotifyUnprocessed
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyUnprocessed);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.NotifyUnprocessed, value))
					OnPropertyChanged("NotifyUnprocessed");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.AutoOpenFirstDoc
		/// </summary>
		virtual public System.Boolean? AutoOpenFirstDoc
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.AutoOpenFirstDoc);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.AutoOpenFirstDoc, value))
					OnPropertyChanged("AutoOpenFirstDoc");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.DoubleClickOpen
		/// </summary>
		virtual public System.Boolean? DoubleClickOpen
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.DoubleClickOpen);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.DoubleClickOpen, value))
					OnPropertyChanged("DoubleClickOpen");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.AutoPrintQCard
		/// </summary>
		virtual public System.String AutoPrintQCard
		{
			get
			{
				// A plain string column: both the getter and the setter pass the value straight
				// through, and null means no value is stored.
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.AutoPrintQCard);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.AutoPrintQCard, value))
					OnPropertyChanged("AutoPrintQCard");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Language
		/// </summary>
		virtual public System.String Language
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.Language);
			}
			
			set
			{
				// As with the other string columns, the event fires only when SetSystemString
				// reports a change.
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.Language, value))
					OnPropertyChanged("Language");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.DefaultCaptureCatalogId
		/// </summary>
		virtual public System.Guid? DefaultCaptureCatalogId
		{
			get
			{
				return base.GetSystemGuid(UserOptionsMetadata.ColumnNames.DefaultCaptureCatalogId);
			}
			
			set
			{
				// When the key changes, the cached Catalog no longer matches it, so the cache is
				// cleared inside the change branch only.
				if(base.SetSystemGuid(UserOptionsMetadata.ColumnNames.DefaultCaptureCatalogId, value))
				{
					// Clears the cache before the events are raised, so any listener that reads
					// the related Catalog during a notification does not get the Catalog for the
					// old key.
					this._UpToCatalogByDefaultCaptureCatalogId = null;
					// Notifies listeners of the related Catalog property first, then of the key
					// itself.
					this.OnPropertyChanged("UpToCatalogByDefaultCaptureCatalogId");
					OnPropertyChanged("DefaultCaptureCatalogId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.XmlKeyValuePairs
		/// </summary>
		virtual public System.String XmlKeyValuePairs
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.XmlKeyValuePairs);
			}
			
			set
			{
				// Stored as opaque text; the parsing of its content happens outside this file, if
				// anywhere.
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.XmlKeyValuePairs, value))
					OnPropertyChanged("XmlKeyValuePairs");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.RefreshGridOnDocPropChange
		/// </summary>
		virtual public System.Boolean? RefreshGridOnDocPropChange
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.RefreshGridOnDocPropChange);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.RefreshGridOnDocPropChange, value))
					OnPropertyChanged("RefreshGridOnDocPropChange");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.DisablePDFStreaming
		/// </summary>
		virtual public System.Boolean? DisablePDFStreaming
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.DisablePDFStreaming);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.DisablePDFStreaming, value))
					OnPropertyChanged("DisablePDFStreaming");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.EnableSubstitute
		/// </summary>
		virtual public System.Boolean? EnableSubstitute
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.EnableSubstitute);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.EnableSubstitute, value))
					OnPropertyChanged("EnableSubstitute");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.ContentMode
		/// </summary>
		virtual public System.String ContentMode
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.ContentMode);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.ContentMode, value))
					OnPropertyChanged("ContentMode");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.UseClassicMode
		/// </summary>
		virtual public System.Boolean? UseClassicMode
		{
			get
			{
				return base.GetSystemBoolean(UserOptionsMetadata.ColumnNames.UseClassicMode);
			}
			
			set
			{
				// Follows the same pattern as the other Boolean columns: a nullable value, and an
				// event only on a real change.
				if(base.SetSystemBoolean(UserOptionsMetadata.ColumnNames.UseClassicMode, value))
					OnPropertyChanged("UseClassicMode");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_SignatureText
		/// </summary>
		virtual public System.String SignatureSignatureText
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignatureSignatureText);
			}
			
			set
			{
				// The property name drops the underscore of the column Signature_SignatureText;
				// SetProperty and the wrapper match on the property name, not on the column name.
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignatureSignatureText, value))
					OnPropertyChanged("SignatureSignatureText");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_PrintedName
		/// </summary>
		virtual public System.String SignaturePrintedName
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignaturePrintedName);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignaturePrintedName, value))
					OnPropertyChanged("SignaturePrintedName");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_Initials
		/// </summary>
		virtual public System.String SignatureInitials
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignatureInitials);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignatureInitials, value))
					OnPropertyChanged("SignatureInitials");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_Title
		/// </summary>
		virtual public System.String SignatureTitle
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignatureTitle);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignatureTitle, value))
					OnPropertyChanged("SignatureTitle");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_SignatureTextFontName
		/// </summary>
		virtual public System.String SignatureSignatureTextFontName
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignatureSignatureTextFontName);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignatureSignatureTextFontName, value))
					OnPropertyChanged("SignatureSignatureTextFontName");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_PrintedNameFontName
		/// </summary>
		virtual public System.String SignaturePrintedNameFontName
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignaturePrintedNameFontName);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignaturePrintedNameFontName, value))
					OnPropertyChanged("SignaturePrintedNameFontName");
			}
		}		
		
		/// <summary>
		/// Maps to UserOptions.Signature_InitialsFontName
		/// </summary>
		virtual public System.String SignatureInitialsFontName
		{
			get
			{
				return base.GetSystemString(UserOptionsMetadata.ColumnNames.SignatureInitialsFontName);
			}
			
			set
			{
				if(base.SetSystemString(UserOptionsMetadata.ColumnNames.SignatureInitialsFontName, value))
					OnPropertyChanged("SignatureInitialsFontName");
			}
		}		
		
		#endregion
		
		#region String Properties
		
		/// <summary>
		/// Browsable(false) hides the wrapper from designers and property grids, so it does not
		/// appear as a bindable property.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
        public esStrings str
        {
			get
            {
				// Created lazily on first access and then reused for the life of the entity.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
	    }
		
		/// <summary>
		/// NonSerialized keeps the wrapper out of serialized state. After deserialization the field
		/// is null, and the str getter creates a fresh wrapper on the next access.
		/// </summary>
		[NonSerialized] private esStrings esstrings = null;

		/// <summary>
		/// Used internally by Dynamic Query and esQueryItem objects.
		///</summary>
		protected void InitQuery(esUserOptionsQuery query)
		{
			// Routes the query's loaded table back into this entity through OnQueryLoaded and
			// makes the query use this entity's connection, so both load paths use the same
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.es.Connection;
		}
        
		/// <summary>
		/// DebuggerNonUserCode lets the debugger step over this callback as non-user code.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the row count is checked, so a multi-row result still
			// populates the entity before the exception below is thrown.
			bool retVal = this.PopulateEntity(table);
			
			// Enforces single-row storage. For example, a custom query matching two UserOptions
			// rows gives a RowCount of 2 and throws; a load by primary key matches at most one
			// row.
			if (this.RowCount > 1)
			{
				throw new Exception("esUserOptions can only hold one record of data");
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Strongly typed string properties that are useful when programming
		/// dynamically. Using these properties is slower than using the regular
		/// properties, so you should typically only use these string properties
		/// when performance isn't critical.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			#region Constructor
			
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="entity">A reference to the business object.</param>
			public esStrings(esUserOptions entity)
			{
				// Keeps only a reference to the entity; every property below reads and writes
				// through the typed entity properties, so the wrapper holds no data of its own.
				this.entity = entity;
			}
			
			#endregion	
			
			#region Properties
		
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					// Null becomes the empty string, so an unset Guid and an empty string read
					// back the same. A set Guid uses the default Guid text format.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Null and empty text both clear the column; any other text must parse as a
					// Guid, or new Guid throws FormatException.
					if (value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String SendCopyToEmail
			{
				get
				{
					System.Boolean? data = entity.SendCopyToEmail;
					// A Boolean formats as "True" or "False"; null becomes the empty string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Convert.ToBoolean parses the string case-insensitively and ignores
					// surrounding whitespace: "TRUE" becomes true, while "1" or "yes" throws
					// FormatException.
					if (value == null || value.Length == 0) 
						entity.SendCopyToEmail = null;
					else
						entity.SendCopyToEmail = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String NotifyApprovalQueue
			{
				get
				{
					System.Boolean? data = entity.NotifyApprovalQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.NotifyApprovalQueue = null;
					else
						entity.NotifyApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String NotifyWorkQueue
			{
				get
				{
					System.Boolean? data = entity.NotifyWorkQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.NotifyWorkQueue = null;
					else
						entity.NotifyWorkQueue = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String NotifyZonalRecognition
			{
				get
				{
					System.Boolean? data = entity.NotifyZonalRecognition;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.NotifyZonalRecognition = null;
					else
						entity.NotifyZonalRecognition = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String NotifyUnprocessed
			{
				get
				{
					System.Boolean? data = entity.NotifyUnprocessed;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.NotifyUnprocessed = null;
					else
						entity.NotifyUnprocessed = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String AutoOpenFirstDoc
			{
				get
				{
					System.Boolean? data = entity.AutoOpenFirstDoc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.AutoOpenFirstDoc = null;
					else
						entity.AutoOpenFirstDoc = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String DoubleClickOpen
			{
				get
				{
					System.Boolean? data = entity.DoubleClickOpen;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.DoubleClickOpen = null;
					else
						entity.DoubleClickOpen = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String AutoPrintQCard
			{
				get
				{
					System.String data = entity.AutoPrintQCard;
					// For string columns the round trip is the identity, except that a null column
					// reads as the empty string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Empty text cannot be stored through the wrapper; it is written as null.
					if (value == null || value.Length == 0) 
						entity.AutoPrintQCard = null;
					else
						entity.AutoPrintQCard = System.Convert.ToString(value);
				}
			}
			
			public System.String Language
			{
				get
				{
					System.String data = entity.Language;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.Language = null;
					else
						entity.Language = System.Convert.ToString(value);
				}
			}
			
			public System.String DefaultCaptureCatalogId
			{
				get
				{
					System.Guid? data = entity.DefaultCaptureCatalogId;
					// Formatted the same way as UserId; an empty result means no default capture
					// catalog is set.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Assigns through the typed setter, so a change in the key here also drops the
					// cached Catalog and raises both notifications.
					if (value == null || value.Length == 0) 
						entity.DefaultCaptureCatalogId = null;
					else
						entity.DefaultCaptureCatalogId = new System.Guid(value);
				}
			}
			
			public System.String XmlKeyValuePairs
			{
				get
				{
					System.String data = entity.XmlKeyValuePairs;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.XmlKeyValuePairs = null;
					else
						entity.XmlKeyValuePairs = System.Convert.ToString(value);
				}
			}
			
			public System.String RefreshGridOnDocPropChange
			{
				get
				{
					System.Boolean? data = entity.RefreshGridOnDocPropChange;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Same parsing rules as the other Boolean wrappers: empty clears the column,
					// and text outside true/false throws.
					if (value == null || value.Length == 0) 
						entity.RefreshGridOnDocPropChange = null;
					else
						entity.RefreshGridOnDocPropChange = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String DisablePDFStreaming
			{
				get
				{
					System.Boolean? data = entity.DisablePDFStreaming;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.DisablePDFStreaming = null;
					else
						entity.DisablePDFStreaming = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String EnableSubstitute
			{
				get
				{
					System.Boolean? data = entity.EnableSubstitute;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.EnableSubstitute = null;
					else
						entity.EnableSubstitute = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String ContentMode
			{
				get
				{
					System.String data = entity.ContentMode;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Empty text clears ContentMode rather than storing an empty string.
					if (value == null || value.Length == 0) 
						entity.ContentMode = null;
					else
						entity.ContentMode = System.Convert.ToString(value);
				}
			}
			
			public System.String UseClassicMode
			{
				get
				{
					System.Boolean? data = entity.UseClassicMode;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// "false" stores an explicit false; only empty or null text stores null.
					if (value == null || value.Length == 0) 
						entity.UseClassicMode = null;
					else
						entity.UseClassicMode = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String SignatureSignatureText
			{
				get
				{
					System.String data = entity.SignatureSignatureText;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Writes through the typed setter, so PropertyChanged fires for
					// SignatureSignatureText when the value changes.
					if (value == null || value.Length == 0) 
						entity.SignatureSignatureText = null;
					else
						entity.SignatureSignatureText = System.Convert.ToString(value);
				}
			}
			
			public System.String SignaturePrintedName
			{
				get
				{
					System.String data = entity.SignaturePrintedName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.SignaturePrintedName = null;
					else
						entity.SignaturePrintedName = System.Convert.ToString(value);
				}
			}
			
			public System.String SignatureInitials
			{
				get
				{
					System.String data = entity.SignatureInitials;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Like the other signature fields, an empty string becomes null.
					if (value == null || value.Length == 0) 
						entity.SignatureInitials = null;
					else
						entity.SignatureInitials = System.Convert.ToString(value);
				}
			}
			
			public System.String SignatureTitle
			{
				get
				{
					System.String data = entity.SignatureTitle;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.SignatureTitle = null;
					else
						entity.SignatureTitle = System.Convert.ToString(value);
				}
			}
			
			public System.String SignatureSignatureTextFontName
			{
				get
				{
					System.String data = entity.SignatureSignatureTextFontName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Font names are kept as free text; nothing here checks them against installed
					// fonts.
					if (value == null || value.Length == 0) 
						entity.SignatureSignatureTextFontName = null;
					else
						entity.SignatureSignatureTextFontName = System.Convert.ToString(value);
				}
			}
			
			public System.String SignaturePrintedNameFontName
			{
				get
				{
					System.String data = entity.SignaturePrintedNameFontName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if (value == null || value.Length == 0) 
						entity.SignaturePrintedNameFontName = null;
					else
						entity.SignaturePrintedNameFontName = System.Convert.ToString(value);
				}
			}
			
			public System.String SignatureInitialsFontName
			{
				get
				{
					System.String data = entity.SignatureInitialsFontName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Last wrapper; every column mapped in SetProperty's string switch has a
					// matching property here.
					if (value == null || value.Length == 0) 
						entity.SignatureInitialsFontName = null;
					else
						entity.SignatureInitialsFontName = System.Convert.ToString(value);
				}
			}
			

			#endregion		
			
			#region Private Members
			
			/// <summary>
			/// Back reference to the entity that created this wrapper; it is set once in the
			/// constructor and never reassigned.
			/// </summary>
			private esUserOptions entity;
			#endregion
		}
		
		#endregion
		
		
	}
}
