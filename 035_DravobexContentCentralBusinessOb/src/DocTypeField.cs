/*
 * Defines part of the doc type field entity: static helpers that turn text and date format enums
 * into mask or pattern strings and back and build sample values for them, constants for special
 * search result columns and their localized headers, loaders by doc type, name, global field link
 * or a locking query, a count of fields and filters that depend on this field's choices, and the
 * defaults a new field starts with. The text and date helpers are paired so that a format chosen
 * as an enum can be stored as a string and read back. Example builders go through those same
 * conversions, so a sample always matches the pattern it describes. AddNew fills every common
 * setting and also starts the related field-choices and current-numeric-value objects.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using System.Collections.Generic;

using System.DirectoryServices.ActiveDirectory;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Web;
using Dravobex.Selmetec.BarVision;
using Dravobex.Selmetec.BarVision.Restoration;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeField : esDocTypeField
	{
		/// <summary>
		/// The character used to delimit multiple values
		/// </summary>
		public const char MultiValueDelimiter = ',';
		/// <summary>
		/// The String used to delimit multiple values or representatoin of MultiValueDelimiter
		/// </summary>
		public const String MultiValueDelimiterString = ",";

		private Dictionary<string, Dictionary<string, SelectiveFieldChoices>> _selectiveFieldChoicesToPersist;
		private WebControlOperations _webControl;
		private DocTypeFieldControlOperations _control;
		/// <summary>
		/// Backing fields for records in other tables that refer to this field; each name gives the
		/// related type and, after "By", the referencing column.
		/// </summary>
		private ApprovalProcessMemberFieldPermissionCollection _ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailCcAddressDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailCcNameDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailSubjectDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailFromAddressDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailDateTimeDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailBodyDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailFromNameDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailToDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailToAddressDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailToNameDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailCcDocTypeFieldId;
		private CaptureJobCollection _CaptureJobCollectionByEmailFromDocTypeFieldId;
		private DocTypeDefaultAdminSearchFieldCollection _DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId;
		private DocTypeDefaultAdminSearchResultFieldCollection _DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId;
		private DocTypeDefaultUserSearchFieldCollection _DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId;
		private DocTypeDefaultUserSearchResultFieldCollection _DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId;
		/// <summary>
		/// These four hold other DocTypeField rows that point back at this one, for example fields
		/// whose choice list depends on it or global field copies linked to it.
		/// </summary>
		private DocTypeFieldCollection _DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId;
		private DocTypeFieldCollection _DocTypeFieldCollectionByGlobalDocTypeFieldId;
		private DocTypeFieldCollection _DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId;
		private DocTypeFieldCollection _DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId;
		private DocTypeFieldChoiceListFilterCollection _DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId;
		private DocTypeFieldChoiceListFilterCollection _DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId;
		/// <summary>
		/// Unlike the collections around them, the current numeric value and field choices are
		/// single related objects, and AddNew starts one of each.
		/// </summary>
		private DocTypeFieldCurrentNumericValue _DocTypeFieldCurrentNumericValue;
		private DocTypeFieldExternalLookupItemCollection _DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId;
		private DocTypeFieldExternalLookupSelectItemCollection _DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId;
		private DocTypeFieldFieldChoices _DocTypeFieldFieldChoices;
		private DocTypeFieldRecognitionZoneCollection _DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId;
		private DocTypeFieldRecognitionZoneConditionCollection _DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId;
		private DocTypeFieldSelectiveFieldChoicesCollection _DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;
		private DocTypeFieldSpentNumericValueCollection _DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId;
		private DocTypeFileBuildItemCollection _DocTypeFileBuildItemCollectionByDocTypeFieldId;
		private DocTypeFolderBuildItemCollection _DocTypeFolderBuildItemCollectionByDocTypeFieldId;
		private DocumentFieldCollection _DocumentFieldCollectionByDocTypeFieldId;
		private ExportDataElementCollection _ExportDataElementCollectionByDocTypeFieldId;
		private ExportDataTemplateCollection _ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend;
		private PacketTemplateCollection _PacketTemplateCollectionByKeyDocTypeFieldId;
		private PacketTemplateCollection _PacketTemplateCollectionByPrimarySortGlobalFieldId;
		private PacketTemplateCollection _PacketTemplateCollectionBySecondarySortGlobalFieldId;
		private PacketTemplateDocTypeCollection _PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId;
		private PostScanDocumentFieldCollection _PostScanDocumentFieldCollectionByDocTypeFieldId;
		private ReportColumnCollection _ReportColumnCollectionByDocTypeFieldId;
		private ReportFilterDocTypeFieldCollection _ReportFilterDocTypeFieldCollectionByDocTypeFieldId;
		private ReportSegmentCollection _ReportSegmentCollectionByDocTypeFieldId;
		private WorkflowActionCollection _WorkflowActionCollectionByDocTypeFieldId;
		private WorkflowActionCollection _WorkflowActionCollectionByDocTypeFieldId2;
		private WorkflowActionCollection _WorkflowActionCollectionByDocTypeFieldId3;
		private WorkflowTriggerCollection _WorkflowTriggerCollectionByDocTypeFieldId;
		private DocTypeFieldQuery query;

		#region Special Case Result Fields

		/// <summary>
		/// Leads the localized header of a special results field, e.g. "*Catalog".
		/// </summary>
		public const string PREFIX_FOR_LOCALIZED_FIELD = "*";
		/// <summary>
		/// Each key is the prefix followed by a fixed English token;
		/// GetSpecialFieldLocalizedFromKey swaps the token for localized text but keeps the prefix.
		/// </summary>
		public const string SpecialResultsFieldCatalog = "*Catalog";
		public const string SpecialResultsFieldDocType = "*DocType";
		public const string SpecialResultsFieldDocName = "*DocName";
		public const string SpecialResultsFieldDocSize = "*DocSize";
		public const string SpecialResultsFieldFriendlyName = "*FriendlyName";
		public const string SpecialResultsFieldHits = "*Hits";
		public const string SpecialResultsFieldRelevance = "*Relevance";

		#endregion

		#region Helper Methods

		/// <summary>
		/// Converts the format of text doc type fields into a String representation
		/// </summary>
		/// <param name="textEnum">The input enum value</param>
		/// <returns>A string representation of the value</returns>
		public static string TextEnum2Format(CatalogTextFieldFormat textEnum)
		{
			// The masks returned here are the exact strings Format2TextEnum matches, so the eight
			// named formats round-trip.
			switch (textEnum)
			{
				case CatalogTextFieldFormat.Phone1:
					return "(###) ###-####";

				case CatalogTextFieldFormat.Phone2:
					return "(###) ###-#### Ext. 99999";

				case CatalogTextFieldFormat.SSN:
					return "###-##-####";

				case CatalogTextFieldFormat.ID1:
					return "###-###-###";

				case CatalogTextFieldFormat.ID2:
					return "##-###-####";

				case CatalogTextFieldFormat.ZipCode1:
					return "#####";

				case CatalogTextFieldFormat.ZipCode2:
					return "#####-9999";

				case CatalogTextFieldFormat.ZipCodeCanada:
					return "L#L #L#";

				// FreeEntry and any value not listed, Custom included, have no fixed mask and give
				// an empty string, which Format2TextEnum reads back as FreeEntry.
				case CatalogTextFieldFormat.FreeEntry:
				default:
					return "";
			}
		}

		/// <summary>
		/// Converts the format of text doc type fields into an enum representation.
		/// </summary>
		/// <param name="format">The input string value</param>
		/// <returns>An enum representation of the value</returns>
		public static CatalogTextFieldFormat Format2TextEnum(string format)
		{
			// Matching is exact and case-sensitive; any non-empty string that is not one of the
			// eight known masks is treated as a custom mask rather than rejected.
			switch (format)
			{
				case "(###) ###-####":
					return CatalogTextFieldFormat.Phone1;
				case "(###) ###-#### Ext. 99999":
					return CatalogTextFieldFormat.Phone2;
				case "###-##-####":
					return CatalogTextFieldFormat.SSN;
				case "###-###-###":
					return CatalogTextFieldFormat.ID1;
				case "##-###-####":
					return CatalogTextFieldFormat.ID2;
				case "#####":
					return CatalogTextFieldFormat.ZipCode1;
				case "#####-9999":
					return CatalogTextFieldFormat.ZipCode2;
				case "L#L #L#":
					return CatalogTextFieldFormat.ZipCodeCanada;
				// A switch on a null string selects this case instead of throwing, so null and
				// empty both mean free entry.
				case null:
				case "" :
					return CatalogTextFieldFormat.FreeEntry;
				default:
					return CatalogTextFieldFormat.Custom;
			}
		}

		/// <summary>
		/// Converts the format of date doc type fields into a String representation.
		/// </summary>
		/// <param name="dateEnum">The input enum value</param>
		/// <returns>A string representation of the value</returns>
		public static string DateEnum2Format(CatalogDateFieldFormat dateEnum)
		{
			// Each value maps to a .NET custom date format string; Mdyyyy_slash and any value not
			// listed share the fallback M/d/yyyy.
			switch (dateEnum)
			{
				case CatalogDateFieldFormat.MMddyyyy_slash:
					return "MM/dd/yyyy";

				case CatalogDateFieldFormat.Mdyy_slash:
					return "M/d/yy";

				case CatalogDateFieldFormat.MMddyy_slash:
					return "MM/dd/yy";

				case CatalogDateFieldFormat.yyyyMd_slash:
					return "yyyy/M/d";

				case CatalogDateFieldFormat.yyyyMMdd_slash:
					return "yyyy/MM/dd";

				case CatalogDateFieldFormat.yyMd_slash:
					return "yy/M/d";

				case CatalogDateFieldFormat.yyMMdd_slash:
					return "yy/MM/dd";

				case CatalogDateFieldFormat.dMyyyy_slash:
					return "d/M/yyyy";

				case CatalogDateFieldFormat.ddMMyyyy_slash:
					return "dd/MM/yyyy";

				case CatalogDateFieldFormat.dMyy_slash:
					return "d/M/yy";

				case CatalogDateFieldFormat.ddMMyy_slash:
					return "dd/MM/yy";

				case CatalogDateFieldFormat.Mdyyyy_dash:
					return "M-d-yyyy";

				case CatalogDateFieldFormat.MMddyyyy_dash:
					return "MM-dd-yyyy";

				case CatalogDateFieldFormat.Mdyy_dash:
					return "M-d-yy";

				case CatalogDateFieldFormat.MMddyy_dash:
					return "MM-dd-yy";

				case CatalogDateFieldFormat.yyyyMd_dash:
					return "yyyy-M-d";

				case CatalogDateFieldFormat.yyyyMMdd_dash:
					return "yyyy-MM-dd";

				case CatalogDateFieldFormat.yyMd_dash:
					return "yy-M-d";

				case CatalogDateFieldFormat.yyMMdd_dash:
					return "yy-MM-dd";

				case CatalogDateFieldFormat.dMyyyy_dash:
					return "d-M-yyyy";

				case CatalogDateFieldFormat.ddMMyyyy_dash:
					return "dd-MM-yyyy";

				case CatalogDateFieldFormat.dMyy_dash:
					return "d-M-yy";

				case CatalogDateFieldFormat.ddMMyy_dash:
					return "dd-MM-yy";

				case CatalogDateFieldFormat.Mdyyyy_slash:
				default:
					return "M/d/yyyy";
			}
		}
		/// <summary>
		/// Converts the format of date doc type fields into an enum representation.
		/// </summary>
		/// <param name="format">The input string value</param>
		/// <returns>An enum representation of the value</returns>
		public static CatalogDateFieldFormat Format2DateEnum(string format)
		{
			// Inverse of DateEnum2Format for all 24 strings it returns. Any other input, including
			// null, empty or a differently cased pattern, falls back to Mdyyyy_slash, so an
			// unknown format is never reported as such.
			switch (format)
			{
				case "MM/dd/yyyy":
					return CatalogDateFieldFormat.MMddyyyy_slash;

				case "M/d/yy":
					return CatalogDateFieldFormat.Mdyy_slash;

				case "MM/dd/yy":
					return CatalogDateFieldFormat.MMddyy_slash;

				case "yyyy/M/d":
					return CatalogDateFieldFormat.yyyyMd_slash;

				case "yyyy/MM/dd":
					return CatalogDateFieldFormat.yyyyMMdd_slash;

				case "yy/M/d":
					return CatalogDateFieldFormat.yyMd_slash;

				case "yy/MM/dd":
					return CatalogDateFieldFormat.yyMMdd_slash;

				case "d/M/yyyy":
					return CatalogDateFieldFormat.dMyyyy_slash;

				case "dd/MM/yyyy":
					return CatalogDateFieldFormat.ddMMyyyy_slash;

				case "d/M/yy":
					return CatalogDateFieldFormat.dMyy_slash;

				case "dd/MM/yy":
					return CatalogDateFieldFormat.ddMMyy_slash;

				case "M-d-yyyy":
					return CatalogDateFieldFormat.Mdyyyy_dash;

				case "MM-dd-yyyy":
					return CatalogDateFieldFormat.MMddyyyy_dash;

				case "M-d-yy":
					return CatalogDateFieldFormat.Mdyy_dash;

				case "MM-dd-yy":
					return CatalogDateFieldFormat.MMddyy_dash;

				case "yyyy-M-d":
					return CatalogDateFieldFormat.yyyyMd_dash;

				case "yyyy-MM-dd":
					return CatalogDateFieldFormat.yyyyMMdd_dash;

				case "yy-M-d":
					return CatalogDateFieldFormat.yyMd_dash;

				case "yy-MM-dd":
					return CatalogDateFieldFormat.yyMMdd_dash;

				case "d-M-yyyy":
					return CatalogDateFieldFormat.dMyyyy_dash;

				case "dd-MM-yyyy":
					return CatalogDateFieldFormat.ddMMyyyy_dash;

				case "d-M-yy":
					return CatalogDateFieldFormat.dMyy_dash;

				case "dd-MM-yy":
					return CatalogDateFieldFormat.ddMMyy_dash;

				case "M/d/yyyy":
				default:
					return CatalogDateFieldFormat.Mdyyyy_slash;
			}
		}
		/// <summary>
		/// Converts the format of text doc type fields into a String representation of how the format might look like.
		/// </summary>
		/// <param name="textEnum">The input enum value</param>
		/// <returns>A string representation that looks like the format it describes.</returns>
		public static string TextFormatExample(CatalogTextFieldFormat textEnum)
		{
			// Custom has no fixed mask, so its example is a localized resource text instead of a
			// sample value; the other samples follow the masks from TextEnum2Format, e.g. SSN
			// gives 123-45-6789.
			switch (textEnum)
			{
				case CatalogTextFieldFormat.Custom:
					return LocalizedResources.SR_DocTypeField_TextFormatExample_Custom;
				case CatalogTextFieldFormat.Phone1:
					return "(212) 555-5555";

				case CatalogTextFieldFormat.Phone2:
					return "(212) 555-5555 Ext. 12345";

				case CatalogTextFieldFormat.SSN:
					return "123-45-6789";

				case CatalogTextFieldFormat.ID1:
					return "123-456-789";

				case CatalogTextFieldFormat.ID2:
					return "12-345-6789";

				case CatalogTextFieldFormat.ZipCode1:
					return "12345";

				case CatalogTextFieldFormat.ZipCode2:
					return "12345-0000";

				case CatalogTextFieldFormat.ZipCodeCanada:
					return "K0K 2T0";

				case CatalogTextFieldFormat.FreeEntry:
				default:
					return "Abc 123";
			}
		}

		/// <summary>
		/// Converts the format of text doc type fields into a Catalog.TextFormatType.
		/// </summary>
		/// <param name="textFormat">The input string format</param>
		/// <returns>A string representation that looks like the format it describes.</returns>
		public static string TextFormatExample(string textFormat)
		{
			// textFormat must not be null, since Length is read directly. An empty string gives
			// the FreeEntry sample "Abc 123", while an unknown non-empty mask becomes Custom and
			// shows the localized text.
			if (textFormat.Length > 0)
			{
				CatalogTextFieldFormat textType = DocTypeField.Format2TextEnum(textFormat);
				return TextFormatExample(textType);
			}

			return TextFormatExample(CatalogTextFieldFormat.FreeEntry);
		}

		/// <summary>
		/// Converts the format of date doc type fields into a String representation of how the format might look like.
		/// </summary>
		/// <param name="dateEnum">The input enum value</param>
		/// <returns>A string representation that looks like the format it describes.</returns>
		public static string DateFormatExample(CatalogDateFieldFormat dateEnum)
		{
			// The same date, 19 April 2004, is used for every pattern; a day above 12 keeps day
			// and month apart in the result, e.g. dd/MM/yyyy gives 19/04/2004 and M-d-yy gives
			// 4-19-04.
			DateTime sample = new DateTime(2004, 4, 19);

			// Every branch formats with the same enum it matched, so the result equals
			// sample.ToString(DateEnum2Format(dateEnum)). In .NET a '/' in a custom format is the
			// current culture's date separator, so slash patterns can show another separator under
			// other cultures, while '-' is written literally.
			switch (dateEnum)
			{
				case CatalogDateFieldFormat.MMddyyyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_slash));

				case CatalogDateFieldFormat.Mdyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.Mdyy_slash));

				case CatalogDateFieldFormat.MMddyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.MMddyy_slash));

				case CatalogDateFieldFormat.yyyyMd_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyyyMd_slash));

				case CatalogDateFieldFormat.yyyyMMdd_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyyyMMdd_slash));

				case CatalogDateFieldFormat.yyMd_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyMd_slash));

				case CatalogDateFieldFormat.yyMMdd_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyMMdd_slash));

				case CatalogDateFieldFormat.dMyyyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.dMyyyy_slash));

				case CatalogDateFieldFormat.ddMMyyyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_slash));

				case CatalogDateFieldFormat.dMyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.dMyy_slash));

				case CatalogDateFieldFormat.ddMMyy_slash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.ddMMyy_slash));

				case CatalogDateFieldFormat.Mdyyyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.Mdyyyy_dash));

				case CatalogDateFieldFormat.MMddyyyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_dash));

				case CatalogDateFieldFormat.Mdyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.Mdyy_dash));

				case CatalogDateFieldFormat.MMddyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.MMddyy_dash));

				case CatalogDateFieldFormat.yyyyMd_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyyyMd_dash));

				case CatalogDateFieldFormat.yyyyMMdd_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyyyMMdd_dash));

				case CatalogDateFieldFormat.yyMd_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyMd_dash));

				case CatalogDateFieldFormat.yyMMdd_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.yyMMdd_dash));

				case CatalogDateFieldFormat.dMyyyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.dMyyyy_dash));

				case CatalogDateFieldFormat.ddMMyyyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_dash));

				case CatalogDateFieldFormat.dMyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.dMyy_dash));

				case CatalogDateFieldFormat.ddMMyy_dash:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.ddMMyy_dash));

				case CatalogDateFieldFormat.Mdyyyy_slash:
				default:
					return sample.ToString(DateEnum2Format(CatalogDateFieldFormat.Mdyyyy_slash));
			}
		}

		/// <summary>
		/// Converts the format of date doc type fields into a Catalog.DateFormatType.
		/// </summary>
		/// <param name="dateFormat">The input string format</param>
		/// <returns>A string representation that looks like the format it describes.</returns>
		public static string DateFormatExample(string dateFormat)
		{
			// dateFormat must not be null. Empty input and any unrecognized pattern both end up as
			// the M/d/yyyy example, which is 4/19/2004 under a culture whose date separator is
			// '/'.
			if (dateFormat.Length > 0)
			{
				CatalogDateFieldFormat dateType = DocTypeField.Format2DateEnum(dateFormat);
				return DateFormatExample(dateType);
			}

			return DateFormatExample(CatalogDateFieldFormat.Mdyyyy_slash);
		}

		/// <summary>
		/// Returns an example of the format of the doc type field.
		/// </summary>
		public static string NumericFormatExample(DocTypeField dtf)
		{
            //Get the fake integer number
            var fakePrefix = "1234";
            // The decimal digits are cut from this eight-digit pool, so DecimalLength must lie
            // between 0 and 8 or Substring throws.
            var postfix = "12345678";
            var fakeNumberStr = "";

            postfix = postfix.Substring(0, (int)dtf.DecimalLength);
            if (dtf.DecimalLength > 0)
            {
                // With zero fill the last shown decimal becomes 0, e.g. DecimalLength 3 turns 123
                // into 120 and DecimalLength 1 gives just 0. ZeroFillDecimal is read through
                // Value, so it must be set whenever DecimalLength is positive.
                if (dtf.ZeroFillDecimal.Value)
                {
                    postfix = postfix.Substring(0, (int)dtf.DecimalLength - 1) + "0";
                }
            }

            // No decimal point is written when there are no decimals, so DecimalLength 0 yields
            // 1234 alone.
            if(dtf.DecimalLength > 0)
            {
                fakeNumberStr = fakePrefix + "." + postfix;
            }
            else
            {
                fakeNumberStr = fakePrefix;
            }     

			// The integer part is always the four digits of fakePrefix, so one separator after the
			// first digit is enough: 1234.120 becomes 1,234.120. Both the separator and the
			// decimal point are fixed characters, not taken from a culture, and
			// UseNumberGroupSeparator must be set because Value is read.
			if (dtf.UseNumberGroupSeparator.Value)
            {
                fakeNumberStr = fakeNumberStr.Insert(1, ",");
            }

            return fakeNumberStr;
		}

		#endregion

		/// <summary>
		/// Loads the row with the given Id through a raw SQL Server query whose UPDLOCK and
		/// HOLDLOCK hints keep that row locked until the surrounding transaction ends, so other
		/// callers doing the same wait; the table name comes from es.Source and the id is passed as
		/// a parameter.
		/// </summary>
		internal bool LoadForChoiceUpdate(Guid id)
		{
			string formatQuery =
				string.Format("SELECT * FROM [{0}] WITH (UPDLOCK, HOLDLOCK) WHERE [{1}] = @fieldId",
					this.es.Source, DocTypeFieldMetadata.ColumnNames.Id);
			esParameters queryParams = new esParameters();
			queryParams.Add("fieldId", id);
			return this.Load(esQueryType.Text, formatQuery, queryParams);
		}

		/// <summary>
		/// Maps one of the special results keys to its display form, the prefix plus localized
		/// text. Unknown keys, including null, fall to the default and return null.
		/// </summary>
		public static string GetSpecialFieldLocalizedFromKey(string specialFieldKey)
		{
			switch (specialFieldKey)
			{
				case SpecialResultsFieldCatalog:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_Catalog;

				case SpecialResultsFieldDocType:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocType;

				case SpecialResultsFieldDocName:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocName;

				case SpecialResultsFieldDocSize:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocSize;

				case SpecialResultsFieldFriendlyName:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_FriendlyName;

				case SpecialResultsFieldHits:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_Hits;

				case SpecialResultsFieldRelevance:
					return "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_Relevance;

				default:
					return null;
			}
		}

		public static string GetSpecialFieldKeyFromLocalized(string specialFieldLocalized)
		{
			string ret = null;

			// Any stops at the first key whose localized form matches exactly under the invariant
			// culture; the inner delegate stores that key in ret as a side effect and returns true
			// to end the scan. If nothing matches, ret stays null.
			SpecialResultsFields.Any(
				x => string.Compare(GetSpecialFieldLocalizedFromKey(x), specialFieldLocalized, StringComparison.InvariantCulture) == 0
					? ((Func<bool>) (() =>
					{
						ret = x;
						return true;
					}))()
					: false);

			return ret;
		}


		
		/// <summary>
		/// A null docTypeId means the name is looked up among global fields; otherwise the name
		/// must match within that doc type. The result is whatever Load reports about finding a
		/// row.
		/// </summary>
		public bool LoadByDocTypeAndName(Guid? docTypeId, string fieldName)
		{
			if (docTypeId == null)
			{
				return LoadGlobalField(fieldName);
			}
			DocTypeFieldQuery q = this.Query;
			q.Where(q.DocTypeId == (Guid)docTypeId && q.Name == fieldName);
			return q.Load();
		}

		/// <summary>
		/// Global fields are the rows whose DocTypeId is null.
		/// </summary>
		public bool LoadGlobalField(string fieldName)
		{
			DocTypeFieldQuery q = this.Query;
			q.Where(q.DocTypeId.IsNull() && q.Name == fieldName);
			return q.Load();
		}

		/// <summary>
		/// Finds the copy of a global field inside one doc type: the row of that doc type whose
		/// GlobalDocTypeFieldId points at the given global field.
		/// </summary>
		public bool LoadByGlobalField(Guid docTypeId, Guid globalDocTypeFieldId)
		{
			DocTypeFieldQuery q = this.Query;
			q.Where(q.And(q.DocTypeId.Equal(docTypeId), q.GlobalDocTypeFieldId.Equal(globalDocTypeFieldId)));
			return q.Load();
		}
		public int GetCountOfFieldsDependentOnFieldChoices()
		{
				DocTypeField df = new DocTypeField();
				DocTypeFieldQuery dtFieldQ = df.Query;

				// Id must be set, since it is cast directly. When this field is linked to a global
				// field, dependents are looked up by the global field's Id instead of its own.
				Guid myFieldId = (Guid) this.Id;
				if (GlobalDocTypeFieldId != null)
					myFieldId = (Guid) GlobalDocTypeFieldId;
				
				dtFieldQ.Where(dtFieldQ.FieldChoicesDependOnDocTypeFieldId == myFieldId);

				// CountAll turns the query into a count, so ExecuteScalar returns the number of
				// matching rows rather than a row value.
				dtFieldQ.es.CountAll = true;


				int dtFieldCount = (int)dtFieldQ.ExecuteScalar();

				DocTypeFieldChoiceListFilter dtFieldChoiceListFilterNew = new DocTypeFieldChoiceListFilter();

				DocTypeFieldChoiceListFilterQuery docTypeFieldChoiceListFilterQ = dtFieldChoiceListFilterNew.Query;

				// Only filters whose Type is the literal "Field" and whose source is this field
				// are counted; other filter types are ignored here.
				docTypeFieldChoiceListFilterQ.Where(docTypeFieldChoiceListFilterQ.SourceDocTypeFieldId == myFieldId && docTypeFieldChoiceListFilterQ.Type == "Field");

				docTypeFieldChoiceListFilterQ.es.CountAll = true;


				int count2 = (int)docTypeFieldChoiceListFilterQ.ExecuteScalar();

				// Sum of both kinds of dependents, e.g. 2 dependent fields and 1 filter give 3;
				// zero means no other field or filter relies on this field's choices.
				return dtFieldCount + count2;
		}
		public override void AddNew()
		{
			// base.AddNew must run first so the new row exists before any property below is
			// assigned.
			base.AddNew();

			// Type-specific settings are reset first, then the common defaults follow; with no
			// DocTypeId and no global link, the new field matches what LoadGlobalField looks for
			// until a doc type is assigned.
			this.SetTypeSpecificPropertiesToDefault();
			this.DocTypeId = null;
			this.GlobalDocTypeFieldId = null;

			this.RequiredEntryDependsOnDocTypeFieldId = null;
			this.RequiredEntryDependsOnValue = null;
			this.Name = "";
			this.DisplayName = "";
			// Apart from free-text search input, entry lists, printing and sorted field choices,
			// every flag set in this method starts false, and the name, display name and default
			// value start empty.
			this.CheckForDuplicateValue = false;
			this.DuplicateValueDependsOnDocTypeFieldId = null;
			this.RequireUniqueValue = false;
			this.UseFreeTextSearchInput = true;
			this.UseEntryList = true;
			this.AllowMultiSelect = false;
			this.AllowNewEntry = false;
			this.AddNewEntry = false;
			this.RequiredEntry = false;
			this.PrintEntry = true;
			this.TemplateField = false;
			this.TemplateFieldOrder = 0;
			this.DefaultEntryValue = "";
			this.KeepFieldChoicesSorted = true;
			this.AutoIncrement = false;
			this.StartValue = null;
			this.AllowIncrementOverride = false;
			this.HideFieldInUI = false;
            // The related field-choices and current-numeric-value objects get a new row too, so
            // each new field is paired with one of each from the start.
            this.DocTypeFieldFieldChoices.AddNew();
            this.DocTypeFieldCurrentNumericValue.AddNew();
            this.IsLineItem = false;
			this.ChoiceListFromExternalDataSource = false;
			this.ChoiceListFromIntegration = false;
		}

	}
}
