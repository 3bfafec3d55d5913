/*
 * Supplies the typed column handles that a derived dynamic query uses to build conditions over one
 * table described by DocTypeFieldMetadata. Meta gives the base esDynamicQuery that metadata. Each
 * property pairs this query with one column name from DocTypeFieldMetadata.ColumnNames and a fixed
 * esSystemType. The class holds no state of its own: every property read builds a fresh
 * esQueryItem, so two reads of the same property give separate objects that name the same column.
 * The class is abstract, so callers work through a concrete subclass.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The attribute allows runtime serialization of a query object; this class declares no fields,
	/// so only base esDynamicQuery state is involved.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFieldQuery : esDynamicQuery
	{
		/// <summary>
		/// The base query takes its metadata from here. The column names used by every property
		/// below come from the same DocTypeFieldMetadata class, so the two must stay in step when a
		/// column is renamed or removed.
		/// </summary>
		override protected IMetadata Meta
		{
			// DocTypeFieldMetadata.Meta() is called on every read and its result is not cached
			// here; whatever that method returns is what the base query sees.
			get { return DocTypeFieldMetadata.Meta(); }
		}

		#region Yes Members
		/// <summary>
		/// Every property follows one pattern: new esQueryItem(this, column name, type). Passing
		/// this ties the item back to the query that created it.
		/// </summary>
		public esQueryItem Id
		{
			// Id and every other property ending in Id are declared with esSystemType.Guid.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		public esQueryItem Name
		{
			// Name and the other String columns get no length limit from this class; Length
			// further down is a separate column, not a constraint applied here.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.Name, esSystemType.String); }
		}

		public esQueryItem DisplayName
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DisplayName, esSystemType.String); }
		}

		public esQueryItem DataType
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DataType, esSystemType.String); }
		}

		public esQueryItem Format
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.Format, esSystemType.String); }
		}

		public esQueryItem Length
		{
			// Length, MultiLineTextHeight, DecimalLength, TemplateFieldOrder,
			// IntegrationDataSourceType and ChoiceListDependencyMode are the Int32 columns;
			// StartValue is the one Int64 column.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.Length, esSystemType.Int32); }
		}

		public esQueryItem MultiLineText
		{
			// The flag columns, starting with MultiLineText, are all declared
			// esSystemType.Boolean. The declared type here is the only type information this class
			// records for a column.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.MultiLineText, esSystemType.Boolean); }
		}

		public esQueryItem MultiLineTextHeight
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.MultiLineTextHeight, esSystemType.Int32); }
		}

		public esQueryItem MultiLineTextWrap
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.MultiLineTextWrap, esSystemType.Boolean); }
		}

		public esQueryItem UseNumberGroupSeparator
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.UseNumberGroupSeparator, esSystemType.Boolean); }
		}

		public esQueryItem DecimalLength
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DecimalLength, esSystemType.Int32); }
		}

		public esQueryItem ZeroFillDecimal
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ZeroFillDecimal, esSystemType.Boolean); }
		}

		public esQueryItem AutoCaptureDate
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AutoCaptureDate, esSystemType.Boolean); }
		}

		public esQueryItem UseFreeTextSearchInput
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.UseFreeTextSearchInput, esSystemType.Boolean); }
		}

		public esQueryItem UseEntryList
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.UseEntryList, esSystemType.Boolean); }
		}

		public esQueryItem AllowNewEntry
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AllowNewEntry, esSystemType.Boolean); }
		}

		public esQueryItem AddNewEntry
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AddNewEntry, esSystemType.Boolean); }
		}

		public esQueryItem RequiredEntry
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RequiredEntry, esSystemType.Boolean); }
		}

		public esQueryItem PrintEntry
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.PrintEntry, esSystemType.Boolean); }
		}

		public esQueryItem TemplateField
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.TemplateField, esSystemType.Boolean); }
		}

		public esQueryItem TemplateFieldOrder
		{
			// TemplateFieldOrder is an Int32 column; this class imposes no ordering or uniqueness
			// on its values.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.TemplateFieldOrder, esSystemType.Int32); }
		}

		public esQueryItem DefaultEntryValue
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DefaultEntryValue, esSystemType.String); }
		}

		public esQueryItem DefaultCurrentDate
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DefaultCurrentDate, esSystemType.Boolean); }
		}

		public esQueryItem KeepFieldChoicesSorted
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.KeepFieldChoicesSorted, esSystemType.Boolean); }
		}

		public esQueryItem UseCustomMask
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.UseCustomMask, esSystemType.Boolean); }
		}

		public esQueryItem LeftPad
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.LeftPad, esSystemType.Boolean); }
		}

		public esQueryItem LeftPadChar
		{
			// LeftPadChar and RightPadChar are declared as String, so nothing here limits them to
			// a single character.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.LeftPadChar, esSystemType.String); }
		}

		public esQueryItem RightPad
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RightPad, esSystemType.Boolean); }
		}

		public esQueryItem RightPadChar
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RightPadChar, esSystemType.String); }
		}

		public esQueryItem DocTypeId
		{
			// DocTypeId, GlobalDocTypeFieldId and the DependsOn...Id columns are Guid columns, the
			// same type as Id.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}

		public esQueryItem GlobalDocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, esSystemType.Guid); }
		}

		public esQueryItem RequiredEntryDependsOnDocTypeFieldId
		{
			// This Guid column is paired by name with the String column
			// RequiredEntryDependsOnValue. This class only exposes both for querying and applies
			// no rule linking them.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RequiredEntryDependsOnDocTypeFieldId, esSystemType.Guid); }
		}

		public esQueryItem RequiredEntryDependsOnValue
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RequiredEntryDependsOnValue, esSystemType.String); }
		}

		public esQueryItem CheckForDuplicateValue
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.CheckForDuplicateValue, esSystemType.Boolean); }
		}

		public esQueryItem AutoIncrement
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AutoIncrement, esSystemType.Boolean); }
		}

		public esQueryItem StartValue
		{
			// StartValue is declared Int64, wider than the Int32 numeric columns, so values beyond
			// the Int32 range fit its declared type.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.StartValue, esSystemType.Int64); }
		}

		public esQueryItem AllowIncrementOverride
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AllowIncrementOverride, esSystemType.Boolean); }
		}

		public esQueryItem RequireUniqueValue
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.RequireUniqueValue, esSystemType.Boolean); }
		}

		public esQueryItem DuplicateValueDependsOnDocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.DuplicateValueDependsOnDocTypeFieldId, esSystemType.Guid); }
		}

		public esQueryItem ExternalDataSource
		{
			// ExternalDataSource and IntegrationDataSource are Guid columns, while
			// ExternalDataTable and ExternalDataColumn are plain strings.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ExternalDataSource, esSystemType.Guid); }
		}

		public esQueryItem ExternalDataTable
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ExternalDataTable, esSystemType.String); }
		}

		public esQueryItem ExternalDataColumn
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ExternalDataColumn, esSystemType.String); }
		}

		public esQueryItem MapToOutlookField
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.MapToOutlookField, esSystemType.Boolean); }
		}

		public esQueryItem OutlookFieldName
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.OutlookFieldName, esSystemType.String); }
		}

		public esQueryItem AllowMultiSelect
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.AllowMultiSelect, esSystemType.Boolean); }
		}

		public esQueryItem FieldChoicesDependOnDocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.FieldChoicesDependOnDocTypeFieldId, esSystemType.Guid); }
		}

		public esQueryItem HideFieldInUI
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.HideFieldInUI, esSystemType.Boolean); }
		}

		public esQueryItem IntegrationDataSource
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.IntegrationDataSource, esSystemType.Guid); }
		}

		public esQueryItem IntegrationDataSourceType
		{
			// IntegrationDataSourceType is an Int32 column; this class gives its numbers no
			// meaning.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.IntegrationDataSourceType, esSystemType.Int32); }
		}

		public esQueryItem IsLineItem
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.IsLineItem, esSystemType.Boolean); }
		}

		public esQueryItem ChoiceListFromExternalDataSource
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ChoiceListFromExternalDataSource, esSystemType.Boolean); }
		}

		public esQueryItem ChoiceListFromIntegration
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ChoiceListFromIntegration, esSystemType.Boolean); }
		}

		public esQueryItem FiePredictable
		{
			// FiePredictable, FieContextField and FieLineItemContext are Boolean columns. Like the
			// rest, they only name and type a column for the query.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.FiePredictable, esSystemType.Boolean); }
		}

		public esQueryItem FieContextField
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.FieContextField, esSystemType.Boolean); }
		}

		public esQueryItem BalanceCheckFieldId
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.BalanceCheckFieldId, esSystemType.Guid); }
		}

		public esQueryItem CheckForQuickBooksDuplicateValue
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.CheckForQuickBooksDuplicateValue, esSystemType.Boolean); }
		}

		public esQueryItem QBFieldMappingVendor
		{
			// All four QBFieldMapping properties are declared with esSystemType.String, even where
			// the name points at a date or an amount. This class converts nothing.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.QBFieldMappingVendor, esSystemType.String); }
		}

		public esQueryItem QBFieldMappingRefNumber
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.QBFieldMappingRefNumber, esSystemType.String); }
		}

		public esQueryItem QBFieldMappingTxnDate
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.QBFieldMappingTxnDate, esSystemType.String); }
		}

		public esQueryItem QBFieldMappingAmount
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.QBFieldMappingAmount, esSystemType.String); }
		}

		public esQueryItem FieLineItemContext
		{
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.FieLineItemContext, esSystemType.Boolean); }
		}

		public esQueryItem ChoiceListDependencyMode
		{
			// This is the last accessor. A new column needs a matching ColumnNames entry in
			// DocTypeFieldMetadata and one more property in the same pattern here.
			get { return new esQueryItem(this, DocTypeFieldMetadata.ColumnNames.ChoiceListDependencyMode, esSystemType.Int32); }
		}
		#endregion
		
	}
}
