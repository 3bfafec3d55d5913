/*
 * Holds one capture-form record as an entity with nullable typed properties over a single data
 * row, plus a string view of the same columns. Loading goes through LoadByPrimaryKey, which uses
 * either a dynamic query from GetDynamicQuery or a stored procedure call; when a query returns,
 * OnQueryLoaded fills the entity and rejects more than one row. Writes arrive through the typed
 * properties, through the esStrings view that parses text into those typed setters, or through
 * SetProperty and SetProperties, which route by name and runtime type into those two paths. Each
 * typed setter raises PropertyChanged only when the base setter reports a change, and changing
 * DocTypeId also drops the cached related DocType.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;
using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base: concrete entity classes derive from it and supply the query through
	/// GetDynamicQuery; it is marked serializable, but the string view field is excluded from
	/// serialization.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeCaptureForm : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Raised by the typed property setters with the property name, so data-bound views can
		/// refresh; nothing is raised when a setter leaves the value unchanged.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Invokes PropertyChanged only when at least one handler is attached, so calling it with
		/// no subscribers does nothing instead of throwing.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
			   this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}		
		}

		#region DynamicQuery
		/// <summary>
		/// Returns null here, and the dynamic load path calls Where and Load on the returned query,
		/// so a derived class must override this with a real query object before DynamicSQL loading
		/// can work.
		/// </summary>
		virtual protected esDocTypeCaptureFormQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Creates an entity with no row; SetProperty adds one on the first write.
		/// </summary>
		public esDocTypeCaptureForm()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, which is handed to the base entity.
		/// </summary>
		public esDocTypeCaptureForm(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Picks the load route from the access type configured on this entity's connection:
		/// DynamicSQL builds a WHERE on Id, any other access type calls the stored procedure. The
		/// returned bool is whatever the chosen load reports.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch, but the caller chooses the access type instead of the connection, e.g.
		/// forcing DynamicSQL on a connection set up for stored procedures.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Builds a query filtered to Id equal to the given key and loads it; when the query has
		/// been wired with InitQuery, its load delegate fills this entity through OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeCaptureFormQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a parameter named Id to the procedure whose name comes from
		/// es.spLoadByPrimaryKey, and loads the result into this entity.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region Properties


		/// <summary>
		/// Applies each key of the dictionary through SetProperty in enumeration order; keys must
		/// be strings, and the first unknown name throws, leaving values applied before it in
		/// place.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Routes a named value by its runtime type. Strings and null go through the esStrings
		/// view, which parses text; other values reach the typed property only if their exact
		/// runtime type matches the column's type. Names with no property metadata but present as
		/// columns in the row's table are written raw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// A write on an empty entity first creates a new row, so the setters below always have
			// a row to change.
			if (this.Row == null) this.AddNew();
			
			// Looks up metadata by property name; names with no metadata fall through to the
			// raw-column check further down.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null takes this branch too, so a null for any column reaches the string setter,
				// which turns it into a null column value. Comparing the type name means only an
				// exact System.String matches here.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						// Each string setter maps null or empty text to null and otherwise parses
						// it, e.g. "true" for a Boolean column or a GUID string for Id; text that
						// does not parse throws from the parse call.
						case "Id": this.str.Id = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "Name": this.str.Name = (string)value; break;							
						case "Description": this.str.Description = (string)value; break;							
						case "FormType": this.str.FormType = (string)value; break;							
						case "SubmitButtonName": this.str.SubmitButtonName = (string)value; break;							
						case "SubmitButtonVisibility": this.str.SubmitButtonVisibility = (string)value; break;							
						case "Enabled": this.str.Enabled = (string)value; break;							
						case "AllowSubmitRevisions": this.str.AllowSubmitRevisions = (string)value; break;							
						case "AllowFieldUpdatesFromDocuments": this.str.AllowFieldUpdatesFromDocuments = (string)value; break;							
						case "IsDynamicSubmitOnlyForm": this.str.IsDynamicSubmitOnlyForm = (string)value; break;							
						case "SupportAnnotationField": this.str.SupportAnnotationField = (string)value; break;							
						case "SupportSignatureField": this.str.SupportSignatureField = (string)value; break;							
						case "IgnoreSignatureFieldOnCreate": this.str.IgnoreSignatureFieldOnCreate = (string)value; break;							
						case "SubmitLeft": this.str.SubmitLeft = (string)value; break;							
						case "SubmitTop": this.str.SubmitTop = (string)value; break;							
						case "SubmitWidth": this.str.SubmitWidth = (string)value; break;							
						case "SubmitHeight": this.str.SubmitHeight = (string)value; break;							
						case "ExpirationMultiplier": this.str.ExpirationMultiplier = (string)value; break;							
						case "ExpirationInterval": this.str.ExpirationInterval = (string)value; break;							
						case "AllowRevisionsByAnnotationsOnly": this.str.AllowRevisionsByAnnotationsOnly = (string)value; break;							
						case "MinimumAnnotations": this.str.MinimumAnnotations = (string)value; break;							
						case "DisableDelete": this.str.DisableDelete = (string)value; break;							
						case "AllowSubmissionByEmailRecipients": this.str.AllowSubmissionByEmailRecipients = (string)value; break;							
						case "IsLegacy": this.str.IsLegacy = (string)value; break;							
						case "UserJavascript": this.str.UserJavascript = (string)value; break;							
						case "FlattenPDFAfterFirstSubmission": this.str.FlattenPDFAfterFirstSubmission = (string)value; break;							
						case "RegenerateFromTemplateMode": this.str.RegenerateFromTemplateMode = (string)value; break;							
					}
				}
				else
				{
					// Non-string values are accepted only with an exact type match, with no
					// conversion: a boxed int 5 for SubmitLeft, a Decimal column, fails the check
					// and is silently dropped. Text columns such as Name have no case here, so a
					// non-string value for them is ignored as well.
					switch (name)
					{					
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;						
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;						
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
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
						case "IgnoreSignatureFieldOnCreate":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IgnoreSignatureFieldOnCreate = (System.Boolean?)value;
							break;						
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
						case "DisableDelete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisableDelete = (System.Boolean?)value;
							break;						
						case "AllowSubmissionByEmailRecipients":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowSubmissionByEmailRecipients = (System.Boolean?)value;
							break;						
						case "IsLegacy":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsLegacy = (System.Boolean?)value;
							break;						
						case "FlattenPDFAfterFirstSubmission":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FlattenPDFAfterFirstSubmission = (System.Boolean?)value;
							break;						
						case "RegenerateFromTemplateMode":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.RegenerateFromTemplateMode = (System.Int32?)value;
							break;						
						// Mapped names without a case, such as the text columns, end here with no
						// change and no error.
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
				// Any other name is an error; the message carries the name that was not found.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Each typed property reads and writes its column through the base entity's typed getters
		/// and setters; the setter's bool result gates the notification, so assigning the current
		/// value raises nothing.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Key whose related DocType object is cached in _UpToDocTypeByDocTypeId.
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// Drops the cached related DocType when the key actually changes, so a later
					// read cannot hand back the object for the old key; listeners are told about
					// both the relation and the key.
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		/// <summary>
		/// String columns use the base string getters and setters; they can hold null, which the
		/// esStrings view shows as empty text.
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
					OnPropertyChanged("Name");
			}
		}
		
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString("Description");
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
					OnPropertyChanged("Description");
			}
		}
		
		virtual public System.String FormType
		{
			get
			{
				return base.GetSystemString("FormType");
			}
			
			set
			{
				if(base.SetSystemString("FormType", value))
					OnPropertyChanged("FormType");
			}
		}
		
		virtual public System.String SubmitButtonName
		{
			get
			{
				return base.GetSystemString("SubmitButtonName");
			}
			
			set
			{
				if(base.SetSystemString("SubmitButtonName", value))
					OnPropertyChanged("SubmitButtonName");
			}
		}
		
		virtual public System.String SubmitButtonVisibility
		{
			get
			{
				return base.GetSystemString("SubmitButtonVisibility");
			}
			
			set
			{
				if(base.SetSystemString("SubmitButtonVisibility", value))
					OnPropertyChanged("SubmitButtonVisibility");
			}
		}
		
		/// <summary>
		/// Nullable Boolean: null means the column holds no value, which is distinct from false.
		/// </summary>
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean("Enabled");
			}
			
			set
			{
				if(base.SetSystemBoolean("Enabled", value))
					OnPropertyChanged("Enabled");
			}
		}
		
		virtual public System.Boolean? AllowSubmitRevisions
		{
			get
			{
				return base.GetSystemBoolean("AllowSubmitRevisions");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowSubmitRevisions", value))
					OnPropertyChanged("AllowSubmitRevisions");
			}
		}
		
		virtual public System.Boolean? AllowFieldUpdatesFromDocuments
		{
			get
			{
				return base.GetSystemBoolean("AllowFieldUpdatesFromDocuments");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowFieldUpdatesFromDocuments", value))
					OnPropertyChanged("AllowFieldUpdatesFromDocuments");
			}
		}
		
		virtual public System.Boolean? IsDynamicSubmitOnlyForm
		{
			get
			{
				return base.GetSystemBoolean("IsDynamicSubmitOnlyForm");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsDynamicSubmitOnlyForm", value))
					OnPropertyChanged("IsDynamicSubmitOnlyForm");
			}
		}
		
		virtual public System.Boolean? SupportAnnotationField
		{
			get
			{
				return base.GetSystemBoolean("SupportAnnotationField");
			}
			
			set
			{
				if(base.SetSystemBoolean("SupportAnnotationField", value))
					OnPropertyChanged("SupportAnnotationField");
			}
		}
		
		virtual public System.Boolean? SupportSignatureField
		{
			get
			{
				return base.GetSystemBoolean("SupportSignatureField");
			}
			
			set
			{
				if(base.SetSystemBoolean("SupportSignatureField", value))
					OnPropertyChanged("SupportSignatureField");
			}
		}
		
		virtual public System.Boolean? IgnoreSignatureFieldOnCreate
		{
			get
			{
				return base.GetSystemBoolean("IgnoreSignatureFieldOnCreate");
			}
			
			set
			{
				if(base.SetSystemBoolean("IgnoreSignatureFieldOnCreate", value))
					OnPropertyChanged("IgnoreSignatureFieldOnCreate");
			}
		}
		
		/// <summary>
		/// SubmitLeft, SubmitTop, SubmitWidth and SubmitHeight are Decimal columns; SetProperty
		/// only accepts boxed decimal values for them, or text that Convert.ToDecimal parses.
		/// </summary>
		virtual public System.Decimal? SubmitLeft
		{
			get
			{
				return base.GetSystemDecimal("SubmitLeft");
			}
			
			set
			{
				if(base.SetSystemDecimal("SubmitLeft", value))
					OnPropertyChanged("SubmitLeft");
			}
		}
		
		virtual public System.Decimal? SubmitTop
		{
			get
			{
				return base.GetSystemDecimal("SubmitTop");
			}
			
			set
			{
				if(base.SetSystemDecimal("SubmitTop", value))
					OnPropertyChanged("SubmitTop");
			}
		}
		
		virtual public System.Decimal? SubmitWidth
		{
			get
			{
				return base.GetSystemDecimal("SubmitWidth");
			}
			
			set
			{
				if(base.SetSystemDecimal("SubmitWidth", value))
					OnPropertyChanged("SubmitWidth");
			}
		}
		
		virtual public System.Decimal? SubmitHeight
		{
			get
			{
				return base.GetSystemDecimal("SubmitHeight");
			}
			
			set
			{
				if(base.SetSystemDecimal("SubmitHeight", value))
					OnPropertyChanged("SubmitHeight");
			}
		}
		
		/// <summary>
		/// Int32 column; ExpirationInterval below is a separate text column, and this class does
		/// not combine the two.
		/// </summary>
		virtual public System.Int32? ExpirationMultiplier
		{
			get
			{
				return base.GetSystemInt32("ExpirationMultiplier");
			}
			
			set
			{
				if(base.SetSystemInt32("ExpirationMultiplier", value))
					OnPropertyChanged("ExpirationMultiplier");
			}
		}
		
		virtual public System.String ExpirationInterval
		{
			get
			{
				return base.GetSystemString("ExpirationInterval");
			}
			
			set
			{
				if(base.SetSystemString("ExpirationInterval", value))
					OnPropertyChanged("ExpirationInterval");
			}
		}
		
		virtual public System.Boolean? AllowRevisionsByAnnotationsOnly
		{
			get
			{
				return base.GetSystemBoolean("AllowRevisionsByAnnotationsOnly");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowRevisionsByAnnotationsOnly", value))
					OnPropertyChanged("AllowRevisionsByAnnotationsOnly");
			}
		}
		
		virtual public System.Int32? MinimumAnnotations
		{
			get
			{
				return base.GetSystemInt32("MinimumAnnotations");
			}
			
			set
			{
				if(base.SetSystemInt32("MinimumAnnotations", value))
					OnPropertyChanged("MinimumAnnotations");
			}
		}
		
		virtual public System.Boolean? DisableDelete
		{
			get
			{
				return base.GetSystemBoolean("DisableDelete");
			}
			
			set
			{
				if(base.SetSystemBoolean("DisableDelete", value))
					OnPropertyChanged("DisableDelete");
			}
		}
		
		virtual public System.Boolean? AllowSubmissionByEmailRecipients
		{
			get
			{
				return base.GetSystemBoolean("AllowSubmissionByEmailRecipients");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowSubmissionByEmailRecipients", value))
					OnPropertyChanged("AllowSubmissionByEmailRecipients");
			}
		}
		
		virtual public System.Boolean? IsLegacy
		{
			get
			{
				return base.GetSystemBoolean("IsLegacy");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsLegacy", value))
					OnPropertyChanged("IsLegacy");
			}
		}
		
		virtual public System.String UserJavascript
		{
			get
			{
				return base.GetSystemString("UserJavascript");
			}
			
			set
			{
				if(base.SetSystemString("UserJavascript", value))
					OnPropertyChanged("UserJavascript");
			}
		}
		
		virtual public System.Boolean? FlattenPDFAfterFirstSubmission
		{
			get
			{
				return base.GetSystemBoolean("FlattenPDFAfterFirstSubmission");
			}
			
			set
			{
				if(base.SetSystemBoolean("FlattenPDFAfterFirstSubmission", value))
					OnPropertyChanged("FlattenPDFAfterFirstSubmission");
			}
		}
		
		/// <summary>
		/// Int32 column; no range is applied here, so any int or null is stored.
		/// </summary>
		virtual public System.Int32? RegenerateFromTemplateMode
		{
			get
			{
				return base.GetSystemInt32("RegenerateFromTemplateMode");
			}
			
			set
			{
				if(base.SetSystemInt32("RegenerateFromTemplateMode", value))
					OnPropertyChanged("RegenerateFromTemplateMode");
			}
		}
		
		#endregion

		#region String Properties


		/// <summary>
		/// Lazily created string view over this entity, hidden from property grids by the Browsable
		/// attribute. Because the backing field is not serialized, the getter rebuilds the view on
		/// first access after deserialization.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute( false )]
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
		#endregion
		
		#region Private Methods, Members, and esString Class
		/// <summary>
		/// Cache for the string view; not serialized, as it only points back at this entity and is
		/// rebuilt on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Wires a query to this entity: its load callback becomes OnQueryLoaded and it shares this
		/// entity's connection, so loading the query fills this object using the same connection
		/// settings.
		/// </summary>
		protected void InitQuery(esDocTypeCaptureFormQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;	
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// Runs when a query returns: fills the entity from the table first, then rejects a result
		/// with more than one row. Because the check follows PopulateEntity, the entity already
		/// holds the rows when the exception is thrown.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);

			// An empty table gives RowCount 0 and passes; the return value then comes from
			// PopulateEntity alone.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeCaptureForm can only hold one record of data");
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Text view of every column: getters return empty text for null and the value's ToString
		/// otherwise; setters turn null or empty text into null and otherwise parse with the Guid
		/// constructor or Convert, throwing on text that does not parse. Round trip: a null Enabled
		/// reads as empty, and writing that empty text back stores null again.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// The entity whose typed properties every accessor reads and writes; the view holds no
			/// values of its own.
			/// </summary>
			private esDocTypeCaptureForm entity;
			public esStrings(esDocTypeCaptureForm entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Guid.ToString gives the hyphenated 32-digit form, which the setter below
					// parses back.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// A GUID string is parsed by the Guid constructor, so a malformed value throws
					// FormatException before the entity changes.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value); 
				}
			}
				
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.DocTypeId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value); 
				}
			}
				
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Empty text is stored as null, not as an empty string, so a blank field
					// clears the column.
					entity.Name = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.Description = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String FormType
			{
				get
				{
					System.String data = entity.FormType;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.FormType = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String SubmitButtonName
			{
				get
				{
					System.String data = entity.SubmitButtonName;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SubmitButtonName = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String SubmitButtonVisibility
			{
				get
				{
					System.String data = entity.SubmitButtonVisibility;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SubmitButtonVisibility = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					// Boolean.ToString gives "True" or "False", which Convert.ToBoolean in the
					// setter reads back.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "false" in any case, with surrounding
					// whitespace trimmed; "1" or "yes" throw FormatException.
					entity.Enabled = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String AllowSubmitRevisions
			{
				get
				{
					System.Boolean? data = entity.AllowSubmitRevisions;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.AllowSubmitRevisions = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String AllowFieldUpdatesFromDocuments
			{
				get
				{
					System.Boolean? data = entity.AllowFieldUpdatesFromDocuments;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.AllowFieldUpdatesFromDocuments = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String IsDynamicSubmitOnlyForm
			{
				get
				{
					System.Boolean? data = entity.IsDynamicSubmitOnlyForm;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.IsDynamicSubmitOnlyForm = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String SupportAnnotationField
			{
				get
				{
					System.Boolean? data = entity.SupportAnnotationField;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SupportAnnotationField = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String SupportSignatureField
			{
				get
				{
					System.Boolean? data = entity.SupportSignatureField;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SupportSignatureField = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String IgnoreSignatureFieldOnCreate
			{
				get
				{
					System.Boolean? data = entity.IgnoreSignatureFieldOnCreate;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.IgnoreSignatureFieldOnCreate = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String SubmitLeft
			{
				get
				{
					System.Decimal? data = entity.SubmitLeft;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToDecimal parses with the current culture, so whether "1.5" or "1,5"
					// is read as one and a half depends on culture settings.
					entity.SubmitLeft = value == null || value.Length == 0 ? (System.Decimal?)null : Convert.ToDecimal(value); 
				}
			}
				
			public System.String SubmitTop
			{
				get
				{
					System.Decimal? data = entity.SubmitTop;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SubmitTop = value == null || value.Length == 0 ? (System.Decimal?)null : Convert.ToDecimal(value); 
				}
			}
				
			public System.String SubmitWidth
			{
				get
				{
					System.Decimal? data = entity.SubmitWidth;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SubmitWidth = value == null || value.Length == 0 ? (System.Decimal?)null : Convert.ToDecimal(value); 
				}
			}
				
			public System.String SubmitHeight
			{
				get
				{
					System.Decimal? data = entity.SubmitHeight;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SubmitHeight = value == null || value.Length == 0 ? (System.Decimal?)null : Convert.ToDecimal(value); 
				}
			}
				
			public System.String ExpirationMultiplier
			{
				get
				{
					System.Int32? data = entity.ExpirationMultiplier;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToInt32 parses with the current culture; text outside the Int32
					// range throws OverflowException and text with a fraction such as "2.5" throws
					// FormatException.
					entity.ExpirationMultiplier = value == null || value.Length == 0 ? (System.Int32?)null : Convert.ToInt32(value); 
				}
			}
				
			public System.String ExpirationInterval
			{
				get
				{
					System.String data = entity.ExpirationInterval;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Text is stored as given apart from empty becoming null; no format is checked
					// here.
					entity.ExpirationInterval = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String AllowRevisionsByAnnotationsOnly
			{
				get
				{
					System.Boolean? data = entity.AllowRevisionsByAnnotationsOnly;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.AllowRevisionsByAnnotationsOnly = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String MinimumAnnotations
			{
				get
				{
					System.Int32? data = entity.MinimumAnnotations;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.MinimumAnnotations = value == null || value.Length == 0 ? (System.Int32?)null : Convert.ToInt32(value); 
				}
			}
				
			public System.String DisableDelete
			{
				get
				{
					System.Boolean? data = entity.DisableDelete;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.DisableDelete = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String AllowSubmissionByEmailRecipients
			{
				get
				{
					System.Boolean? data = entity.AllowSubmissionByEmailRecipients;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.AllowSubmissionByEmailRecipients = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String IsLegacy
			{
				get
				{
					System.Boolean? data = entity.IsLegacy;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.IsLegacy = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String UserJavascript
			{
				get
				{
					System.String data = entity.UserJavascript;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Script text is stored as given apart from empty becoming null; nothing here
					// inspects its content.
					entity.UserJavascript = value == null || value.Length == 0 ? (System.String)null : value; 
				}
			}
				
			public System.String FlattenPDFAfterFirstSubmission
			{
				get
				{
					System.Boolean? data = entity.FlattenPDFAfterFirstSubmission;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.FlattenPDFAfterFirstSubmission = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value); 
				}
			}
				
			public System.String RegenerateFromTemplateMode
			{
				get
				{
					System.Int32? data = entity.RegenerateFromTemplateMode;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Same Int32 parsing rules as ExpirationMultiplier: empty becomes null, other
					// text must be a whole number in range.
					entity.RegenerateFromTemplateMode = value == null || value.Length == 0 ? (System.Int32?)null : Convert.ToInt32(value); 
				}
			}
		}
		#endregion

		/// <summary>
		/// Cached related DocType; the DocTypeId setter resets it to null whenever the key changes.
		/// Marked not CLS-compliant because a visible identifier begins with an underscore.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
	}
}
