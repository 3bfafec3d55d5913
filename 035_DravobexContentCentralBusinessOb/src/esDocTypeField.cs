using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeField' table
	/// </summary>
	[Serializable]
	public abstract class esDocTypeField : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the column-name constants from DocTypeFieldMetadata.ColumnNames, so callers can
		/// reach them through the entity type without naming the metadata class.
		/// </summary>
		public class ColumnNames : DocTypeFieldMetadata.ColumnNames { }
		/// <summary>
		/// Cached related DocTypeField for the RequiredEntryDependsOnDocTypeFieldId column. The
		/// RequiredEntryDependsOnDocTypeFieldId setter nulls it whenever the id changes.
		/// CLSCompliant(false) is required because a visible identifier starting with an underscore
		/// is not CLS-compliant and the compiler would otherwise warn.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId;
		/// <summary>
		/// Cached related DocTypeField for GlobalDocTypeFieldId. The GlobalDocTypeFieldId setter
		/// resets it to null whenever the base reports a successful write, so a reader never pairs
		/// a new id with the old cached object.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByGlobalDocTypeFieldId;
		/// <summary>
		/// Cached related DocTypeField for DuplicateValueDependsOnDocTypeFieldId. It is cleared in
		/// that property's setter, just like the other up-reference caches.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId;
		/// <summary>
		/// Cached related DocTypeField for FieldChoicesDependOnDocTypeFieldId. It is nulled when
		/// that id is written successfully.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId;
		/// <summary>
		/// Cached parent DocType for DocTypeId. It is the only up-reference here whose type is not
		/// DocTypeField, and the DocTypeId setter clears it.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		/// <summary>
		/// Backing field for the lazily created str view. NonSerialized keeps it out of the
		/// serialized entity, so after deserialization it is null until the str getter builds a new
		/// esStrings bound to this instance.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Returns the query that LoadByPrimaryKeyDynamic filters and loads. This base version
		/// returns null, and LoadByPrimaryKeyDynamic dereferences the result at once, so a derived
		/// class must override this method for the DynamicSQL path to work.
		/// </summary>
		protected virtual esDocTypeFieldQuery GetDynamicQuery() 
		{ 
			return null; 
		}

		/// <summary>
		/// Creates an entity with no row. Row stays null until a load fills it or SetProperty calls
		/// AddNew.
		/// </summary>
		public esDocTypeField()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow by passing it to the EntitySpaces base constructor, so the
		/// typed properties read and write that row directly.
		/// </summary>
		public esDocTypeField(System.Data.DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Loads the row whose Id equals the given Guid and returns the result of whichever load
		/// path runs. The path is picked from the SQL access type configured on this entity's
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{

			// DynamicSQL builds the WHERE clause in code. Any other access type falls through to
			// the stored-procedure path, so there is no third branch.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);

		}

		/// <summary>
		/// Same as the overload above, except that the caller chooses the access type instead of
		/// the connection. This lets one call use a stored procedure while the connection is set
		/// for dynamic SQL, or the reverse.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else

				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Dynamic path: takes the query from GetDynamicQuery, adds an equality filter on Id and
		/// loads it. The returned bool is whatever query.Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldQuery query = this.GetDynamicQuery();
			// The == operator on the query's Id column builds a filter expression, not a boolean
			// comparison. Where adds that expression to the query.
			query.Where(query.Id == id);
			// Load runs the query. When the query was prepared by InitQuery, its OnLoadDelegate
			// (OnQueryLoaded) fills this entity from the result table.
			return query.Load();
		}

		/// <summary>
		/// Stored-procedure path: passes the key as a single parameter named "Id" to the procedure
		/// named by es.spLoadByPrimaryKey. That parameter name has to match what the procedure
		/// expects.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The parameter name is written without any prefix here; the name has to line up with
			// the procedure's parameter.
			parms.Add("Id", id);
			// Calls the base Load with the StoredProcedure query type, the procedure name and the
			// single-parameter collection, and returns its result unchanged.
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// field:NonSerialized applies the attribute to the compiler-generated delegate field
		/// behind the event. Subscribers are therefore not carried along when the entity is
		/// serialized.
		/// </summary>
		[field:NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged with an arbitrary name. The foreign-key setters use it to
		/// announce the UpTo... related-object names, which are not column properties.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null. Invoking it without this check would
			// throw NullReferenceException.
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		

		#region SetProperties Generics
		/// <summary>
		/// Applies each key/value pair of the dictionary through SetProperty, in the dictionary's
		/// enumeration order. An unknown key throws partway through, and the pairs already applied
		/// stay applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Keys are cast to string by the foreach. A dictionary with a non-string key would
			// throw InvalidCastException here.
			foreach (string key in values.Keys)
			{
				SetProperty(key, values[key]);
			}
		}
		
		/// <summary>
		/// Assigns one value by property name. Null or string values go through the str view, which
		/// parses text into the column's type. Other values are accepted only when their runtime
		/// type exactly matches the column type, and otherwise they are skipped without error.
		/// Names without metadata fall back to a raw column of the same name, and if no such column
		/// exists the method throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Creates a row on first use, so an empty entity can be populated purely through
			// SetProperty without calling AddNew first.
			if(this.Row == null) AddNew();
    		
			// The lookup is by property name, not column name. For example, "QBFieldMappingVendor"
			// is found here even though the underlying column is QBFieldMapping_Vendor.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null joins the string branch, so SetProperty("Length", null) sets str.Length =
				// null, which clears Length. Comparing the type name to "System.String" sends only
				// exact strings down this branch; a char or a StringBuilder falls to the typed
				// branch.
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Each case casts to string and assigns through str. Empty strings become
					// null, and numeric, boolean and Guid text is parsed. For example, "12" for
					// Length becomes 12, while "abc" for Length throws FormatException from
					// Convert.ToInt32.
					switch (name)
					{
						// For Id, a non-empty string must be valid Guid text, or the Guid
						// constructor in esStrings throws FormatException.
						case "Id": this.str.Id = (string)value; break; 
						case "Name": this.str.Name = (string)value; break; 
						case "DisplayName": this.str.DisplayName = (string)value; break; 
						case "DataType": this.str.DataType = (string)value; break; 
						case "Format": this.str.Format = (string)value; break; 
						case "Length": this.str.Length = (string)value; break; 
						case "MultiLineText": this.str.MultiLineText = (string)value; break; 
						case "MultiLineTextHeight": this.str.MultiLineTextHeight = (string)value; break; 
						case "MultiLineTextWrap": this.str.MultiLineTextWrap = (string)value; break; 
						case "UseNumberGroupSeparator": this.str.UseNumberGroupSeparator = (string)value; break; 
						case "DecimalLength": this.str.DecimalLength = (string)value; break; 
						case "ZeroFillDecimal": this.str.ZeroFillDecimal = (string)value; break; 
						case "AutoCaptureDate": this.str.AutoCaptureDate = (string)value; break; 
						case "UseFreeTextSearchInput": this.str.UseFreeTextSearchInput = (string)value; break; 
						case "UseEntryList": this.str.UseEntryList = (string)value; break; 
						case "AllowNewEntry": this.str.AllowNewEntry = (string)value; break; 
						case "AddNewEntry": this.str.AddNewEntry = (string)value; break; 
						case "RequiredEntry": this.str.RequiredEntry = (string)value; break; 
						case "PrintEntry": this.str.PrintEntry = (string)value; break; 
						case "TemplateField": this.str.TemplateField = (string)value; break; 
						case "TemplateFieldOrder": this.str.TemplateFieldOrder = (string)value; break; 
						case "DefaultEntryValue": this.str.DefaultEntryValue = (string)value; break; 
						case "DefaultCurrentDate": this.str.DefaultCurrentDate = (string)value; break; 
						case "KeepFieldChoicesSorted": this.str.KeepFieldChoicesSorted = (string)value; break; 
						case "UseCustomMask": this.str.UseCustomMask = (string)value; break; 
						case "LeftPad": this.str.LeftPad = (string)value; break; 
						case "LeftPadChar": this.str.LeftPadChar = (string)value; break; 
						case "RightPad": this.str.RightPad = (string)value; break; 
						case "RightPadChar": this.str.RightPadChar = (string)value; break; 
						// DocTypeId text is parsed into a Guid, and the typed setter then clears
						// the cached parent DocType.
						case "DocTypeId": this.str.DocTypeId = (string)value; break; 
						case "GlobalDocTypeFieldId": this.str.GlobalDocTypeFieldId = (string)value; break; 
						case "RequiredEntryDependsOnDocTypeFieldId": this.str.RequiredEntryDependsOnDocTypeFieldId = (string)value; break; 
						case "RequiredEntryDependsOnValue": this.str.RequiredEntryDependsOnValue = (string)value; break; 
						case "CheckForDuplicateValue": this.str.CheckForDuplicateValue = (string)value; break; 
						case "AutoIncrement": this.str.AutoIncrement = (string)value; break; 
						case "StartValue": this.str.StartValue = (string)value; break; 
						case "AllowIncrementOverride": this.str.AllowIncrementOverride = (string)value; break; 
						case "RequireUniqueValue": this.str.RequireUniqueValue = (string)value; break; 
						case "DuplicateValueDependsOnDocTypeFieldId": this.str.DuplicateValueDependsOnDocTypeFieldId = (string)value; break; 
						case "ExternalDataSource": this.str.ExternalDataSource = (string)value; break; 
						case "ExternalDataTable": this.str.ExternalDataTable = (string)value; break; 
						case "ExternalDataColumn": this.str.ExternalDataColumn = (string)value; break; 
						case "MapToOutlookField": this.str.MapToOutlookField = (string)value; break; 
						case "OutlookFieldName": this.str.OutlookFieldName = (string)value; break; 
						case "AllowMultiSelect": this.str.AllowMultiSelect = (string)value; break; 
						case "FieldChoicesDependOnDocTypeFieldId": this.str.FieldChoicesDependOnDocTypeFieldId = (string)value; break; 
						case "HideFieldInUI": this.str.HideFieldInUI = (string)value; break; 
						case "IntegrationDataSource": this.str.IntegrationDataSource = (string)value; break; 
						case "IntegrationDataSourceType": this.str.IntegrationDataSourceType = (string)value; break; 
						case "IsLineItem": this.str.IsLineItem = (string)value; break; 
						case "ChoiceListFromExternalDataSource": this.str.ChoiceListFromExternalDataSource = (string)value; break; 
						case "ChoiceListFromIntegration": this.str.ChoiceListFromIntegration = (string)value; break; 
						case "FiePredictable": this.str.FiePredictable = (string)value; break; 
						case "FieContextField": this.str.FieContextField = (string)value; break; 
						case "BalanceCheckFieldId": this.str.BalanceCheckFieldId = (string)value; break; 
						case "CheckForQuickBooksDuplicateValue": this.str.CheckForQuickBooksDuplicateValue = (string)value; break; 
						// The four QB mapping names are string columns, so the str setter stores
						// the text unchanged apart from turning "" into null.
						case "QBFieldMappingVendor": this.str.QBFieldMappingVendor = (string)value; break; 
						case "QBFieldMappingRefNumber": this.str.QBFieldMappingRefNumber = (string)value; break; 
						case "QBFieldMappingTxnDate": this.str.QBFieldMappingTxnDate = (string)value; break; 
						case "QBFieldMappingAmount": this.str.QBFieldMappingAmount = (string)value; break; 
						case "FieLineItemContext": this.str.FieLineItemContext = (string)value; break; 
						// A name that has column metadata but no case in this switch does nothing
						// in this branch.
						case "ChoiceListDependencyMode": this.str.ChoiceListDependencyMode = (string)value; break; 
					}
				}
				else
				{
					// Typed branch: the value is neither null nor a string. Each case compares the
					// exact runtime type name with the column type and casts only on a match. For
					// example, a boxed 5 for Length is "System.Int32" and is stored, while 5L for
					// Length is "System.Int64" and is skipped without error.
					switch (name)
					{
						// The null test repeats the outer condition and cannot be true here,
						// because null values already went to the string branch.
						case "Id":
							
							// Only a boxed System.Guid is accepted for Id. A Guid given as text
							// reaches the string branch instead and is parsed there.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "Length":
							
							// Length accepts only Int32. A short, long or decimal holding the same
							// number fails the type-name test and is dropped.
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Length = (System.Int32?)value;
							break;
						case "MultiLineText":
							
							// A boxed bool matches "System.Boolean". An integer 1 or 0 does not
							// and is ignored.
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.MultiLineText = (System.Boolean?)value;
							break;
						case "MultiLineTextHeight":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.MultiLineTextHeight = (System.Int32?)value;
							break;
						case "MultiLineTextWrap":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.MultiLineTextWrap = (System.Boolean?)value;
							break;
						case "UseNumberGroupSeparator":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseNumberGroupSeparator = (System.Boolean?)value;
							break;
						case "DecimalLength":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.DecimalLength = (System.Int32?)value;
							break;
						case "ZeroFillDecimal":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ZeroFillDecimal = (System.Boolean?)value;
							break;
						case "AutoCaptureDate":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AutoCaptureDate = (System.Boolean?)value;
							break;
						case "UseFreeTextSearchInput":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseFreeTextSearchInput = (System.Boolean?)value;
							break;
						case "UseEntryList":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseEntryList = (System.Boolean?)value;
							break;
						case "AllowNewEntry":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowNewEntry = (System.Boolean?)value;
							break;
						case "AddNewEntry":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AddNewEntry = (System.Boolean?)value;
							break;
						case "RequiredEntry":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RequiredEntry = (System.Boolean?)value;
							break;
						case "PrintEntry":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.PrintEntry = (System.Boolean?)value;
							break;
						case "TemplateField":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.TemplateField = (System.Boolean?)value;
							break;
						case "TemplateFieldOrder":
							
							// TemplateFieldOrder accepts only Int32, the same rule as Length.
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.TemplateFieldOrder = (System.Int32?)value;
							break;
						case "DefaultCurrentDate":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DefaultCurrentDate = (System.Boolean?)value;
							break;
						case "KeepFieldChoicesSorted":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.KeepFieldChoicesSorted = (System.Boolean?)value;
							break;
						case "UseCustomMask":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseCustomMask = (System.Boolean?)value;
							break;
						case "LeftPad":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.LeftPad = (System.Boolean?)value;
							break;
						case "RightPad":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RightPad = (System.Boolean?)value;
							break;
						// DocTypeId goes through the typed setter, so on success it also clears
						// _UpToDocTypeByDocTypeId and raises PropertyChanged for
						// UpToDocTypeByDocTypeId.
						case "DocTypeId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "GlobalDocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GlobalDocTypeFieldId = (System.Guid?)value;
							break;
						case "RequiredEntryDependsOnDocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.RequiredEntryDependsOnDocTypeFieldId = (System.Guid?)value;
							break;
						case "CheckForDuplicateValue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.CheckForDuplicateValue = (System.Boolean?)value;
							break;
						case "AutoIncrement":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AutoIncrement = (System.Boolean?)value;
							break;
						case "StartValue":
							
							// StartValue is the only Int64 column. An Int32 such as 100 has type
							// name "System.Int32", fails this check and is dropped, so callers
							// must pass 100L.
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.StartValue = (System.Int64?)value;
							break;
						case "AllowIncrementOverride":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowIncrementOverride = (System.Boolean?)value;
							break;
						case "RequireUniqueValue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RequireUniqueValue = (System.Boolean?)value;
							break;
						case "DuplicateValueDependsOnDocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DuplicateValueDependsOnDocTypeFieldId = (System.Guid?)value;
							break;
						case "ExternalDataSource":
							
							// ExternalDataSource is typed as Guid, so only a boxed Guid is stored
							// here.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExternalDataSource = (System.Guid?)value;
							break;
						case "MapToOutlookField":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.MapToOutlookField = (System.Boolean?)value;
							break;
						case "AllowMultiSelect":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowMultiSelect = (System.Boolean?)value;
							break;
						case "FieldChoicesDependOnDocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.FieldChoicesDependOnDocTypeFieldId = (System.Guid?)value;
							break;
						case "HideFieldInUI":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.HideFieldInUI = (System.Boolean?)value;
							break;
						case "IntegrationDataSource":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationDataSource = (System.Guid?)value;
							break;
						case "IntegrationDataSourceType":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.IntegrationDataSourceType = (System.Int32?)value;
							break;
						case "IsLineItem":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsLineItem = (System.Boolean?)value;
							break;
						case "ChoiceListFromExternalDataSource":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ChoiceListFromExternalDataSource = (System.Boolean?)value;
							break;
						case "ChoiceListFromIntegration":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ChoiceListFromIntegration = (System.Boolean?)value;
							break;
						case "FiePredictable":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FiePredictable = (System.Boolean?)value;
							break;
						case "FieContextField":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FieContextField = (System.Boolean?)value;
							break;
						case "BalanceCheckFieldId":
							
							// BalanceCheckFieldId is a Guid column, but this class keeps no cached
							// related entity for it, so its setter only raises its own change
							// event.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.BalanceCheckFieldId = (System.Guid?)value;
							break;
						case "CheckForQuickBooksDuplicateValue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.CheckForQuickBooksDuplicateValue = (System.Boolean?)value;
							break;
						case "FieLineItemContext":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.FieLineItemContext = (System.Boolean?)value;
							break;
						// ChoiceListDependencyMode accepts only Int32. An enum value of another
						// runtime type would not match this type-name test.
						case "ChoiceListDependencyMode":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ChoiceListDependencyMode = (System.Int32?)value;
							break;
						// Reached by names that have metadata but are string-typed columns, such
						// as Name or DataType, when a non-string value is passed. Nothing is
						// written.
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Fallback for a row column with no property metadata: the raw value goes into the
				// DataRow as is. No type check, no PropertyChanged and no str conversion happen
				// here.
				this.Row[name] = value;
			}
			else
			{
				// Thrown when the name matches neither a property in the metadata nor a column in
				// the row's table. SetProperties stops at the first such key.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		

		#region Properties
		
		/// <summary>
		/// Maps to DocTypeField.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			// Reads the Id column through the base helper as a nullable Guid.
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			// Writes Id and raises PropertyChanged only when SetSystemGuid returns true. When it
			// returns false, no event fires.
			set
			{
				if(base.SetSystemGuid("Id", value))
				{
					// The event is raised directly here rather than through OnPropertyChanged. The
					// null check is needed for the same reason as in that method.
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.Name
		/// </summary>
		virtual public System.String Name
		{
			// Name is a nullable string column read through GetSystemString.
			get
			{
				return base.GetSystemString("Name");
			}
			
			// str.Name turns an empty string into null before calling this setter, but a direct
			// assignment of "" reaches SetSystemString unchanged.
			set
			{
				if(base.SetSystemString("Name", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DisplayName
		/// </summary>
		virtual public System.String DisplayName
		{
			// DisplayName is a plain string column; its change event carries the name
			// "DisplayName".
			get
			{
				return base.GetSystemString("DisplayName");
			}
			
			set
			{
				if(base.SetSystemString("DisplayName", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DisplayName"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DataType
		/// </summary>
		virtual public System.String DataType
		{
			// DataType is stored as free text. Nothing in this class checks it against a fixed set
			// of values.
			get
			{
				return base.GetSystemString("DataType");
			}
			
			set
			{
				if(base.SetSystemString("DataType", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DataType"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.Format
		/// </summary>
		virtual public System.String Format
		{
			// Format is a string column whose content this class does not interpret.
			get
			{
				return base.GetSystemString("Format");
			}
			
			set
			{
				if(base.SetSystemString("Format", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Format"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.Length
		/// </summary>
		virtual public System.Int32? Length
		{
			// Length is a nullable Int32 column. A null value means the row has no value for it.
			get
			{
				return base.GetSystemInt32("Length");
			}
			
			// Raises PropertyChanged("Length") only when SetSystemInt32 returns true.
			set
			{
				if(base.SetSystemInt32("Length", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Length"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.MultiLineText
		/// </summary>
		virtual public System.Boolean? MultiLineText
		{
			// MultiLineText is a nullable boolean, so it can be true, false or null, and str shows
			// these as "True", "False" and "".
			get
			{
				return base.GetSystemBoolean("MultiLineText");
			}
			
			set
			{
				if(base.SetSystemBoolean("MultiLineText", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MultiLineText"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.MultiLineTextHeight
		/// </summary>
		virtual public System.Int32? MultiLineTextHeight
		{
			// MultiLineTextHeight is a nullable Int32 with no range check in this class, so zero
			// or negative values pass through.
			get
			{
				return base.GetSystemInt32("MultiLineTextHeight");
			}
			
			set
			{
				if(base.SetSystemInt32("MultiLineTextHeight", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MultiLineTextHeight"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.MultiLineTextWrap
		/// </summary>
		virtual public System.Boolean? MultiLineTextWrap
		{
			// MultiLineTextWrap is a nullable boolean column like MultiLineText.
			get
			{
				return base.GetSystemBoolean("MultiLineTextWrap");
			}
			
			set
			{
				if(base.SetSystemBoolean("MultiLineTextWrap", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MultiLineTextWrap"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.UseNumberGroupSeparator
		/// </summary>
		virtual public System.Boolean? UseNumberGroupSeparator
		{
			// UseNumberGroupSeparator is a nullable boolean flag stored per field row.
			get
			{
				return base.GetSystemBoolean("UseNumberGroupSeparator");
			}
			
			set
			{
				if(base.SetSystemBoolean("UseNumberGroupSeparator", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseNumberGroupSeparator"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DecimalLength
		/// </summary>
		virtual public System.Int32? DecimalLength
		{
			// DecimalLength is a nullable Int32 with no bounds enforced here.
			get
			{
				return base.GetSystemInt32("DecimalLength");
			}
			
			set
			{
				if(base.SetSystemInt32("DecimalLength", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DecimalLength"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ZeroFillDecimal
		/// </summary>
		virtual public System.Boolean? ZeroFillDecimal
		{
			// ZeroFillDecimal is a nullable boolean column read through GetSystemBoolean.
			get
			{
				return base.GetSystemBoolean("ZeroFillDecimal");
			}
			
			set
			{
				if(base.SetSystemBoolean("ZeroFillDecimal", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ZeroFillDecimal"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AutoCaptureDate
		/// </summary>
		virtual public System.Boolean? AutoCaptureDate
		{
			// AutoCaptureDate is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("AutoCaptureDate");
			}
			
			set
			{
				if(base.SetSystemBoolean("AutoCaptureDate", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AutoCaptureDate"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.UseFreeTextSearchInput
		/// </summary>
		virtual public System.Boolean? UseFreeTextSearchInput
		{
			// UseFreeTextSearchInput is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("UseFreeTextSearchInput");
			}
			
			set
			{
				if(base.SetSystemBoolean("UseFreeTextSearchInput", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseFreeTextSearchInput"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.UseEntryList
		/// </summary>
		virtual public System.Boolean? UseEntryList
		{
			// UseEntryList is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("UseEntryList");
			}
			
			set
			{
				if(base.SetSystemBoolean("UseEntryList", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseEntryList"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AllowNewEntry
		/// </summary>
		virtual public System.Boolean? AllowNewEntry
		{
			// AllowNewEntry is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("AllowNewEntry");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowNewEntry", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowNewEntry"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AddNewEntry
		/// </summary>
		virtual public System.Boolean? AddNewEntry
		{
			// AddNewEntry is a nullable boolean column separate from AllowNewEntry. Each has its
			// own column and its own change event.
			get
			{
				return base.GetSystemBoolean("AddNewEntry");
			}
			
			set
			{
				if(base.SetSystemBoolean("AddNewEntry", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AddNewEntry"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RequiredEntry
		/// </summary>
		virtual public System.Boolean? RequiredEntry
		{
			// RequiredEntry is a nullable boolean. Its dependency on another field is held in
			// RequiredEntryDependsOnDocTypeFieldId and RequiredEntryDependsOnValue.
			get
			{
				return base.GetSystemBoolean("RequiredEntry");
			}
			
			set
			{
				if(base.SetSystemBoolean("RequiredEntry", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RequiredEntry"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.PrintEntry
		/// </summary>
		virtual public System.Boolean? PrintEntry
		{
			// PrintEntry is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("PrintEntry");
			}
			
			set
			{
				if(base.SetSystemBoolean("PrintEntry", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PrintEntry"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.TemplateField
		/// </summary>
		virtual public System.Boolean? TemplateField
		{
			// TemplateField is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("TemplateField");
			}
			
			set
			{
				if(base.SetSystemBoolean("TemplateField", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TemplateField"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.TemplateFieldOrder
		/// </summary>
		virtual public System.Int32? TemplateFieldOrder
		{
			// TemplateFieldOrder is a nullable Int32. This class places no uniqueness or range
			// rule on it.
			get
			{
				return base.GetSystemInt32("TemplateFieldOrder");
			}
			
			set
			{
				if(base.SetSystemInt32("TemplateFieldOrder", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TemplateFieldOrder"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DefaultEntryValue
		/// </summary>
		virtual public System.String DefaultEntryValue
		{
			// DefaultEntryValue is stored as text whatever the field's DataType, so any conversion
			// of it happens outside this class.
			get
			{
				return base.GetSystemString("DefaultEntryValue");
			}
			
			set
			{
				if(base.SetSystemString("DefaultEntryValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DefaultEntryValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DefaultCurrentDate
		/// </summary>
		virtual public System.Boolean? DefaultCurrentDate
		{
			// DefaultCurrentDate is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("DefaultCurrentDate");
			}
			
			set
			{
				if(base.SetSystemBoolean("DefaultCurrentDate", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DefaultCurrentDate"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.KeepFieldChoicesSorted
		/// </summary>
		virtual public System.Boolean? KeepFieldChoicesSorted
		{
			// KeepFieldChoicesSorted is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("KeepFieldChoicesSorted");
			}
			
			set
			{
				if(base.SetSystemBoolean("KeepFieldChoicesSorted", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("KeepFieldChoicesSorted"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.UseCustomMask
		/// </summary>
		virtual public System.Boolean? UseCustomMask
		{
			// UseCustomMask is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("UseCustomMask");
			}
			
			set
			{
				if(base.SetSystemBoolean("UseCustomMask", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseCustomMask"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.LeftPad
		/// </summary>
		virtual public System.Boolean? LeftPad
		{
			// LeftPad is a nullable boolean; the padding text itself is in LeftPadChar.
			get
			{
				return base.GetSystemBoolean("LeftPad");
			}
			
			set
			{
				if(base.SetSystemBoolean("LeftPad", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LeftPad"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.LeftPadChar
		/// </summary>
		virtual public System.String LeftPadChar
		{
			// LeftPadChar is a string column, not a char. Its length is not limited to one here.
			get
			{
				return base.GetSystemString("LeftPadChar");
			}
			
			set
			{
				if(base.SetSystemString("LeftPadChar", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LeftPadChar"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RightPad
		/// </summary>
		virtual public System.Boolean? RightPad
		{
			// RightPad is a nullable boolean paired with RightPadChar.
			get
			{
				return base.GetSystemBoolean("RightPad");
			}
			
			set
			{
				if(base.SetSystemBoolean("RightPad", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RightPad"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RightPadChar
		/// </summary>
		virtual public System.String RightPadChar
		{
			// RightPadChar is a string column with no length check in this class.
			get
			{
				return base.GetSystemString("RightPadChar");
			}
			
			set
			{
				if(base.SetSystemString("RightPadChar", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RightPadChar"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			// DocTypeId is the Guid key of the parent DocType row.
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			// On a successful write, this setter clears the cached parent and announces
			// UpToDocTypeByDocTypeId before announcing DocTypeId. A listener that rereads the
			// related object on the first event therefore sees the cache already cleared.
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// Clearing the cache first means no reader can pair the new id with the
					// DocType loaded for the old one.
					_UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");

					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.GlobalDocTypeFieldId
		/// </summary>
		virtual public System.Guid? GlobalDocTypeFieldId
		{
			// GlobalDocTypeFieldId is a Guid that refers to another DocTypeField row.
			get
			{
				return base.GetSystemGuid("GlobalDocTypeFieldId");
			}
			
			// Clears _UpToDocTypeFieldByGlobalDocTypeFieldId and raises the UpTo... change before
			// the id's own change, only when SetSystemGuid returns true.
			set
			{
				if(base.SetSystemGuid("GlobalDocTypeFieldId", value))
				{
					_UpToDocTypeFieldByGlobalDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByGlobalDocTypeFieldId");

					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("GlobalDocTypeFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RequiredEntryDependsOnDocTypeFieldId
		/// </summary>
		virtual public System.Guid? RequiredEntryDependsOnDocTypeFieldId
		{
			// Guid of another DocTypeField row, used together with RequiredEntryDependsOnValue.
			get
			{
				return base.GetSystemGuid("RequiredEntryDependsOnDocTypeFieldId");
			}
			
			// Same sequence as the other foreign-key setters: clear the cached DocTypeField,
			// announce the UpTo... name, then announce the id.
			set
			{
				if(base.SetSystemGuid("RequiredEntryDependsOnDocTypeFieldId", value))
				{
					_UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId");

					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RequiredEntryDependsOnDocTypeFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RequiredEntryDependsOnValue
		/// </summary>
		virtual public System.String RequiredEntryDependsOnValue
		{
			// RequiredEntryDependsOnValue is the text paired with
			// RequiredEntryDependsOnDocTypeFieldId. It is stored as a string with no type
			// conversion.
			get
			{
				return base.GetSystemString("RequiredEntryDependsOnValue");
			}
			
			set
			{
				if(base.SetSystemString("RequiredEntryDependsOnValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RequiredEntryDependsOnValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.CheckForDuplicateValue
		/// </summary>
		virtual public System.Boolean? CheckForDuplicateValue
		{
			// CheckForDuplicateValue is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("CheckForDuplicateValue");
			}
			
			set
			{
				if(base.SetSystemBoolean("CheckForDuplicateValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CheckForDuplicateValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AutoIncrement
		/// </summary>
		virtual public System.Boolean? AutoIncrement
		{
			// AutoIncrement is a nullable boolean column; the starting number is in StartValue.
			get
			{
				return base.GetSystemBoolean("AutoIncrement");
			}
			
			set
			{
				if(base.SetSystemBoolean("AutoIncrement", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AutoIncrement"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.StartValue
		/// </summary>
		virtual public System.Int64? StartValue
		{
			// StartValue is the only Int64 property, read through GetSystemInt64. Values up to
			// 9223372036854775807 fit.
			get
			{
				return base.GetSystemInt64("StartValue");
			}
			
			// Raises PropertyChanged("StartValue") only when SetSystemInt64 returns true.
			set
			{
				if(base.SetSystemInt64("StartValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("StartValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AllowIncrementOverride
		/// </summary>
		virtual public System.Boolean? AllowIncrementOverride
		{
			// AllowIncrementOverride is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("AllowIncrementOverride");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowIncrementOverride", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowIncrementOverride"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.RequireUniqueValue
		/// </summary>
		virtual public System.Boolean? RequireUniqueValue
		{
			// RequireUniqueValue is a nullable boolean column separate from
			// CheckForDuplicateValue.
			get
			{
				return base.GetSystemBoolean("RequireUniqueValue");
			}
			
			set
			{
				if(base.SetSystemBoolean("RequireUniqueValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RequireUniqueValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.DuplicateValueDependsOnDocTypeFieldId
		/// </summary>
		virtual public System.Guid? DuplicateValueDependsOnDocTypeFieldId
		{
			// DuplicateValueDependsOnDocTypeFieldId is a Guid that refers to another DocTypeField
			// row.
			get
			{
				return base.GetSystemGuid("DuplicateValueDependsOnDocTypeFieldId");
			}
			
			// Clears _UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId and raises both
			// change events when SetSystemGuid returns true.
			set
			{
				if(base.SetSystemGuid("DuplicateValueDependsOnDocTypeFieldId", value))
				{
					_UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId");

					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DuplicateValueDependsOnDocTypeFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ExternalDataSource
		/// </summary>
		virtual public System.Guid? ExternalDataSource
		{
			// ExternalDataSource is a Guid column, but no cached related object is kept for it in
			// this class. Its setter raises only its own event.
			get
			{
				return base.GetSystemGuid("ExternalDataSource");
			}
			
			set
			{
				if(base.SetSystemGuid("ExternalDataSource", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExternalDataSource"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ExternalDataTable
		/// </summary>
		virtual public System.String ExternalDataTable
		{
			// ExternalDataTable is a string column, used alongside ExternalDataColumn.
			get
			{
				return base.GetSystemString("ExternalDataTable");
			}
			
			set
			{
				if(base.SetSystemString("ExternalDataTable", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExternalDataTable"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ExternalDataColumn
		/// </summary>
		virtual public System.String ExternalDataColumn
		{
			// ExternalDataColumn is a string column.
			get
			{
				return base.GetSystemString("ExternalDataColumn");
			}
			
			set
			{
				if(base.SetSystemString("ExternalDataColumn", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExternalDataColumn"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.MapToOutlookField
		/// </summary>
		virtual public System.Boolean? MapToOutlookField
		{
			// MapToOutlookField is a nullable boolean; the target name is held in
			// OutlookFieldName.
			get
			{
				return base.GetSystemBoolean("MapToOutlookField");
			}
			
			set
			{
				if(base.SetSystemBoolean("MapToOutlookField", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MapToOutlookField"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.OutlookFieldName
		/// </summary>
		virtual public System.String OutlookFieldName
		{
			// OutlookFieldName is a string column.
			get
			{
				return base.GetSystemString("OutlookFieldName");
			}
			
			set
			{
				if(base.SetSystemString("OutlookFieldName", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OutlookFieldName"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.AllowMultiSelect
		/// </summary>
		virtual public System.Boolean? AllowMultiSelect
		{
			// AllowMultiSelect is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("AllowMultiSelect");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowMultiSelect", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowMultiSelect"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.FieldChoicesDependOnDocTypeFieldId
		/// </summary>
		virtual public System.Guid? FieldChoicesDependOnDocTypeFieldId
		{
			// FieldChoicesDependOnDocTypeFieldId is a Guid that refers to another DocTypeField
			// row.
			get
			{
				return base.GetSystemGuid("FieldChoicesDependOnDocTypeFieldId");
			}
			
			// On a successful write, clears _UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId,
			// then raises the UpTo... event and the id event in that order.
			set
			{
				if(base.SetSystemGuid("FieldChoicesDependOnDocTypeFieldId", value))
				{
					_UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId");

					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldChoicesDependOnDocTypeFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.HideFieldInUI
		/// </summary>
		virtual public System.Boolean? HideFieldInUI
		{
			// HideFieldInUI is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("HideFieldInUI");
			}
			
			set
			{
				if(base.SetSystemBoolean("HideFieldInUI", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("HideFieldInUI"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.IntegrationDataSource
		/// </summary>
		virtual public System.Guid? IntegrationDataSource
		{
			// IntegrationDataSource is a Guid column with no cached related entity here.
			get
			{
				return base.GetSystemGuid("IntegrationDataSource");
			}
			
			set
			{
				if(base.SetSystemGuid("IntegrationDataSource", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IntegrationDataSource"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.IntegrationDataSourceType
		/// </summary>
		virtual public System.Int32? IntegrationDataSourceType
		{
			// IntegrationDataSourceType is a nullable Int32 whose numeric values this class does
			// not define.
			get
			{
				return base.GetSystemInt32("IntegrationDataSourceType");
			}
			
			set
			{
				if(base.SetSystemInt32("IntegrationDataSourceType", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IntegrationDataSourceType"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.IsLineItem
		/// </summary>
		virtual public System.Boolean? IsLineItem
		{
			// IsLineItem is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("IsLineItem");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsLineItem", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsLineItem"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ChoiceListFromExternalDataSource
		/// </summary>
		virtual public System.Boolean? ChoiceListFromExternalDataSource
		{
			// ChoiceListFromExternalDataSource is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("ChoiceListFromExternalDataSource");
			}
			
			set
			{
				if(base.SetSystemBoolean("ChoiceListFromExternalDataSource", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChoiceListFromExternalDataSource"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ChoiceListFromIntegration
		/// </summary>
		virtual public System.Boolean? ChoiceListFromIntegration
		{
			// ChoiceListFromIntegration is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("ChoiceListFromIntegration");
			}
			
			set
			{
				if(base.SetSystemBoolean("ChoiceListFromIntegration", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChoiceListFromIntegration"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.FiePredictable
		/// </summary>
		virtual public System.Boolean? FiePredictable
		{
			// FiePredictable is a nullable boolean column; the name is kept exactly as the column
			// spells it.
			get
			{
				return base.GetSystemBoolean("FiePredictable");
			}
			
			set
			{
				if(base.SetSystemBoolean("FiePredictable", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FiePredictable"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.FieContextField
		/// </summary>
		virtual public System.Boolean? FieContextField
		{
			// FieContextField is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("FieContextField");
			}
			
			set
			{
				if(base.SetSystemBoolean("FieContextField", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieContextField"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.BalanceCheckFieldId
		/// </summary>
		virtual public System.Guid? BalanceCheckFieldId
		{
			// BalanceCheckFieldId is a Guid column. Unlike the other ...Id properties that refer
			// to DocTypeField, it has no cache field to clear.
			get
			{
				return base.GetSystemGuid("BalanceCheckFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("BalanceCheckFieldId", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BalanceCheckFieldId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.CheckForQuickBooksDuplicateValue
		/// </summary>
		virtual public System.Boolean? CheckForQuickBooksDuplicateValue
		{
			// CheckForQuickBooksDuplicateValue is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("CheckForQuickBooksDuplicateValue");
			}
			
			set
			{
				if(base.SetSystemBoolean("CheckForQuickBooksDuplicateValue", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CheckForQuickBooksDuplicateValue"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.QBFieldMapping_Vendor
		/// </summary>
		virtual public System.String QBFieldMappingVendor
		{
			// The property name drops the underscore, but the column is QBFieldMapping_Vendor. The
			// getter and setter use the column name, and the change event uses the property name.
			get
			{
				return base.GetSystemString("QBFieldMapping_Vendor");
			}
			
			set
			{
				// Binding code listening for "QBFieldMapping_Vendor" would never be notified,
				// because the event below carries "QBFieldMappingVendor".
				if(base.SetSystemString("QBFieldMapping_Vendor", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QBFieldMappingVendor"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.QBFieldMapping_RefNumber
		/// </summary>
		virtual public System.String QBFieldMappingRefNumber
		{
			// Reads column QBFieldMapping_RefNumber; the change event is raised as
			// "QBFieldMappingRefNumber".
			get
			{
				return base.GetSystemString("QBFieldMapping_RefNumber");
			}
			
			set
			{
				if(base.SetSystemString("QBFieldMapping_RefNumber", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QBFieldMappingRefNumber"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.QBFieldMapping_TxnDate
		/// </summary>
		virtual public System.String QBFieldMappingTxnDate
		{
			// QBFieldMappingTxnDate is stored as a string, not a date, in column
			// QBFieldMapping_TxnDate.
			get
			{
				return base.GetSystemString("QBFieldMapping_TxnDate");
			}
			
			set
			{
				if(base.SetSystemString("QBFieldMapping_TxnDate", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QBFieldMappingTxnDate"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.QBFieldMapping_Amount
		/// </summary>
		virtual public System.String QBFieldMappingAmount
		{
			// QBFieldMappingAmount is a string column (QBFieldMapping_Amount), so no numeric
			// parsing happens here.
			get
			{
				return base.GetSystemString("QBFieldMapping_Amount");
			}
			
			set
			{
				if(base.SetSystemString("QBFieldMapping_Amount", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QBFieldMappingAmount"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.FieLineItemContext
		/// </summary>
		virtual public System.Boolean? FieLineItemContext
		{
			// FieLineItemContext is a nullable boolean column.
			get
			{
				return base.GetSystemBoolean("FieLineItemContext");
			}
			
			set
			{
				if(base.SetSystemBoolean("FieLineItemContext", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieLineItemContext"));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypeField.ChoiceListDependencyMode
		/// </summary>
		virtual public System.Int32? ChoiceListDependencyMode
		{
			// ChoiceListDependencyMode is a nullable Int32; this class does not define its values.
			get
			{
				return base.GetSystemInt32("ChoiceListDependencyMode");
			}
			
			set
			{
				if(base.SetSystemInt32("ChoiceListDependencyMode", value))
				{
					if(this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChoiceListDependencyMode"));
					}
				}
			}
		}
		#endregion

		#region String Properties

		/// <summary>
		/// Hidden from property grids by Browsable(false). It exposes the same columns as text, and
		/// the nested view is created on first access and reused.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Lazy creation: the first read builds the view, later reads return the same
				// instance. After deserialization the NonSerialized field is null again, and this
				// check rebuilds it.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Prepares a query to feed this entity. It routes the loaded table to OnQueryLoaded and
		/// gives the query this entity's connection, so both share connection settings. Call it
		/// before the query's Load, or the results will not reach this entity.
		/// </summary>
		protected void InitQuery(esDocTypeFieldQuery query)
		{
			// Without this delegate the query would load but this entity would stay empty.
			query.OnLoadDelegate = OnQueryLoaded;
			// Copies the connection through the IEntity interface, so the query uses the same
			// connection settings as the entity.
			query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
		}
		
		#region Private Methods
		/// <summary>
		/// Callback from a query prepared by InitQuery. It populates this entity from the table and
		/// returns PopulateEntity's result. DebuggerNonUserCode lets the debugger step over it.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// Population happens before the row-count check, so a multi-row table is loaded into
			// the entity first and then rejected by the exception below.
			bool val = this.PopulateEntity(table);

			// A single entity holds one record. Two or more rows, for example from a query whose
			// filter is not unique, raise an exception instead of silently keeping the first.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeField can only hold one record of data");
			}
            return val;
		}
		#endregion
		#endregion

		#region esStrings

		/// <summary>
		/// Text view over the entity's columns. Each getter returns "" for null and
		/// Convert.ToString output otherwise. Each setter maps null or "" to null, and otherwise
		/// parses the text into the column's type and writes through the typed property, so change
		/// events still fire.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Binds the view to one entity; every property reads and writes that entity's typed
			/// properties.
			/// </summary>
			public esStrings(esDocTypeField entity)
			{
				this.entity = entity;
			}
			#region Private Properties
			
			/// <summary>
			/// The entity this view reads and writes. It is set once in the constructor and never
			/// reassigned.
			/// </summary>
			private esDocTypeField entity;
			#endregion
			
			#region Esc String Properties

			/// <summary>
			/// Getter returns Guid text such as "0f8fad5b-d9cb-469f-a165-70867728950e", or "" for
			/// null. The setter accepts Guid text and throws FormatException for anything else
			/// non-empty.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Guid? becomes "". Otherwise the boxed Guid is converted with its
					// default hyphenated format.
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					// A null or zero-length string clears the column. Whitespace-only text is not
					// treated as empty and goes to the Guid constructor.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// For string columns the conversions return the same text, so the only change is ""
			/// becoming null on write and null becoming "" on read.
			/// </summary>
			public System.String Name
			{
				get
				{
					string data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					// Because "" is stored as null, reading Name back after writing "" returns ""
					// again through the getter.
					if(value == null || value.Length == 0) 
						entity.Name = null;
					else
						entity.Name = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// DisplayName is a string column: "" is written as null, and null is read as "".
			/// </summary>
			public System.String DisplayName
			{
				get
				{
					string data = entity.DisplayName;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DisplayName = null;
					else
						entity.DisplayName = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// DataType round-trips as text, with the same rule that "" is stored as null.
			/// </summary>
			public System.String DataType
			{
				get
				{
					string data = entity.DataType;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DataType = null;
					else
						entity.DataType = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Format round-trips as text, with the same null/"" rule.
			/// </summary>
			public System.String Format
			{
				get
				{
					string data = entity.Format;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.Format = null;
					else
						entity.Format = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Length as text: 12 reads as "12". Writing "12" stores 12, "" stores null, "abc"
			/// throws FormatException, and "2147483648" throws OverflowException from
			/// Convert.ToInt32.
			/// </summary>
			public System.String Length
			{
				get
				{
					System.Int32? data = entity.Length;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.Length = null;
					else
						entity.Length = Convert.ToInt32(value);
				}
			}
			
			/// <summary>
			/// Booleans read as "True" or "False". Convert.ToBoolean accepts those words in any
			/// letter case, and text such as "1" or "yes" throws FormatException.
			/// </summary>
			public System.String MultiLineText
			{
				get
				{
					System.Boolean? data = entity.MultiLineText;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.MultiLineText = null;
					else
						entity.MultiLineText = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// MultiLineTextHeight parses with Convert.ToInt32, so its text has to fit an Int32.
			/// </summary>
			public System.String MultiLineTextHeight
			{
				get
				{
					System.Int32? data = entity.MultiLineTextHeight;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.MultiLineTextHeight = null;
					else
						entity.MultiLineTextHeight = Convert.ToInt32(value);
				}
			}
			
			/// <summary>
			/// MultiLineTextWrap follows the same "True"/"False" text rule as the other boolean
			/// views.
			/// </summary>
			public System.String MultiLineTextWrap
			{
				get
				{
					System.Boolean? data = entity.MultiLineTextWrap;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.MultiLineTextWrap = null;
					else
						entity.MultiLineTextWrap = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// UseNumberGroupSeparator: "" clears the column, and other text must parse as a
			/// boolean.
			/// </summary>
			public System.String UseNumberGroupSeparator
			{
				get
				{
					System.Boolean? data = entity.UseNumberGroupSeparator;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UseNumberGroupSeparator = null;
					else
						entity.UseNumberGroupSeparator = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// DecimalLength: text such as "2" stores 2; text that does not fit an Int32 throws.
			/// </summary>
			public System.String DecimalLength
			{
				get
				{
					System.Int32? data = entity.DecimalLength;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DecimalLength = null;
					else
						entity.DecimalLength = Convert.ToInt32(value);
				}
			}
			
			/// <summary>
			/// ZeroFillDecimal uses the boolean text rules described for MultiLineText.
			/// </summary>
			public System.String ZeroFillDecimal
			{
				get
				{
					System.Boolean? data = entity.ZeroFillDecimal;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ZeroFillDecimal = null;
					else
						entity.ZeroFillDecimal = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// AutoCaptureDate uses the boolean text rules.
			/// </summary>
			public System.String AutoCaptureDate
			{
				get
				{
					System.Boolean? data = entity.AutoCaptureDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AutoCaptureDate = null;
					else
						entity.AutoCaptureDate = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// UseFreeTextSearchInput uses the boolean text rules.
			/// </summary>
			public System.String UseFreeTextSearchInput
			{
				get
				{
					System.Boolean? data = entity.UseFreeTextSearchInput;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UseFreeTextSearchInput = null;
					else
						entity.UseFreeTextSearchInput = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// UseEntryList uses the boolean text rules.
			/// </summary>
			public System.String UseEntryList
			{
				get
				{
					System.Boolean? data = entity.UseEntryList;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UseEntryList = null;
					else
						entity.UseEntryList = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// AllowNewEntry uses the boolean text rules.
			/// </summary>
			public System.String AllowNewEntry
			{
				get
				{
					System.Boolean? data = entity.AllowNewEntry;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowNewEntry = null;
					else
						entity.AllowNewEntry = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// AddNewEntry uses the boolean text rules.
			/// </summary>
			public System.String AddNewEntry
			{
				get
				{
					System.Boolean? data = entity.AddNewEntry;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AddNewEntry = null;
					else
						entity.AddNewEntry = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// RequiredEntry: "false" in lower case parses to false, and "" clears the column to
			/// null, which is not the same as false.
			/// </summary>
			public System.String RequiredEntry
			{
				get
				{
					System.Boolean? data = entity.RequiredEntry;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequiredEntry = null;
					else
						entity.RequiredEntry = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// PrintEntry uses the boolean text rules.
			/// </summary>
			public System.String PrintEntry
			{
				get
				{
					System.Boolean? data = entity.PrintEntry;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.PrintEntry = null;
					else
						entity.PrintEntry = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// TemplateField uses the boolean text rules.
			/// </summary>
			public System.String TemplateField
			{
				get
				{
					System.Boolean? data = entity.TemplateField;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.TemplateField = null;
					else
						entity.TemplateField = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// TemplateFieldOrder parses with Convert.ToInt32. "-1" is accepted, since no range is
			/// enforced here.
			/// </summary>
			public System.String TemplateFieldOrder
			{
				get
				{
					System.Int32? data = entity.TemplateFieldOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.TemplateFieldOrder = null;
					else
						entity.TemplateFieldOrder = Convert.ToInt32(value);
				}
			}
			
			/// <summary>
			/// DefaultEntryValue is kept as text, except that an empty default is stored as null.
			/// </summary>
			public System.String DefaultEntryValue
			{
				get
				{
					string data = entity.DefaultEntryValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DefaultEntryValue = null;
					else
						entity.DefaultEntryValue = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// DefaultCurrentDate uses the boolean text rules.
			/// </summary>
			public System.String DefaultCurrentDate
			{
				get
				{
					System.Boolean? data = entity.DefaultCurrentDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DefaultCurrentDate = null;
					else
						entity.DefaultCurrentDate = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// KeepFieldChoicesSorted uses the boolean text rules.
			/// </summary>
			public System.String KeepFieldChoicesSorted
			{
				get
				{
					System.Boolean? data = entity.KeepFieldChoicesSorted;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.KeepFieldChoicesSorted = null;
					else
						entity.KeepFieldChoicesSorted = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// UseCustomMask uses the boolean text rules.
			/// </summary>
			public System.String UseCustomMask
			{
				get
				{
					System.Boolean? data = entity.UseCustomMask;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UseCustomMask = null;
					else
						entity.UseCustomMask = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// LeftPad uses the boolean text rules.
			/// </summary>
			public System.String LeftPad
			{
				get
				{
					System.Boolean? data = entity.LeftPad;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.LeftPad = null;
					else
						entity.LeftPad = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// LeftPadChar as text: an empty pad string cannot be stored, because "" becomes null.
			/// </summary>
			public System.String LeftPadChar
			{
				get
				{
					string data = entity.LeftPadChar;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.LeftPadChar = null;
					else
						entity.LeftPadChar = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// RightPad uses the boolean text rules.
			/// </summary>
			public System.String RightPad
			{
				get
				{
					System.Boolean? data = entity.RightPad;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RightPad = null;
					else
						entity.RightPad = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// RightPadChar follows the same empty-to-null rule as LeftPadChar.
			/// </summary>
			public System.String RightPadChar
			{
				get
				{
					string data = entity.RightPadChar;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RightPadChar = null;
					else
						entity.RightPadChar = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// DocTypeId from text: valid Guid text goes through the typed setter, which also
			/// clears the cached parent DocType.
			/// </summary>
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
			
			/// <summary>
			/// GlobalDocTypeFieldId from text. Invalid Guid text throws before the typed setter
			/// runs, so the column and the cache stay unchanged.
			/// </summary>
			public System.String GlobalDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.GlobalDocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.GlobalDocTypeFieldId = null;
					else
						entity.GlobalDocTypeFieldId = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// RequiredEntryDependsOnDocTypeFieldId from text: "" clears the reference, which also
			/// resets its cached DocTypeField through the typed setter.
			/// </summary>
			public System.String RequiredEntryDependsOnDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.RequiredEntryDependsOnDocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequiredEntryDependsOnDocTypeFieldId = null;
					else
						entity.RequiredEntryDependsOnDocTypeFieldId = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// RequiredEntryDependsOnValue is kept as text, with "" stored as null.
			/// </summary>
			public System.String RequiredEntryDependsOnValue
			{
				get
				{
					string data = entity.RequiredEntryDependsOnValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequiredEntryDependsOnValue = null;
					else
						entity.RequiredEntryDependsOnValue = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// CheckForDuplicateValue uses the boolean text rules.
			/// </summary>
			public System.String CheckForDuplicateValue
			{
				get
				{
					System.Boolean? data = entity.CheckForDuplicateValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CheckForDuplicateValue = null;
					else
						entity.CheckForDuplicateValue = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// AutoIncrement uses the boolean text rules.
			/// </summary>
			public System.String AutoIncrement
			{
				get
				{
					System.Boolean? data = entity.AutoIncrement;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AutoIncrement = null;
					else
						entity.AutoIncrement = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// StartValue parses with Convert.ToInt64. "9223372036854775807" is the largest
			/// accepted value, and one more throws OverflowException.
			/// </summary>
			public System.String StartValue
			{
				get
				{
					System.Int64? data = entity.StartValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.StartValue = null;
					else
						entity.StartValue = Convert.ToInt64(value);
				}
			}
			
			/// <summary>
			/// AllowIncrementOverride uses the boolean text rules.
			/// </summary>
			public System.String AllowIncrementOverride
			{
				get
				{
					System.Boolean? data = entity.AllowIncrementOverride;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowIncrementOverride = null;
					else
						entity.AllowIncrementOverride = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// RequireUniqueValue uses the boolean text rules.
			/// </summary>
			public System.String RequireUniqueValue
			{
				get
				{
					System.Boolean? data = entity.RequireUniqueValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequireUniqueValue = null;
					else
						entity.RequireUniqueValue = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// DuplicateValueDependsOnDocTypeFieldId parses Guid text and writes through the setter
			/// that clears its cached DocTypeField.
			/// </summary>
			public System.String DuplicateValueDependsOnDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DuplicateValueDependsOnDocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DuplicateValueDependsOnDocTypeFieldId = null;
					else
						entity.DuplicateValueDependsOnDocTypeFieldId = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// ExternalDataSource parses Guid text; no cache is involved for this column.
			/// </summary>
			public System.String ExternalDataSource
			{
				get
				{
					System.Guid? data = entity.ExternalDataSource;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataSource = null;
					else
						entity.ExternalDataSource = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// ExternalDataTable is kept as text, with "" stored as null.
			/// </summary>
			public System.String ExternalDataTable
			{
				get
				{
					string data = entity.ExternalDataTable;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataTable = null;
					else
						entity.ExternalDataTable = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// ExternalDataColumn is kept as text, with "" stored as null.
			/// </summary>
			public System.String ExternalDataColumn
			{
				get
				{
					string data = entity.ExternalDataColumn;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExternalDataColumn = null;
					else
						entity.ExternalDataColumn = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// MapToOutlookField uses the boolean text rules.
			/// </summary>
			public System.String MapToOutlookField
			{
				get
				{
					System.Boolean? data = entity.MapToOutlookField;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.MapToOutlookField = null;
					else
						entity.MapToOutlookField = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// OutlookFieldName is kept as text, with "" stored as null.
			/// </summary>
			public System.String OutlookFieldName
			{
				get
				{
					string data = entity.OutlookFieldName;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.OutlookFieldName = null;
					else
						entity.OutlookFieldName = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// AllowMultiSelect uses the boolean text rules.
			/// </summary>
			public System.String AllowMultiSelect
			{
				get
				{
					System.Boolean? data = entity.AllowMultiSelect;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowMultiSelect = null;
					else
						entity.AllowMultiSelect = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// FieldChoicesDependOnDocTypeFieldId parses Guid text and writes through the setter
			/// that clears the matching cache.
			/// </summary>
			public System.String FieldChoicesDependOnDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.FieldChoicesDependOnDocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldChoicesDependOnDocTypeFieldId = null;
					else
						entity.FieldChoicesDependOnDocTypeFieldId = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// HideFieldInUI uses the boolean text rules.
			/// </summary>
			public System.String HideFieldInUI
			{
				get
				{
					System.Boolean? data = entity.HideFieldInUI;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.HideFieldInUI = null;
					else
						entity.HideFieldInUI = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// IntegrationDataSource parses Guid text; invalid text throws FormatException.
			/// </summary>
			public System.String IntegrationDataSource
			{
				get
				{
					System.Guid? data = entity.IntegrationDataSource;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.IntegrationDataSource = null;
					else
						entity.IntegrationDataSource = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// IntegrationDataSourceType parses with Convert.ToInt32, so names rather than numbers
			/// are rejected.
			/// </summary>
			public System.String IntegrationDataSourceType
			{
				get
				{
					System.Int32? data = entity.IntegrationDataSourceType;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.IntegrationDataSourceType = null;
					else
						entity.IntegrationDataSourceType = Convert.ToInt32(value);
				}
			}
			
			/// <summary>
			/// IsLineItem uses the boolean text rules.
			/// </summary>
			public System.String IsLineItem
			{
				get
				{
					System.Boolean? data = entity.IsLineItem;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.IsLineItem = null;
					else
						entity.IsLineItem = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// ChoiceListFromExternalDataSource uses the boolean text rules.
			/// </summary>
			public System.String ChoiceListFromExternalDataSource
			{
				get
				{
					System.Boolean? data = entity.ChoiceListFromExternalDataSource;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ChoiceListFromExternalDataSource = null;
					else
						entity.ChoiceListFromExternalDataSource = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// ChoiceListFromIntegration uses the boolean text rules.
			/// </summary>
			public System.String ChoiceListFromIntegration
			{
				get
				{
					System.Boolean? data = entity.ChoiceListFromIntegration;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ChoiceListFromIntegration = null;
					else
						entity.ChoiceListFromIntegration = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// FiePredictable uses the boolean text rules.
			/// </summary>
			public System.String FiePredictable
			{
				get
				{
					System.Boolean? data = entity.FiePredictable;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.FiePredictable = null;
					else
						entity.FiePredictable = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// FieContextField uses the boolean text rules.
			/// </summary>
			public System.String FieContextField
			{
				get
				{
					System.Boolean? data = entity.FieContextField;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieContextField = null;
					else
						entity.FieContextField = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// BalanceCheckFieldId parses Guid text; "" clears it to null.
			/// </summary>
			public System.String BalanceCheckFieldId
			{
				get
				{
					System.Guid? data = entity.BalanceCheckFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.BalanceCheckFieldId = null;
					else
						entity.BalanceCheckFieldId = new System.Guid(value);
				}
			}
			
			/// <summary>
			/// CheckForQuickBooksDuplicateValue uses the boolean text rules.
			/// </summary>
			public System.String CheckForQuickBooksDuplicateValue
			{
				get
				{
					System.Boolean? data = entity.CheckForQuickBooksDuplicateValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CheckForQuickBooksDuplicateValue = null;
					else
						entity.CheckForQuickBooksDuplicateValue = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// QBFieldMappingVendor goes through the typed property, so the text lands in column
			/// QBFieldMapping_Vendor.
			/// </summary>
			public System.String QBFieldMappingVendor
			{
				get
				{
					string data = entity.QBFieldMappingVendor;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.QBFieldMappingVendor = null;
					else
						entity.QBFieldMappingVendor = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// QBFieldMappingRefNumber is kept as text in column QBFieldMapping_RefNumber.
			/// </summary>
			public System.String QBFieldMappingRefNumber
			{
				get
				{
					string data = entity.QBFieldMappingRefNumber;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.QBFieldMappingRefNumber = null;
					else
						entity.QBFieldMappingRefNumber = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// QBFieldMappingTxnDate is kept as plain text; no date parsing happens on either side.
			/// </summary>
			public System.String QBFieldMappingTxnDate
			{
				get
				{
					string data = entity.QBFieldMappingTxnDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.QBFieldMappingTxnDate = null;
					else
						entity.QBFieldMappingTxnDate = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// QBFieldMappingAmount is kept as plain text; no numeric parsing happens.
			/// </summary>
			public System.String QBFieldMappingAmount
			{
				get
				{
					string data = entity.QBFieldMappingAmount;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.QBFieldMappingAmount = null;
					else
						entity.QBFieldMappingAmount = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// FieLineItemContext uses the boolean text rules.
			/// </summary>
			public System.String FieLineItemContext
			{
				get
				{
					System.Boolean? data = entity.FieLineItemContext;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieLineItemContext = null;
					else
						entity.FieLineItemContext = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// ChoiceListDependencyMode as text: "0" stores 0, "" stores null, and non-numeric text
			/// throws FormatException.
			/// </summary>
			public System.String ChoiceListDependencyMode
			{
				get
				{
					System.Int32? data = entity.ChoiceListDependencyMode;
					return data == null ? System.String.Empty : System.Convert.ToString(data); 
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ChoiceListDependencyMode = null;
					else
						entity.ChoiceListDependencyMode = Convert.ToInt32(value);
				}
			}
			#endregion
		}
		#endregion
	}
}
