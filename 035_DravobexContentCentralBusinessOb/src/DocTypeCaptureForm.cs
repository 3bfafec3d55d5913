/*
 * Manages the stored capture-form definition for a document type, together with the PDF work built
 * around it. As an entity it loads, saves and deletes the form row. It lazily loads the template
 * bytes, the capture sessions and the parent document type, and writes a disk copy of the template
 * after each save that is not a delete. Its static side works on PDF or XFA templates through
 * PDF4NET. ProcessForm disarms a template's submit button. TryGetCaptureFormStream points a submit
 * button at a fresh session's upload URL. The two upload handlers turn a posted FDF, PDF, XDP or
 * XML payload into field values plus a document stream. UpdateCaptureFormFields writes values back
 * into a stored file inside a transaction, retrying on file locks.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects.Properties;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using GdPicture14;

using Dravobex.NetExt;
using Dravobex.NetExt.IO;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Actions;
using O2S.Components.PDF4NET.Annotations;
using O2S.Components.PDF4NET.Forms;
using O2S.Components.PDF4NET.Forms.XFA;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// This class represents the 'DocTypeCaptureForm' table.
	/// </summary>
	[Serializable]
	public class DocTypeCaptureForm : esDocTypeCaptureForm
	{
		/// <summary>
		/// Assigned to the SerialNumber of most PDFDocument instances this class opens, before
		/// their fields are read or the document is saved.
		/// </summary>
		private const String Pdf4NetSerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

		/// <summary>
		/// Cache for the lazily loaded child sessions, filled on first access to
		/// CaptureFormSessionCollectionByDocTypeCaptureFormId and cleared only by assigning null to
		/// that property.
		/// </summary>
		private CaptureFormSessionCollection _CaptureFormSessionCollectionByDocTypeCaptureFormId;

		/// <summary>
		/// Cache for the one-to-one row that holds the template bytes (ItemData); the
		/// template-reading methods all go through the DocTypeCaptureFormData property that fills
		/// it.
		/// </summary>
		private DocTypeCaptureFormData _DocTypeCaptureFormData;

		/// <summary>
		/// Shared by Query and GetDynamicQuery so both return the same query object until
		/// QueryReset or Load(query) replaces it.
		/// </summary>
		private DocTypeCaptureFormQuery query;

		/// <summary>
		/// Stored in the ExpirationInterval column as the member name and read back
		/// case-insensitively by ExpirationIntervalEnum; the attributes name the singular and
		/// plural resource strings used to display each unit.
		/// </summary>
		public enum ExpirationIntervalType
		{
			[EnumLocalization( "SR_DocTypeCaptureForm_ExpirationIntervalType_Minute",
				"SR_DocTypeCaptureForm_ExpirationIntervalType_MinutePlural")]
			Minute,
			[EnumLocalization( "SR_DocTypeCaptureForm_ExpirationIntervalType_Hour",
				"SR_DocTypeCaptureForm_ExpirationIntervalType_HourPlural")]
			Hour,
			[EnumLocalization( "SR_DocTypeCaptureForm_ExpirationIntervalType_Day",
				"SR_DocTypeCaptureForm_ExpirationIntervalType_DayPlural")]
			Day
		};

		/// <summary>
		/// Stored as its integer value in RegenerateFromTemplateMode; the getter maps unknown or
		/// missing numbers to Always.
		/// </summary>
		public enum RegenerateFromTemplateModeType
		{
			Always,
			UntilSigned,
			Never
		}

		/// <summary>
		/// Override the AddNew method so we can set the default values
		/// in our object.  These default values are set _after_ the
		/// default values that are created automatically by EntitySpaces.
		/// </summary>
		public override void AddNew()
		{
			// The base call creates the row and its generated defaults first, so the assignments
			// below override them.
			base.AddNew();

			// Set our default values for this object
			AllowFieldUpdatesFromDocuments = false;
			AllowSubmitRevisions = false;
			AllowSubmissionByEmailRecipients = false;
			IsDynamicSubmitOnlyForm = false;
			IsLegacy = false;
			Description = "";
			Enabled = false;
			FormTypeEnum = CaptureFormType.Pdf;
			Name = "";
			SubmitButtonName = "";
			SubmitButtonVisibilityEnum = VisibilityType.Ignored;
			// The default lifetime is 12 hours: multiplier 12 combined with the Hour interval set
			// on the next line.
			ExpirationMultiplier = 12;
			ExpirationIntervalEnum = ExpirationIntervalType.Hour;
			AllowRevisionsByAnnotationsOnly = false;
			MinimumAnnotations = 1;
			SupportAnnotationField = false;
			SupportSignatureField = false;
			IgnoreSignatureFieldOnCreate = false;
			// Stored as 0 through the enum setter; a row that never set this column also reads
			// back as Always.
			RegenerateFromTemplateModeEnum = RegenerateFromTemplateModeType.Always;
		}

		/// <summary>
		/// Override Save() in order to handle deletion manually
		/// </summary>
		public override void Save()
		{
			// Deletion is handled by hand so the child sessions go before the form row that they
			// reference.
			bool deleted = false;
			if( es.RowState == DataRowState.Deleted ) {
				deleted = true;
				// The pending delete is undone first so the entity is usable again while its
				// session collection is loaded, marked deleted and saved; MarkAsDeleted then
				// re-applies the delete for base.Save.
				RejectChanges();
				CaptureFormSessionCollectionByDocTypeCaptureFormId.MarkAllAsDeleted();
				CaptureFormSessionCollectionByDocTypeCaptureFormId.Save();
				MarkAsDeleted();
			}
			// For a deleted form this removes the row. Otherwise it inserts or updates it, along
			// with the pre- and post-save related objects registered by the navigation properties.
			base.Save();

			// A deleted form gets no disk copy, because its template data is no longer meant to
			// exist.
			if( !deleted ) {
				// save a copy of the template to disk
				SaveCopyOfTemplateToDisk();
			}
		}

		/// <summary>
		/// Writes the template bytes to &lt;CaptureFormTemplates&gt;/&lt;catalog&gt;/&lt;doc
		/// type&gt;/&lt;Name&gt;.pdf, replacing invalid path and file-name characters with "_". For
		/// example, catalog "HR", doc type "Leave" and form name "Request" give
		/// ...\HR\Leave\Request.pdf, and an existing file is overwritten. Any failure is logged,
		/// not thrown, so a save never fails because of the disk copy.
		/// </summary>
		public void SaveCopyOfTemplateToDisk()
		{
			try {
				// Runs only when IsDynamicSubmitOnlyForm is set and false, and only when template
				// bytes exist. Dynamic submit-only forms and forms with an empty template are
				// never written.
				if( IsDynamicSubmitOnlyForm.HasValue ) {
					if( !IsDynamicSubmitOnlyForm.Value ) {
						if( DocTypeCaptureFormData.ItemData.Length > 0 ) {
							string captureFormTemplatesPath =
								new XmlKeyedSection.SystemFolders().CaptureFormTemplates;
							string docTypeName = UpToDocTypeByDocTypeId.Name;
							string catalogName = UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
							// Invalid characters are substituted after the folder parts are
							// joined, so a bad character in the catalog or doc-type name becomes
							// "_" instead of creating a stray path.
							string subpath =
								PathUtility.SubstituteInvalidPathChars(
								Path.Combine( captureFormTemplatesPath, catalogName + Path.DirectorySeparatorChar + docTypeName ), "_" );
							if( !Directory.Exists( subpath ) ) {
								Directory.CreateDirectory( subpath );
							}
							// Only the file name goes through the file-name substitution;
							// NameAsFilename adds the .pdf extension.
							string templateName = PathUtility.SubstituteInvalidFileNameChars( NameAsFilename, "_" );
							string templatePath = Path.Combine( subpath, templateName );
							File.WriteAllBytes( templatePath, DocTypeCaptureFormData.ItemData );
						}
					}
				}
			} catch( Exception error ) {
				// Logs under the "PDF" category with the form Id; the exception message is part of
				// the logged text.
				LogHelper.Log( String.Format( "Cannot save copy of capture-form template {0}. " +
					error.Message, Id.Value), TraceEventType.Error, "PDF" );
			}
		}

		/// <summary>
		/// Both conditions are added to the shared Query, so a row must match the name exactly and
		/// belong to the document type. Returns true when a row was loaded into this entity.
		/// </summary>
		public bool LoadByDocTypeAndName( Guid docTypeId, string name )
		{
			DocTypeCaptureFormQuery query = Query;

			query.Where( query.Name.Equal( name ) );
			query.Where( query.DocTypeId.Equal( docTypeId ) );

			return query.Load();
		}

		/// <summary>
		/// Loads this document type's dynamic submit-only form. TryGetCaptureFormStream uses it to
		/// attach a form record to a plain PDF version.
		/// </summary>
		public bool LoadDynamicByDocType( Guid docTypeId )
		{
			DocTypeCaptureFormQuery query = Query;

			query.Where( query.IsDynamicSubmitOnlyForm.Equal( true ) );
			query.Where( query.DocTypeId.Equal( docTypeId ) );

			return query.Load();
		}

		/// <summary>
		/// FormType is stored as the enum member name. The getter parses case-insensitively ("pdf"
		/// and "Pdf" both give Pdf) and throws when the column is null or holds an unknown name.
		/// </summary>
		public CaptureFormType FormTypeEnum
		{
			get
			{
				CaptureFormType captureFormType =
					(CaptureFormType)Enum.Parse( typeof( CaptureFormType ), FormType, true );

				return captureFormType;
			}
			set
			{
				FormType = value.ToString();
			}
		}

		/// <summary>
		/// Same string mapping as FormTypeEnum: "hour" reads as Hour, and an unknown or null value
		/// makes Enum.Parse throw.
		/// </summary>
		public ExpirationIntervalType ExpirationIntervalEnum
		{
			get
			{
				ExpirationIntervalType expirationInterval =
					(ExpirationIntervalType)Enum.Parse( typeof( ExpirationIntervalType ),
					ExpirationInterval, true );

				return expirationInterval;
			}
			set
			{
				ExpirationInterval = value.ToString();
			}
		}

		/// <summary>
		/// Reads the nullable integer column. Null becomes 0 (Always), 1 gives UntilSigned, and a
		/// value such as 7, which is not a defined member, also falls back to Always rather than
		/// producing an undefined enum value.
		/// </summary>
		public RegenerateFromTemplateModeType RegenerateFromTemplateModeEnum
		{
			get
			{
				int mode = RegenerateFromTemplateMode.GetValueOrDefault( 0 );
				if( !Enum.IsDefined( typeof( RegenerateFromTemplateModeType ), mode ) ) {
					return RegenerateFromTemplateModeType.Always;
				}
				return (RegenerateFromTemplateModeType)mode;
			}
			set
			{
				RegenerateFromTemplateMode = (int)value;
			}
		}

		/// <summary>
		/// File name used for the disk copy and for captured documents; Name "Request" becomes
		/// "Request.pdf", and an empty Name gives ".pdf".
		/// </summary>
		public String NameAsFilename
		{
			get
			{
				return Name + ".pdf";
			}
		}

		/// <summary>
		/// Opens the template bytes and lists the AcroForm field names in the order the form
		/// reports them. A template without an AcroForm yields an empty list; XFA-only fields are
		/// not included.
		/// </summary>
		public List<String> GetTemplateFieldNames()
		{
			List<String> templateFieldNames = new List<string>();
			using( MemoryStream templateStream = new MemoryStream( DocTypeCaptureFormData.ItemData ) ) {
				using( PDFDocument templateDocument = new PDFDocument( templateStream ) ) {
					templateDocument.SerialNumber = Pdf4NetSerialNumber;
					// The early return happens inside the using blocks, so both the document and
					// the stream are still disposed.
					if( templateDocument.Form == null ) {
						return templateFieldNames;
					}
					foreach( PDFField templateField in templateDocument.Form.Fields ) {
						templateFieldNames.Add( templateField.Name );
					}
				}
			}
			return templateFieldNames;
		}

		/// <summary>
		/// Fills a copy of the template with document-type field values keyed by field Id and
		/// returns the flattened PDF as a rewound stream that the caller must dispose. totalPages
		/// reports the template's page count (1 until the template opens). Values are matched to
		/// form fields by the DocTypeField name, ignoring case.
		/// </summary>
		public MemoryStream TryGetFlattenedPdf( Dictionary<Guid, string> fieldValuesById, out int totalPages )
		{
			MemoryStream stream = new MemoryStream();
			// Set before the template is parsed, so the out parameter holds a value even if
			// opening the document throws.
			totalPages = 1;

			using( MemoryStream templateStream = new MemoryStream( DocTypeCaptureFormData.ItemData ) ) {
				using( PDFDocument templateDocument = new PDFDocument( templateStream ) ) {

					// Counted before any edits; filling and flattening the fields does not add
					// pages.
					totalPages = templateDocument.Pages.Count;
					templateDocument.SerialNumber = Pdf4NetSerialNumber;
					templateDocument.PageLayout = PDFPageLayout.SinglePage;

					// Each value costs one database lookup of its DocTypeField. Empty values and
					// unknown Ids are skipped without touching the form, so those fields keep
					// their template content.
					foreach( var item in fieldValuesById ) {
						//First, check that the value isn't empty
						if( String.IsNullOrEmpty( item.Value ) ) {
							continue;
						}

						//Next, skip line items - can't support that at this time
						DocTypeField dtf = new DocTypeField();
						// LoadByPrimaryKey returns false when no field has this Id; such entries
						// are skipped.
						if( !dtf.LoadByPrimaryKey( item.Key ) ) {
							continue;
						}
						// Line-item fields are skipped because they have no single form field to
						// fill.
						if( dtf.IsLineItem.Value ) {
							continue;
						}

						// Every form field is scanned for each value, so a name used by several
						// fields fills all of them. Type tests compare exact runtime types, so
						// subclasses of these field types are not filled.
						foreach( PDFField formField in templateDocument.Form.Fields ) {
							//We need to make sure the names are the same
							if( formField.Name.ToLowerInvariant() != dtf.Name.ToLowerInvariant() ) {
								continue;
							}
							// Text boxes take the raw string unchanged.
							if( formField.GetType() == typeof( PDFTextBoxField ) ) {
								PDFTextBoxField textboxField = formField as PDFTextBoxField;
								textboxField.Value = item.Value;
							} else if( formField.GetType() == typeof( PDFDropDownListField ) ) {
								PDFDropDownListField dropDropField = formField as PDFDropDownListField;
								PDFListItem newItem = new PDFListItem( item.Value, item.Value );

								// An existing item is selected only when its Value matches exactly
								// and case-sensitively. Otherwise the value is added as a new item
								// only when the DocTypeField allows new entries, and in any other
								// case the selection is left as it was.
								Boolean found = false;
								foreach( PDFListItem listItem in dropDropField.Items ) {
									if( listItem.Value == newItem.Value ) {
										dropDropField.SelectedItem = listItem;
										found = true;
										break;
									}
								}

								// The list box branch below follows the same select-or-add rule as
								// the drop-down branch.
								if( !found ) {
									//This means this is an "Editable" dropdown so we need to deal with
									//the "wild malice"
									if( dtf.AllowNewEntry.Value ) {
										dropDropField.Items.Add( newItem );
										dropDropField.SelectedItem = newItem;
									}
								}
							} else if( formField.GetType() == typeof( PDFListBoxField ) ) {
								PDFListBoxField listBoxField = formField as PDFListBoxField;
								PDFListItem newItem = new PDFListItem( item.Value, item.Value );

								Boolean found = false;
								foreach( PDFListItem listItem in listBoxField.Items ) {
									if( listItem.Value == newItem.Value ) {
										listBoxField.SelectedItem = listItem;
										found = true;
										break;
									}
								}

								if( !found ) {
									//This means this is an "Editable" dropdown so we need to deal with
									//the "wild malice"
									if( dtf.AllowNewEntry.Value ) {
										listBoxField.Items.Add( newItem );
										listBoxField.SelectedItem = newItem;
									}
								}
							} else if( formField.GetType() == typeof( PDFCheckBoxField ) ) {
								PDFCheckBoxField checkBoxField = formField as PDFCheckBoxField;
								// The box is ticked only when the value equals the localized "Yes"
								// text (SR_Yes); any other text, including an English "Yes" under
								// another culture, leaves it unticked.
								checkBoxField.Checked = ( item.Value == LocalizedResources.SR_Yes );
							} else if( formField.GetType() == typeof( PDFRadioButtonListField ) ) {
								PDFRadioButtonListField radioButtonField = formField as PDFRadioButtonListField;
								radioButtonField.Value = item.Value;
							}
						}
					}

					// NeedAppearances asks the viewer to rebuild field appearances; flattening
					// then turns every field into static page content, so the result can no longer
					// be edited.
					templateDocument.Form.NeedAppearances = true;
					templateDocument.Form.FlattenFormFields();
					templateDocument.Save( stream );
					// Rewound so the caller can read the saved PDF from the start.
					stream.Position = 0;
				}
			}

			return stream;
		}

		/// <summary>
		/// Turns the administrator's UserJavascript into one browser function named
		/// ProcessFormFieldScript, replacing {{FieldName}} placeholders with calls on the page
		/// controls. The delegate is called with the DocTypeField Id and must return the control's
		/// client Id. Lines are joined with no separator, which is why a line must be complete by
		/// itself.
		/// </summary>
		public String ProcessUserJavascriptAndReturnScriptContent( Dictionary<String, DocTypeField> docTypeFieldsByName, Func<Guid, String> func_GetControlIdByDocTypeFieldName )
		{
			// Doubled braces are literal in String.Format, so an empty body yields "function
			// ProcessFormFieldScript() {  }".
			String javascriptTemplate = "function ProcessFormFieldScript() {{ {0} }}";
			const String setValueSignature = ".setValue(";
			// With no user script, the empty function is still returned, so callers can always
			// invoke ProcessFormFieldScript.
			if( String.IsNullOrEmpty( UserJavascript ) ) {
				//Return existing template, no user code
				return String.Format( javascriptTemplate, String.Empty );
			}

			//First, create the existing script as a return
			String returnScript = String.Empty;

			//Second, create the user script as an overlay
			//IMPORTANT NOTES:
			// 1. We don't do any content validation here because this is an INTERNAL administrative matter
			//   since we are simply updating an existing form with error checking.
			//
			// 2. "setValue" logic is that matches the first "(" to the FIRST ");" on the line.
			//
			// 3. if you create new lines, a line break may be needed to not break existing methods
			String userScriptContent = String.Empty;

			//Matches {{anything}}
			Regex fieldNamesRegex = new Regex( @"\{\{.*?\}\}" );
			//Matches anything between {{ and }}
			Regex fieldNameRegex = new Regex( @"(?<=\{\{).*?(?=\}\})" );
			//Matches anything between .setValue( and );
			Regex setValueRegex = new Regex( @"(?<=\.setValue\().*\""*.*?(?=(\);))" );

			//We needs the valid scrip without the bad content
			String validScripts = String.Empty;

			//Split the document by line break
			foreach( String line in UserJavascript.Split( new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries ) ) {
				if( line.Trim().StartsWith( "//" ) || line.Trim().StartsWith( "/*" ) ) {
					//If the line is a comment, just skip it.
					continue;
				}
				// Replacements accumulate in this copy, so later placeholders on the same line see
				// the earlier substitutions.
				String leftoverLine = line;
				Boolean badMatch = false;

				//Loop through all of the {{fieldName}} matches in this line
				foreach( Match fieldMatch in fieldNamesRegex.Matches( leftoverLine ) ) {
					// Includes the braces, for example "{{Amount}}", and is the exact text
					// replaced below.
					String wholeMatch = fieldMatch.Value;

					//Get the field name from the regex and look it up in the dictionary.
					if( !fieldNameRegex.IsMatch( wholeMatch ) ) {
						// Defensive skip; a "{{...}}" match always contains text that
						// fieldNameRegex can find, even an empty name.
						continue;
					}
					String fieldName = fieldNameRegex.Match( wholeMatch ).Value;
					// Names are looked up in the dictionary's own comparer. An unknown name,
					// including an empty "{{}}", drops the whole line so a half-translated
					// statement never reaches the script.
					if( !docTypeFieldsByName.ContainsKey( fieldName ) ) {
						//replacement fieldName is not in the dictionary, so do not use this line or go further
						// because it is likely to cause a syntax error
						badMatch = true;
						break;
					}
					// The same DocTypeField decides both the control Id and the form of the
					// substitution, depending on whether it uses an entry list.
					DocTypeField dtf = docTypeFieldsByName[fieldName];
					// The delegate receives the field Id, not its name, despite the parameter's
					// name.
					String controlId = func_GetControlIdByDocTypeFieldName( docTypeFieldsByName[fieldName].Id.Value );

					//Check if it's followed by a setValue command.  If so, process that
					if( leftoverLine.Substring( wholeMatch.Length ).StartsWith( setValueSignature ) ) {
						// Takes the text after the first wholeMatch.Length characters of the line,
						// which is the text right after the placeholder when the placeholder
						// starts the line. The regex then captures the arguments between
						// ".setValue(" and a following ");".
						if( setValueRegex.IsMatch( leftoverLine ) ) {
							// Example: "{{Amount}}.setValue(5);" gives parameters "5". An empty
							// capture leaves the line unchanged.
							String parameters = setValueRegex.Match( leftoverLine ).Value;
							if( !String.IsNullOrEmpty( parameters ) ) {
								// Entry-list fields go through _ODCB_SetDisplayAndValue with the
								// argument used as both display and value. The replacement omits
								// the closing ")" because the original ");" stays on the line,
								// giving "_ODCB_SetDisplayAndValue('c1', 5, 5, false, true);".
								if( dtf.UseEntryList.Value ) {
									leftoverLine =
										leftoverLine.
											Replace( wholeMatch + setValueSignature + parameters,
										String.Format( "_ODCB_SetDisplayAndValue('{0}', {1}, {1}, false, true", controlId, parameters ) );
								} else {
									// A plain field becomes "textbox_setValue('c1', 5, true);",
									// again reusing the line's own ");".
									leftoverLine =
										leftoverLine.
											Replace( wholeMatch + setValueSignature + parameters,
										String.Format( "textbox_setValue('{0}', {1}, true", controlId, parameters ) );
								}
							}
						}
					} else {
						// Reads of an entry-list field take element [1] of the first selected
						// display/value pair, for example
						// "_ODCB_GetSelectedItemsDisplayAndValue('c1')[0][1]".
						if( dtf.UseEntryList.Value ) {
							leftoverLine =
								leftoverLine.Replace( wholeMatch,
								String.Format( "_ODCB_GetSelectedItemsDisplayAndValue('{0}')[0][1]", controlId ) );
						} else {
							// Reads of a plain field become the element's value, for example
							// "document.getElementById('c1').value". String.Replace swaps every
							// copy of the placeholder on the line.
							leftoverLine =
								leftoverLine.Replace( wholeMatch,
								String.Format( "document.getElementById('{0}').value", controlId ) );
						}
					}
				}
				// A line is kept only when every placeholder on it resolved.
				if( !badMatch ) {
					validScripts += leftoverLine;
				}
			}

			//Don't call the function if something went wrong
			if( !String.IsNullOrEmpty( validScripts ) ) {
				// When every line was dropped the method returns an empty string, not an empty
				// function, so the caller gets no ProcessFormFieldScript at all.
				returnScript += String.Format( javascriptTemplate, validScripts );
			}

			// The result holds at most one function definition.
			return returnScript;
		}

		/// <summary>
		/// Builds a name-to-value map from a PDF's AcroForm fields or its XFA fields, depending on
		/// type. The map ignores case, so a second field whose name differs only by case makes Add
		/// throw. That error is caught, and the first value wins. docTypeId is needed only to
		/// format XFA dates.
		/// </summary>
		public static Dictionary<String, String> GetFormFields( PDFDocument pdfDoc, Guid docTypeId, CaptureFormType type )
		{

			// The keys are matched case-insensitively, which is consistent with how callers match
			// field names to DocTypeField names.
			var dFormFields = new Dictionary<String, String>( StringComparer.InvariantCultureIgnoreCase );

			// Any type other than Pdf or Xfa returns an empty map.
			switch( type ) {
				case CaptureFormType.Pdf:
					foreach( PDFField pdfField in pdfDoc.Form.Fields ) {
						try {
							//PDF submits unchecked checkboxes as empty, users expect that to be "No" because
							//they see a "checked" checkbox as 'Yes'. This allows a default 'YesNo' DocTypeField
							//to actually work in a capture form.
							String value;

							// An unchecked box yields "" and a checked one "Yes", whatever its
							// export value, so a Yes/No DocTypeField receives a usable value.
							if( pdfField is PDFCheckBoxField ) {
								value = ( (PDFCheckBoxField)pdfField ).Checked ? "Yes" : "";
							} else if( pdfField is PDFRadioButtonListField ) {
								value = (string)( (PDFRadioButtonListField)pdfField ).Value;
							} else {
								value = (string)pdfField.Value;
							}

							// Any field whose Value is not a string makes the cast throw; that
							// field is silently left out of the map.
							dFormFields.Add( pdfField.Name, value );
						} catch {
							//This can fail sometimes for some reason
						}
					}
					break;
				case CaptureFormType.Xfa:
					// GetAllXFAFieldsFromPDF walks every subform depth-first, so nested fields are
					// included.
					foreach( XFAField xfaField in GetAllXFAFieldsFromPDF( pdfDoc ) ) {
						if( xfaField is XFADateTimeEditField ) {
							XFADateTimeEditField xfaDateField = xfaField as XFADateTimeEditField;
							DocTypeField dtf = new DocTypeField();
							// A date field is added only when a DocTypeField of that name exists
							// and has a Format. Otherwise it is omitted entirely, not added as raw
							// text.
							if( dtf.LoadByDocTypeAndName( docTypeId, xfaDateField.Name ) ) {
								if( !String.IsNullOrEmpty( dtf.Format ) ) {
									//We need to convert this to the right format
									try {
										// The date is written with the DocTypeField's .NET format
										// string under the current culture; a failure, such as a
										// bad format or a duplicate name, drops the field.
										dFormFields.Add( xfaDateField.Name, xfaDateField.DateTimeValue.ToString( dtf.Format ) );
									} catch {
									}
								}
							}
						} else if( xfaField.Value != null ) {
							// Non-date XFA fields with a null Value are left out; other values are
							// converted with ToString.
							try {
								dFormFields.Add( xfaField.Name, xfaField.Value.ToString() );
							} catch {
								//This can fail sometimes for some reason
							}
						}
					}
					break;
			}

			return dFormFields;
		}

		/// <summary>
		/// Sets Acrobat to not show the Submit.html page when the submit button is clicked.
		/// </summary>
		public static CaptureFormType ProcessForm( ref Byte[] form, string submitButtonName, out VisibilityType submitButtonVisibility )
		{
			// Convenience overload that discards the list of AcroForm fields.
			List<PDFField> acroFormFields;
			return ProcessForm( ref form, submitButtonName, out submitButtonVisibility, out acroFormFields );
		}

		/// <summary>
		/// Sets Acrobat to not show the Submit.html page when the submit button is clicked.
		/// </summary>
		public static CaptureFormType ProcessForm( ref Byte[] form, string submitButtonName, out VisibilityType submitButtonVisibility, out List<PDFField> acroFormFields )
		{
			// Ignored is the default; it is changed only when a matching AcroForm push button is
			// found.
			submitButtonVisibility = VisibilityType.Ignored;
			acroFormFields = new List<PDFField>();

			CaptureFormType formType;

			// The template bytes are parsed, modified and saved to a new stream; form is then
			// replaced with the new bytes, which is why it is passed by ref.
			using( MemoryStream formStream = new MemoryStream( form ) ) {
				using( MemoryStream outputStream = new MemoryStream() ) {
					using( PDFDocument doc = new PDFDocument( formStream ) ) {
						doc.SerialNumber = Pdf4NetSerialNumber;
						doc.PageLayout = PDFPageLayout.SinglePage;

						// Any XFA subform makes this an XFA form, even if the file also has
						// AcroForm fields.
						if( doc.XFAForm.Subforms.Count > 0 ) {
							// This is an XFA capture form.
							formType = CaptureFormType.Xfa;
							// Only the first XFAHttpSubmitButtonField with the given name is
							// changed: its Url is cleared so the button cannot post anywhere. The
							// visibility out value stays Ignored for XFA.
							foreach( XFAField field in GetAllXFAFieldsFromPDF( doc ) ) {
								if( !String.IsNullOrEmpty( submitButtonName ) && field is XFAHttpSubmitButtonField &&
									field.Name == submitButtonName ) {
									// Always hide our supplier's "Submit" button
									submitButtonVisibility = VisibilityType.Ignored;
									( field as XFAHttpSubmitButtonField ).Url = null;
									break;
								}
							}
						} else {
							// This is a standard PDF capture form.
							formType = CaptureFormType.Pdf;
							// Fields are collected until the submit button is found. Because of
							// the break, acroFormFields ends at that button and any later fields
							// are left out.
							foreach( PDFField field in doc.Form.Fields ) {
								acroFormFields.Add( field );
								// The button must be an exact PDFPushButtonField whose name
								// matches case-sensitively; an empty submitButtonName disables
								// this step.
								if( !String.IsNullOrEmpty( submitButtonName ) &&
									field.GetType() == typeof( PDFPushButtonField ) &&
									field.Name == submitButtonName ) {
									// Prevent our supplier's "Submit" button from completing
									( (PDFPushButtonField)field ).Widgets[0].MouseUp = null;
									// Record visibility setting and set to visible status for proper page layout
									submitButtonVisibility = GetLocalVisibilityTypeFromPDFType( ( (PDFPushButtonField)field ).Widgets[0].VisibilityStatus );
									( (PDFPushButtonField)field ).Widgets[0].VisibilityStatus = GetProperSubmitButtonVisibilityStatus( ((PDFPushButtonField)field).Widgets[0].VisibilityStatus );
									// The visibility is recorded from the original status before
									// it is normalized. Example: a Hidden button reports Hidden,
									// and its widget becomes VisibleButDontPrint.
									break;
								}
							}
						}

						// Saved whether or not a submit button was found, so the returned bytes
						// always come from PDF4NET's output.
						doc.Save( outputStream );
						outputStream.Position = 0;

						using( BinaryReader reader = new BinaryReader( outputStream ) ) {
							// Reads the whole saved stream back into the ref array; the cast to
							// int limits this to outputs under 2 GB.
							form = reader.ReadBytes( (int)outputStream.Length );
						}
					}
				}
			}

			// Tells the caller how to treat the template from now on: Xfa when subforms exist, Pdf
			// otherwise.
			return formType;
		}

		/// <summary>
		/// Forces the submit button onto the screen: Hidden becomes VisibleButDontPrint,
		/// NotViewable becomes Visible, the two visible states are kept, and any other status
		/// becomes Visible.
		/// </summary>
		public static PDFFieldWidgetVisibilityStatus GetProperSubmitButtonVisibilityStatus( PDFFieldWidgetVisibilityStatus status )
		{
			switch( status ) {
				case PDFFieldWidgetVisibilityStatus.Hidden:
					status = PDFFieldWidgetVisibilityStatus.VisibleButDontPrint;
					break;
				case PDFFieldWidgetVisibilityStatus.NotViewable:
					status = PDFFieldWidgetVisibilityStatus.Visible;
					break;
				case PDFFieldWidgetVisibilityStatus.VisibleButDontPrint:
				case PDFFieldWidgetVisibilityStatus.Visible:
					break;
				default:
					status = PDFFieldWidgetVisibilityStatus.Visible;
					break;
			}
			return status;
		}

		/// <summary>
		/// Maps a PDF widget status to the stored VisibilityType. NotViewable maps to
		/// HiddenPrintable, and an unmapped status defaults to Visible; Ignored is never produced
		/// here.
		/// </summary>
		public static VisibilityType GetLocalVisibilityTypeFromPDFType( PDFFieldWidgetVisibilityStatus visibilityStatus )
		{
			VisibilityType visibilityType = VisibilityType.Visible;
			switch( visibilityStatus ) {
				case PDFFieldWidgetVisibilityStatus.Visible:
					visibilityType = VisibilityType.Visible;
					break;
				case PDFFieldWidgetVisibilityStatus.VisibleButDontPrint:
					visibilityType = VisibilityType.VisibleNonPrintable;
					break;
				case PDFFieldWidgetVisibilityStatus.Hidden:
					visibilityType = VisibilityType.Hidden;
					break;
				case PDFFieldWidgetVisibilityStatus.NotViewable:
					visibilityType = VisibilityType.HiddenPrintable;
					break;
			}
			return visibilityType;
		}

		/// <summary>
		/// Inverse of GetLocalVisibilityTypeFromPDFType for the four shared states; Ignored and any
		/// unknown value give Visible.
		/// </summary>
		public static PDFFieldWidgetVisibilityStatus GetPDFVisibilityTypeFromLocalType( VisibilityType visibilityType )
		{
			PDFFieldWidgetVisibilityStatus visibility = PDFFieldWidgetVisibilityStatus.Visible;
			switch( visibilityType ) {
				case VisibilityType.Visible:
					visibility = PDFFieldWidgetVisibilityStatus.Visible;
					break;
				case VisibilityType.VisibleNonPrintable:
					visibility = PDFFieldWidgetVisibilityStatus.VisibleButDontPrint;
					break;
				case VisibilityType.Hidden:
					visibility = PDFFieldWidgetVisibilityStatus.Hidden;
					break;
				case VisibilityType.HiddenPrintable:
					visibility = PDFFieldWidgetVisibilityStatus.NotViewable;
					break;
			}
			return visibility;
		}

		/// <summary>
		/// Stored as the member name. Parsing is case-sensitive, unlike FormTypeEnum, and a null,
		/// empty or unknown value reads as Ignored instead of throwing.
		/// </summary>
		public VisibilityType SubmitButtonVisibilityEnum
		{
			get
			{
				VisibilityType visibilityType;

				// Enum.Parse also accepts a numeric string, for example "3" gives Hidden.
				try {
					visibilityType =
						(VisibilityType)Enum.Parse( typeof( VisibilityType ), SubmitButtonVisibility );
				} catch {
					return VisibilityType.Ignored;
				}

				return visibilityType;
			}
			set
			{
				SubmitButtonVisibility = value.ToString();
			}
		}

		/// <summary>
		/// Checks every value, not the keys, with Security.StringIsXssSafe and throws
		/// ApplicationException at the first one that fails; a null map is accepted without checks.
		/// Both upload handlers call it before any value reaches the document fields.
		/// </summary>
		public static void RejectUnsafeFormFieldValues( Dictionary<String, String> dFormFields )
		{
			if( dFormFields == null ) {
				return;
			}

			// Throwing in the middle of the scan leaves the dictionary unchanged; the caller
			// simply gets no result.
			foreach( String value in dFormFields.Values ) {
				if( !Security.StringIsXssSafe( value ) ) {
					throw new ApplicationException( LocalizedResources.SR_PotentiallyUnsafeValueUsed );
				}
			}
		}

		/// <summary>
		/// Handles the first submission of a capture form. It reads the posted payload against the
		/// form's template, copies matching values into dFields (keyed by DocTypeField Id, existing
		/// entries overwritten), and stores the result through Document.CaptureFormDocument. Legacy
		/// forms set to flatten go through CaptureElectronicDocument instead. The template bytes
		/// come from dtcf.
		/// </summary>
		public static void ProcessNewCaptureFormUpload( Guid docTypeId, DocTypeCaptureForm dtcf,
			Stream dataStream, Dictionary<Guid, String> dFields, User captureUser,
			string ipAddressOrSource, QCardCodingTime? codingTime, String approvalProcessesXml )
		{
			// Only non-line-item search fields of the document type can receive form values; other
			// form fields are still kept in dFormFields.
			DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
			dtfc.LoadByDocTypeIdAndFieldType( docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem );

			// Loads the template row on first access through the lazy DocTypeCaptureFormData
			// property.
			Byte[] formBytes = dtcf.DocTypeCaptureFormData.ItemData;
			int signatureCount = 0;

			// FormTypeEnum throws if the stored type is missing or unknown; any other member of
			// CaptureFormType does nothing.
			switch( dtcf.FormTypeEnum ) {
				case CaptureFormType.Pdf:
					using( MemoryStream templateStream = new MemoryStream( formBytes ) ) {
						// 1. Open the template, which will contain the form
						PDFDocument templateDocument = new PDFDocument( templateStream );
						// Starts as the template and is replaced by the parsed submission when the
						// payload is a full PDF.
						PDFDocument outputDocument = templateDocument;

						// At most one of these flags becomes true. Both stay false only when the
						// payload is empty, and then the unfilled template is captured.
						Boolean isFDF = false;
						Boolean isPDF = false;

						FDFFile importedDataFile = null;
						// Probing order matters: FDF first, then PDF. Each attempt rewinds the
						// stream in finally so the next reader starts at byte 0.
						if( dataStream.Length > 0 ) {
							// 1. Try to load as an FDF, read that into the Doc
							try {
								// A successful parse keeps importedDataFile for the import and
								// drop-down steps below.
								importedDataFile = FDFFile.FromStream( dataStream );
								isFDF = true;
							} catch( Exception ) {
								// It wasn't an FDF
								isFDF = false;
							} finally {
								// Rewinding here also readies the stream for the PDF probe or the
								// raw copy that follows.
								dataStream.Position = 0;
							}

							if( !isFDF ) {
								// 2. Try to load as a PDF, read that into the Doc
								try {
									// Any parse exception counts as "not a PDF"; the error itself
									// is discarded.
									outputDocument = new PDFDocument( dataStream );
									isPDF = true;

								} catch( Exception ) {
									// It wasn't a PDF
									isPDF = false;
								} finally {
									dataStream.Position = 0;
								}
							}

							// A non-empty payload that is neither FDF nor PDF is rejected before
							// anything is captured.
							if( !isFDF && !isPDF ) {
								throw new ApplicationException("Content Central could not load FDF or PDF data.");
							}
						}

						// Form field values by field name
						Dictionary<String, String> dFormFields = new Dictionary<String, String>();

						// Also serves as a flag: a non-zero length later means the submitted PDF
						// bytes were copied verbatim and no template processing is needed.
						using( MemoryStream newOutputStream = new MemoryStream() ) {

							outputDocument.SerialNumber = Pdf4NetSerialNumber;
							outputDocument.PageLayout = PDFPageLayout.SinglePage;

							// Copy the submitted PDF
							if( isPDF ) {
								// Copies the submitted PDF unchanged in 4 KB chunks, starting from
								// position 0 set by the probe above.
								Byte[] buffer = new Byte[4096];
								int read;
								while( ( read = dataStream.Read( buffer, 0, buffer.Length ) ) > 0 ) {
									newOutputStream.Write( buffer, 0, read );
								}
								// Rewound so a second parser can read the same bytes to extract
								// field values.
								newOutputStream.Position = 0;

								using( PDFDocument importDataDocument = new PDFDocument( newOutputStream ) ) {
									// Values come from a separate parse of the copied bytes, so
									// the stream that will be captured is not modified.
									dFormFields = GetFormFields( importDataDocument, docTypeId,
										CaptureFormType.Pdf );
									importDataDocument.Dispose();
								}
								newOutputStream.Position = 0;
							}

							String submitButtonName = dtcf.SubmitButtonName;

							// Prepare the form and get the form fields only if this is an regular PDF form
							if( newOutputStream.Length == 0 ) {
								// Reached for FDF payloads and empty payloads; the template is
								// filled and saved instead of using the raw upload.
								List<String> multipageTextBoxNames = new List<String>();

								//Used because some versions of Acrobat forget the 'read only' flag
								Dictionary<String, bool> readOnlyByFieldName = new Dictionary<String, bool>();

								// Captures per-field state from the template before ImportData can
								// change it.
								foreach( PDFField field in outputDocument.Form.Fields ) {
									if( field.GetType() == typeof( PDFTextBoxField ) ) {
										if( ( (PDFTextBoxField)field ).Multiline ) {
											multipageTextBoxNames.Add( field.Name );
										}
									} else if( field.GetType() == typeof( PDFDropDownListField ) ) {
										// For each drop-down, the FDF field of the same name is
										// found by exact name. If its value is not one of the
										// items, that value is added as a new item so the import
										// can select it. When no FDF field matches, an item with
										// empty text is added.
										PDFDropDownListField ddl = ( field as PDFDropDownListField );
										bool found = false;
										String item = "";
										// importedDataFile is set only when the payload parsed as
										// FDF, which is the case this loop relies on.
										foreach( FDFField importedField in importedDataFile.Fields ) {
											if( importedField.Name == field.Name ) {
												item = importedField.Value;
												foreach( PDFListItem ppLi in ddl.Items ) {
													if( importedField.Value == ppLi.Value ) {
														found = true;
														break;
													}
												}
												break;
											}
										}
										//This means this is an "Editable" dropdown so we need to deal with
										//the "wild malice"
										if( !found ) {
											// Display text and export value are both the submitted
											// string.
											PDFListItem newListItem = new PDFListItem( item, item );
											ddl.Items.Add( newListItem );
										}
									}
									// Only the first occurrence of a name is recorded; duplicate
									// names keep the first field's read-only flag.
									if( !readOnlyByFieldName.ContainsKey( field.Name ) ) {
										readOnlyByFieldName.Add( field.Name, field.ReadOnly );
									}
								}

								// Imports FDF values into the template; the second argument is
								// passed straight to PDF4NET's ImportData.
								if( isFDF ) {
									outputDocument.Form.ImportData( importedDataFile, true );
								}

								// A few fields should remain multiple-line
								foreach( String name in multipageTextBoxNames ) {
									( outputDocument.Form.Fields[name] as PDFTextBoxField ).Multiline = true;
								}

								// Restores read-only flags captured before the import, for every
								// field whose name was seen.
								foreach( PDFField field in outputDocument.Form.Fields ) {
									if( readOnlyByFieldName.Keys.Contains( field.Name ) ) {
										field.ReadOnly = readOnlyByFieldName[field.Name];
									}
								}

								// Reads the filled values and also hides the submit button and
								// removes its action, so the stored copy cannot resubmit.
								dFormFields = GetAcroFormFieldsAndHideSubmitButton( outputDocument,
									docTypeId, submitButtonName );
							}

							// Counts signed signature fields in the document that will be stored:
							// the submitted PDF, or the filled template.
							signatureCount = GetSignatureCount( outputDocument );

							// Runs after extraction and before anything is written to the document
							// fields, so an unsafe value aborts the whole capture.
							RejectUnsafeFormFieldValues( dFormFields );

							// Copy the form values into the matching document type fields
							foreach( KeyValuePair<String, String> formField in dFormFields ) {
								// Matching ignores case under the invariant culture. Form fields
								// with no DocTypeField of that name are ignored here but still
								// stored in dFormFields.
								DocTypeField dtf = dtfc.FirstOrDefault( x =>
									String.Compare( x.Name, formField.Key, StringComparison.InvariantCultureIgnoreCase ) == 0 );
								if( dtf != null ) {
									dFields[dtf.Id.Value] = formField.Value;
								}
							}

							// Flattening applies only to legacy forms that ask for it. Both Value
							// reads throw if either column is null.
							bool flattenAfterSubmission = dtcf.IsLegacy.Value && dtcf.FlattenPDFAfterFirstSubmission.Value;

							// Skipped when the raw submitted PDF is already in the stream.
							if( newOutputStream.Length == 0 ) {
								// Give the submit button a font when the submission was a PDF
								if( isPDF && outputDocument.Form.Fields[submitButtonName] != null ) {
									Double fontSize = 12; //arbitrarily large font size because its invisible anyway
									outputDocument.Form.Fields[submitButtonName].Widgets[0].Font =
										new PDFFont( PDFFontFace.Helvetica, fontSize );
								}

								// NeedAppearances is set before the optional flattening and the
								// save, so viewers rebuild field appearances for any fields that
								// remain.
								outputDocument.Form.NeedAppearances = true;
								if( flattenAfterSubmission ) {
									outputDocument.Form.FlattenFormFields();
								}
								outputDocument.Save( newOutputStream );
								newOutputStream.Position = 0;
							}

							// Get all the approval processes
							Dictionary<Guid, Guid> docApprovalIdDapIdByDocApprovalId;
							// Parses the approval-process XML into two maps that are passed on
							// unchanged to the capture call.
							Dictionary<Guid, Guid> docTypeAprovalProcessIdsByDocApprovalId =
								Document.XmlToApprovalProcesses( approvalProcessesXml,
									out docApprovalIdDapIdByDocApprovalId );

							// A flattened legacy submission is stored as an ordinary electronic
							// document named "form.pdf", with no capture-form record and no
							// signature count, and the method returns right after.
							if( flattenAfterSubmission ) {
								Document.CaptureElectronicDocument( null, dtcf.DocTypeId.Value, "form.pdf",
									newOutputStream, dFields, docTypeAprovalProcessIdsByDocApprovalId, docApprovalIdDapIdByDocApprovalId,
									captureUser, ipAddressOrSource, null, null, newOutputStream.Length,
									WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission, false,
									LogEntry.CaptureActionType.CaptureForm, codingTime, Licensing.ContentCentralEdition.None,
									true, outputDocument.Pages.Count, dtcf.Id.Value, true, null );
								return;
							}

							// Other submissions are stored as capture-form documents named after
							// the form, together with the raw field map, the signature count and
							// the page count of the stored document.
							Document.CaptureFormDocument( null, dtcf.Id.Value, dtcf.NameAsFilename,
								newOutputStream, dFields, docTypeAprovalProcessIdsByDocApprovalId, docApprovalIdDapIdByDocApprovalId,
								dFormFields, signatureCount, captureUser, ipAddressOrSource, null, codingTime,
								outputDocument.Pages.Count, null );
						}
					}
					break;

				case CaptureFormType.Xfa:
					// XFA path: each parse attempt swallows its own errors and falls through to
					// the next. The order is XDP wrapping a PDF, then raw PDF, then FDF, then
					// plain XFA XML.
					using( MemoryStream templateStream = new MemoryStream( formBytes ) ) {
						// 1. Open the template, which will contain the form
						using( PDFDocument outputDocument = new PDFDocument( templateStream ) ) {
							using( MemoryStream newOutputStream = new MemoryStream() ) {
								// outputDocument is always the template here; submitted PDFs are
								// only copied, never edited.
								outputDocument.SerialNumber = Pdf4NetSerialNumber;
								outputDocument.PageLayout = PDFPageLayout.SinglePage;

								Dictionary<string, string> dFormFields = new Dictionary<String, String>();

								try {
									// Payloads that are not XML return null here and fall through
									// to the PDF probe.
									XmlDocument d = TryLoadXdpAndReturnXml( dataStream );
									if( d != null ) {
										// An XDP that carries no PDF chunk yields null, and the
										// later probes then run.
										Byte[] arr = TryExtractPdfFromXdpAndReturnByteArray( d );
										if( arr != null && arr.GetLength( 0 ) > 0 ) {
											// The decoded PDF becomes the stored document as is;
											// fields and signatures are read from a parse of those
											// bytes.
											newOutputStream.Write( arr, 0, arr.GetLength( 0 ) );
											newOutputStream.Position = 0;
											using( PDFDocument importDataDocument = new PDFDocument( newOutputStream ) ) {
												dFormFields = GetFormFields( importDataDocument, docTypeId,
													CaptureFormType.Xfa );
												signatureCount = GetSignatureCount( importDataDocument );
												newOutputStream.Position = 0;

												importDataDocument.Dispose();
											}
										}
									}
								} catch {
									//Not actually XDP stream, allow fall-through. Might have a PDF
								}

								// Is this a XFA XDP posted to us also as a FDF or XDF posted to us also as a raw PDF?
								if( newOutputStream.Length == 0 ) {
									// Still empty means no embedded PDF was found; the payload is
									// now tried as a raw PDF.
									try {
										dataStream.Position = 0;
										bool istream2Pdf = false;
										// Parsing succeeds only for a real PDF; a parse error
										// skips the copy below.
										using( PDFDocument importDataDocument = new PDFDocument( dataStream ) ) {
											dFormFields = GetFormFields( importDataDocument, docTypeId,
												CaptureFormType.Xfa );
											signatureCount = GetSignatureCount( importDataDocument );
											istream2Pdf = true;
											importDataDocument.Dispose();
										}
										// Copies the whole payload after a successful parse; the
										// length is converted to int, so the payload must fit in
										// an Int32.
										if( istream2Pdf ) {
											dataStream.Position = 0;
											Byte[] dataStreamBytes = new Byte[dataStream.Length];
											dataStream.Read( dataStreamBytes, 0, Convert.ToInt32( dataStream.Length ) );
											newOutputStream.Write( dataStreamBytes, 0, dataStreamBytes.Length );
											dataStreamBytes = null;
											newOutputStream.Position = 0;
										}
									} catch {
									}

									if( newOutputStream.Length == 0 ) {
										// Only when both PDF attempts produced nothing is the
										// payload tried as FDF, and finally as XFA XML.
										FDFFile importedDataFile = null;
										try {
											dataStream.Position = 0;
											importedDataFile = FDFFile.FromStream( dataStream );
										} catch {
											// Not actually an FDF
										} finally {
											dataStream.Position = 0;
										}

										// Is this a XFA FDF posted to us?
										if( importedDataFile != null ) {
											// Importing FDF into an XFA template is attempted but
											// its failure is ignored. The values are taken from
											// the FDF itself below.
											try {
												outputDocument.Form.ImportData( importedDataFile, true );
											} catch {
												//Will fail in most cases, but it can't hurt to have it
											}

											// Unnamed FDF entries are skipped; a null value is
											// stored as "", and a repeated name keeps the last
											// value.
											foreach( FDFField field in importedDataFile.Fields ) {
												if( !String.IsNullOrEmpty( field.Name ) ) {
													dFormFields[field.Name] = ( field.Value ?? "" );
												}
											}
											// Only the first submit button with the form's button
											// name has its Url cleared in the stored copy.
											XFAField[] allFields = GetAllXFAFieldsFromPDF( outputDocument );
											if( allFields != null && allFields.Length > 0 ) {
												for( int i = 0; i < allFields.Length; i++ ) {
													if( allFields[i] is XFAHttpSubmitButtonField &&
													allFields[i].Name == dtcf.SubmitButtonName ) {
														( allFields[i] as XFAHttpSubmitButtonField ).Url = null;
														break;
													}
												}
											}
										} else { // Not an FDF
											// Is this a XFA XML posted to us?
											dataStream.Position = 0;
											// The last resort treats the payload as XFA data XML.
											// A failure here is not caught and propagates to the
											// caller.
											outputDocument.XFAForm.ImportData( dataStream, XFADataFormat.Xml );
											dFormFields = GetXfaFormFieldsAndHideSubmitButton(
												outputDocument, docTypeId, dtcf.SubmitButtonName );
										} // End of PDF attempt
									}
								}

								// Same rejection rule as the PDF path, applied to whichever source
								// supplied the values.
								RejectUnsafeFormFieldValues( dFormFields );

								// Copy the form values into the matching document type fields
								foreach( KeyValuePair<String, String> formField in dFormFields ) {
									DocTypeField dtf = dtfc.FirstOrDefault( x =>
										String.Compare( x.Name, formField.Key, StringComparison.InvariantCultureIgnoreCase ) == 0 );
									if( dtf != null ) {
										dFields[dtf.Id.Value] = formField.Value;
									}
								}

								// The template, possibly with imported data, is saved only when no
								// submitted PDF was copied.
								if( newOutputStream.Length == 0 ) {
									outputDocument.Form.NeedAppearances = true;
									outputDocument.Save( newOutputStream );
									newOutputStream.Position = 0;
								}

								// Same approval-process mapping as the PDF path; here the
								// submission is always captured as a capture-form document.
								Dictionary<Guid, Guid> docTypeApprovalProcessIdByDocApprovalProcessId;
								Dictionary<Guid, Guid> approvalPorcessesXml =
									Document.XmlToApprovalProcesses( approvalProcessesXml,
										out docTypeApprovalProcessIdByDocApprovalProcessId );

								// For copied PDFs the page count still comes from the template
								// document, not from the submitted file.
								Document.CaptureFormDocument( null, dtcf.Id.Value, dtcf.NameAsFilename,
									newOutputStream, dFields, approvalPorcessesXml, docTypeApprovalProcessIdByDocApprovalProcessId,
									dFormFields, signatureCount, captureUser, ipAddressOrSource, null, codingTime,
									outputDocument.Pages.Count, null );
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Returns memory stream to be deleted by calling application and when returned,
		/// the byte array referenced by the dataStream is the raw PDF content
		/// </summary>
		public static MemoryStream ProcessExistingCaptureFormUpload( Guid docTypeId, CaptureFormType formType, Stream formTemplate,
			Stream dataStream, DocTypeFieldCollection docTypeFields, ref Dictionary<String, String> dFormFields,
			ref Dictionary<Guid, String> dFields, String submitButtonName, Boolean allowRevisionsByAnnotationsOnly,
			int? minimumAnnotations, ref int signatureCount, ref Boolean outputStreamIsRawPdfFromInputStream )
		{
			// We'll return this to be the new document
			MemoryStream outputStream = new MemoryStream();

			// Mirrors ProcessNewCaptureFormUpload for a revision of an existing form, but returns
			// the stream (which the caller must dispose) instead of capturing it.
			// outputStreamIsRawPdfFromInputStream is set true whenever the stream holds the
			// submitted PDF bytes unchanged, and dFormFields and signatureCount are set for the
			// caller through the ref parameters.
			switch( formType ) {
				case CaptureFormType.Pdf:
					// Parsed from formTemplate at its current position; this document stays
					// undisposed for the rest of the method.
					PDFDocument templateDocument = new PDFDocument( formTemplate );
					// Keeps a reference to the template for the annotation comparison after
					// templateDocument may be replaced by the submission.
					PDFDocument originalTemplateDocument = templateDocument;

					Boolean isFDF = false;
					Boolean isPDF = false;

					FDFFile importedDataFile = null;

					//Check data stream received as FDF
					if( dataStream.Length > 0 ) {
						// 1. Try to load as an FDF, read that into the Doc
						try {
							// Same FDF-then-PDF probing as for new uploads, rewinding after each
							// attempt; an empty payload leaves the template in use.
							importedDataFile = FDFFile.FromStream( dataStream );
							isFDF = true;
						} catch( Exception ) {
							// It wasn't an FDF
							isFDF = false;
						} finally {
							dataStream.Position = 0;
						}

						if( !isFDF ) {
							// 2. Try to load as a PDF, read that into the Doc
							try {
								templateDocument = new PDFDocument( dataStream );
								isPDF = true;

							} catch( Exception ) {
								// It wasn't a PDF
								isPDF = false;
							} finally {
								dataStream.Position = 0;
							}
						}

						// A non-empty payload that is neither format is rejected.
						if( !isFDF && !isPDF ) {
							throw new ApplicationException("Content Central could not load FDF or PDF data.");
						}
					}
					// Applied to whichever document is now templateDocument: the template or the
					// parsed submission.
					templateDocument.SerialNumber = Pdf4NetSerialNumber;
					templateDocument.PageLayout = PDFPageLayout.SinglePage;

					// For a full PDF the submitted bytes are returned verbatim, and the field
					// values are read from the parsed submission.
					if( isPDF ) {
						// Copy the submitted PDF
						Byte[] buffer = new Byte[4096];
						int read;
						while( ( read = dataStream.Read( buffer, 0, buffer.Length ) ) > 0 ) {
							outputStream.Write( buffer, 0, read );
						}
						outputStream.Position = 0;
						// Tells the caller the stream is the uploaded file itself, not a PDF
						// rebuilt from the template.
						outputStreamIsRawPdfFromInputStream = true;

						// Unlike the other paths, the submit button is not hidden here because the
						// raw bytes are returned unchanged.
						dFormFields = GetFormFields( templateDocument, docTypeId, CaptureFormType.Pdf );
					}

					// Runs only for FDF or empty payloads, where the template has to be filled and
					// saved.
					if( outputStream.Length == 0 ) {
						// Validate the field locks and annotations
						List<String> multipageTextBoxNames = new List<String>();
						//Used because some versions of Acrobat forget the 'read only' flag
						Dictionary<String, bool> readOnlyByFieldName = new Dictionary<String, bool>();
						// Records multiline text boxes and per-name read-only flags before
						// ImportData; the first occurrence of a name wins.
						foreach( PDFField field in templateDocument.Form.Fields ) {
							if( field.GetType() == typeof( PDFTextBoxField ) ) {
								if( ( (PDFTextBoxField)field ).Multiline ) {
									multipageTextBoxNames.Add( field.Name );
								}
							}

							if( !readOnlyByFieldName.ContainsKey( field.Name ) ) {
								readOnlyByFieldName.Add( field.Name, field.ReadOnly );
							}
						}

						// The submission must add at least minimumAnnotations annotations beyond
						// the original template, not counting push-button widgets, or
						// ApplicationException is thrown. minimumAnnotations must have a value
						// when this option is on.
						if( allowRevisionsByAnnotationsOnly ) {
							//Count Annotations in the original template
							int annotationsCountOriginal = 0;
							// Counts annotations on every page; push-button widgets are excluded
							// so the form's own buttons do not count.
							foreach( PDFPage page in originalTemplateDocument.Pages ) {
								foreach( PDFAnnotation pa in page.Annotations ) {
									if( !( pa is PDFPushButtonWidget ) ) {
										annotationsCountOriginal++;
									}
								}
							}

							//Count Annotations in the submitted document
							int annotationsCountRevised = 0;
							foreach( PDFPage page in templateDocument.Pages ) {
								foreach( PDFAnnotation pa in page.Annotations ) {
									if( !( pa is PDFPushButtonWidget ) ) {
										annotationsCountRevised++;
									}
								}
							}

							// Example: 3 in the original, 4 in the revision and a minimum of 1
							// gives 4 - 3 = 1, which passes; a minimum of 2 throws.
							if( ( annotationsCountRevised - annotationsCountOriginal ) < minimumAnnotations.Value ) {
								throw new ApplicationException( LocalizedResources.SR_DocTypeCaptureForm_NotEnoughAnnotations );
							}
						}

						// Imported only after the annotation check, so a rejected revision never
						// has data merged into it.
						if( isFDF ) {
							templateDocument.Form.ImportData( importedDataFile, true );
						}

						// A few fields should remain multiple-line
						foreach( String name in multipageTextBoxNames ) {
							( templateDocument.Form.Fields[name] as PDFTextBoxField ).Multiline = true;
						}

						foreach( PDFField field in templateDocument.Form.Fields ) {
							if( readOnlyByFieldName.Keys.Contains( field.Name ) ) {
								field.ReadOnly = readOnlyByFieldName[field.Name];
							}
						}

						string fullSubmitButtonName = submitButtonName;
						// Replaces dFormFields with the filled values and disarms and hides the
						// named submit button.
						dFormFields = GetAcroFormFieldsAndHideSubmitButton( templateDocument, docTypeId, fullSubmitButtonName );

						// Give the submit button a font when the submission was a PDF
						if( isPDF && templateDocument.Form.Fields[fullSubmitButtonName] != null ) {
							Double fontSize = 12; //arbitrarily large font size because its invisible anyway
							templateDocument.Form.Fields[fullSubmitButtonName].Widgets[0].Font =
								new PDFFont( PDFFontFace.Helvetica, fontSize );
						}

						// The rebuilt PDF is saved and rewound for the caller;
						// outputStreamIsRawPdfFromInputStream stays unchanged.
						templateDocument.Form.NeedAppearances = true;
						templateDocument.Save( outputStream );
						outputStream.Position = 0;
					}
					// Counted on the document that was returned or saved: the parsed submission
					// for a PDF payload, or the filled template.
					signatureCount = GetSignatureCount( templateDocument );
					break;
				case CaptureFormType.Xfa:
					// The template is disposed at the end of this branch; any submitted PDF is
					// parsed separately and only copied.
					using( PDFDocument outputDocument = new PDFDocument( formTemplate ) ) {
						outputDocument.SerialNumber = Pdf4NetSerialNumber;
						outputDocument.PageLayout = PDFPageLayout.SinglePage;

						// Marks the FDF path so the final step does not overwrite the FDF values
						// with values read back from the template.
						Boolean isFdfOverXfa = false;

						// With an empty payload, all probes are skipped and the template itself is
						// returned, with its fields read and its submit button cleared.
						if( dataStream.Length > 0 ) {

							// Is this a XFA XDP posted to us?
							try {
								// First try: an XDP package wrapping a base64 PDF, whose bytes
								// become the returned stream.
								XmlDocument d = TryLoadXdpAndReturnXml( dataStream );
								if( d != null ) {
									Byte[] arr = TryExtractPdfFromXdpAndReturnByteArray( d );
									if( arr != null && arr.GetLength( 0 ) > 0 ) {
										outputStream.Write( arr, 0, arr.GetLength( 0 ) );
										outputStream.Position = 0;
										// Set before the parse so that, even if field extraction
										// throws, the flag matches the bytes already written.
										outputStreamIsRawPdfFromInputStream = true;
										using( PDFDocument importDataDocument = new PDFDocument( outputStream ) ) {
											dFormFields = GetFormFields( importDataDocument, docTypeId, CaptureFormType.Xfa );
											signatureCount = GetSignatureCount( importDataDocument );
											outputStream.Position = 0;

											importDataDocument.Dispose();
										}
									}
								}
							} catch {
								//Not actually XDP stream, allow fall-through. Might have a PDF
							}

							// Second try: the payload itself is a PDF, which is then copied
							// verbatim.
							if( outputStream.Length == 0 ) {
								try {
									// Is this a XFA PDF posted to us?
									dataStream.Position = 0;
									bool istream2Pdf = false;
									// A failed parse leaves istream2Pdf false, so nothing is
									// copied and the FDF probe runs.
									using( PDFDocument importDataDocument = new PDFDocument( dataStream ) ) {
										dFormFields = GetFormFields( importDataDocument, docTypeId, CaptureFormType.Xfa );
										signatureCount = GetSignatureCount( importDataDocument );
										istream2Pdf = true;
										importDataDocument.Dispose();
									}
									if( istream2Pdf ) {
										dataStream.Position = 0;
										Byte[] dataStreamBytes = new Byte[dataStream.Length];
										dataStream.Read( dataStreamBytes, 0, Convert.ToInt32( dataStream.Length ) );
										outputStream.Write( dataStreamBytes, 0, dataStreamBytes.Length );

										dataStreamBytes = null;
										outputStream.Position = 0;
										// The copied bytes are the raw upload, so the caller gets
										// the same flag as for the XDP case.
										outputStreamIsRawPdfFromInputStream = true;
									}
								} catch {
								}

								// Third try: FDF; if that fails, the payload is imported as XFA
								// data XML.
								if( outputStream.Length == 0 ) {

									// Is this a XFA FDF posted to us?
									FDFFile importedXfaDataFile = null;
									try {
										dataStream.Position = 0;
										importedXfaDataFile = FDFFile.FromStream( dataStream );
									} catch {
										// Not actually an FDF
									} finally {
										dataStream.Position = 0;
									}

									// Is this a XFA FDF posted to us?
									if( importedXfaDataFile != null ) {
										// Set before the import so the final step keeps the values
										// read from the FDF.
										isFdfOverXfa = true;
										try {
											outputDocument.Form.ImportData( importedXfaDataFile, true );
										} catch {
											//Will fail in most cases, but it can't hurt to have it
										}

										// Added to the caller's existing dFormFields rather than a
										// new map; unnamed entries are skipped and null becomes
										// "".
										foreach( FDFField field in importedXfaDataFile.Fields ) {
											if( !String.IsNullOrEmpty( field.Name ) ) {
												dFormFields[field.Name] = ( field.Value ?? "" );
											}
										}
										XFAField[] allFields = GetAllXFAFieldsFromPDF( outputDocument );
										if( allFields != null && allFields.Length > 0 ) {
											for( int i = 0; i < allFields.Length; i++ ) {
												if( allFields[i] is XFAHttpSubmitButtonField &&
													allFields[i].Name == submitButtonName ) {
													( allFields[i] as XFAHttpSubmitButtonField ).Url = null;
													break;
												}
											}
										}
										// Signatures are counted on the template; XML payloads do
										// not update signatureCount.
										signatureCount = GetSignatureCount( outputDocument );
									} else { // Not an FDF
										// Is this a XFA XML posted to us?
										dataStream.Position = 0;
										// A failure to import the XML is not caught and reaches
										// the caller.
										outputDocument.XFAForm.ImportData( dataStream, XFADataFormat.Xml );
										dFormFields = GetXfaFormFieldsAndHideSubmitButton( outputDocument, docTypeId, submitButtonName );
									} // End of PDF attempt
								}
							}
						}

						// Saves the template, filled or not, whenever no submitted PDF was copied.
						// Its fields are re-read unless they came from FDF.
						if( outputStream.Length == 0 ) {
							if( !isFdfOverXfa ) {
								dFormFields = GetXfaFormFieldsAndHideSubmitButton( outputDocument, docTypeId, submitButtonName );
							}
							outputDocument.Form.NeedAppearances = true;

							outputDocument.Save( outputStream );
							outputStream.Position = 0;
						}
					}
					break;
			}

			// Applies to every branch, including raw PDFs, just before the stream is handed back.
			RejectUnsafeFormFieldValues( dFormFields );

			// The stream is positioned at 0 whenever content was written to it.
			return outputStream;
		}

		/// <summary>
		/// Returns a PDF stream whose submit button posts to a new capture session, or null when no
		/// submission is allowed. Plain .pdf files of a type with an enabled dynamic form get a
		/// generated "adm_submit" button. Other documents qualify only if they are capture forms
		/// that allow revisions and have no signatures. The caller owns the returned stream.
		/// </summary>
		public static System.IO.MemoryStream TryGetCaptureFormStream( 
			String docPath, 
			Guid docTypeId, 
			Guid docId, 
			Guid docVersionId, 
			Guid userId, 
			String urlSchemeAndServer, 
			String urlApplicationPath, 
			String sessionId = null,
			bool isChrome = false )
		{
			// Read for its CaptureUIDisplayInternalSubmitFeedback flag, which together with
			// isChrome decides whether the submit action is wrapped in JavaScript.
			XmlKeyedSection.CaptureUISettings settings = new XmlKeyedSection.CaptureUISettings();

			// Is this a dynamic capture form attempt?
			if( Path.GetExtension( docPath ).ToLower() == ".pdf" &&
				DocTypeCaptureFormCollection.GetEnabledDynamicCountByDocType( docTypeId ) > 0 ) {
				// The version Id is trusted to exist; its capture-form state decides whether a
				// button is added.
				DocumentVersion docVersion = new DocumentVersion();
				docVersion.LoadByPrimaryKey( docVersionId );
				// True only when this call created the form record, in which case the PDF cannot
				// already contain the button.
				bool versionHadNoCaptureForm = false;
				//If document doesn't have an existing capture form, give it one (for live, no signatures have been applied) 
				bool noExistingFormFields = true;

				// An existing capture-form version with any signature gets no new button, and the
				// method falls through to return null.
				if( docVersion.IsCaptureForm.Value ) {
					if( docVersion.DocumentVersionForm.SignatureCount > 0 ) {
						noExistingFormFields = false;
					}
				} else {
					//add a capture form to the database and output stream
					DocTypeCaptureForm dtcf = new DocTypeCaptureForm();
					// The form record for a plain PDF is based on this document type's dynamic
					// form, with no field values and zero signatures.
					dtcf.LoadDynamicByDocType( docTypeId );
					// docVersion is passed by ref, so the version carries its new
					// DocumentVersionForm into the code below.
					Document.CreateDocumentVersionFormRecord( ref docVersion, dtcf,
						new Dictionary<String, String>(), 0 );
					docVersion.Save();
					versionHadNoCaptureForm = true;
				}

				// Button position, caption, visibility and session lifetime are all read from the
				// version's form record, not from the current dynamic form definition.
				if( noExistingFormFields ) {

					// Routing
					int expirationMultiplier = docVersion.DocumentVersionForm.ExpirationMultiplier.Value;
					DocTypeCaptureForm.ExpirationIntervalType expirationInterval =
						docVersion.DocumentVersionForm.ExpirationIntervalEnum;
					VisibilityType submitButtonVisibilityType =
						docVersion.DocumentVersionForm.SubmitButtonVisibilityEnum;
					String submitButtonCaption = docVersion.DocumentVersionForm.SubmitButtonName;
					Double submitLeft = (Double)docVersion.DocumentVersionForm.SubmitLeft.Value;
					Double submitTop = (Double)docVersion.DocumentVersionForm.SubmitTop.Value;
					Double submitWidth = (Double)docVersion.DocumentVersionForm.SubmitWidth.Value;
					Double submitHeight = (Double)docVersion.DocumentVersionForm.SubmitHeight.Value;

					// Session establish
					CaptureFormSession session = GetNewCaptureFormSession(
						docTypeId, docId, userId, expirationInterval, expirationMultiplier );
					// The session Id is placed in the URL, so each opening of the document posts
					// back to its own session.
					Dravobex.NetExt.UrlParams urlParams = GetCaptureFormUrlParams(
						session.Id.Value, urlSchemeAndServer, urlApplicationPath );
					// An optional sessionId is added as a further URL parameter when supplied.
					if( !String.IsNullOrEmpty( sessionId ) ) {
						urlParams["sessionId"] = sessionId;
					}

					// Open the document for em
					using( PDFDocument outputDocument = new PDFDocument( docPath ) ) {
						// Returned to the caller, so it is not disposed here.
						MemoryStream mStream = new MemoryStream();
						outputDocument.SerialNumber = Pdf4NetSerialNumber;

						// The generated button always has this fixed name, which lets a later call
						// find and reuse it.
						String buttonName = "adm_submit";
						PDFPushButtonField submitField = new PDFPushButtonField( buttonName );
						Boolean submitButtonExisted = false;

						// Only a version that already had a form can contain a previous button;
						// its old action is removed and the current settings are applied below.
						if( !versionHadNoCaptureForm ) {
							// remove the existing "Submit" button if it's a PDF form.
							foreach( PDFField field in outputDocument.Form.Fields ) {
								if( field.GetType() == typeof( PDFPushButtonField ) &&
								field.Name == buttonName ) {
									submitButtonExisted = true;
									// The existing field object is reused, so its position and
									// caption are updated in place.
									submitField = field as PDFPushButtonField;
									//Will be set below using the captured existing properties
									submitField.Widgets[0].MouseUp = null;
									break;
								}
							}
						}

						// Assumes the button has at least one widget; a new PDFPushButtonField is
						// used through its first widget.
						PDFPushButtonWidget widget = submitField.Widgets[0] as PDFPushButtonWidget;
						widget.Caption = submitButtonCaption;
						widget.Font = new PDFFont( PDFFontFace.Helvetica, 10 );
						// Stored position and size are multiplied by 72, the number of PDF units
						// per inch; for example a left value of 1.5 becomes 108.
						widget.DisplayRectangle = new DisplayRectangle(
							(Double)72 * submitLeft, (Double)72 * submitTop, (Double)72 * submitWidth,
							(Double)72 * submitHeight );

						// Create the "Submit" button if it doesn't exist yet
						if( !submitButtonExisted ) {
							// Styling and visibility are set only for a new button; a reused
							// button keeps its current look and visibility.
							widget.BorderStyle = PDFBorderStyle.Beveled;
							widget.Color = new PDFRgbColor( Color.DarkGray );
							widget.BorderColor = new PDFRgbColor( Color.Gray );
							widget.BackColor = new PDFRgbColor( Color.LightGray );
							widget.VisibilityStatus = GetProperSubmitButtonVisibilityStatus( 
								GetPDFVisibilityTypeFromLocalType( submitButtonVisibilityType ) );
							// A new button is always placed on the first page.
							outputDocument.Pages[0].Fields.Add( submitField );
						}

						// Our submit action
						PDFSubmitFormAction action = new PDFSubmitFormAction();
						// The dynamic button posts the whole PDF, empty fields included, to the
						// session URL.
						action.DataFormat = SubmitDataFormat.Pdf;
						action.IncludeNoValueFields = true;
						action.Url = urlParams.Url;

						// In the isChrome case with feedback enabled, the submit is chained with a
						// script that checks required fields and confirms the submission.
						if( isChrome && settings.CaptureUIDisplayInternalSubmitFeedback ) {
							widget.MouseUp = GetJavascriptActionForChromeSubmit( action, submitButtonCaption );
						} else {
							widget.MouseUp = action;
						}
						
						// The document is re-saved into memory; the file at docPath is not
						// changed.
						outputDocument.Form.NeedAppearances = true;
						outputDocument.Save( mStream );
						mStream.Position = 0;

						return mStream;
					}
				} // if no signatures
			} else {
				// Replace the existing "Submit" button if it's a special administrator-modified form
				DocumentVersion docVersion = new DocumentVersion();
				// Non-dynamic path: the version's own form record decides everything.
				docVersion.LoadByPrimaryKey( docVersionId );

				// All three conditions must hold, namely capture form, revisions allowed and no
				// signatures; otherwise null is returned.
				if( docVersion.IsCaptureForm.Value ) {
					if( docVersion.DocumentVersionForm.AllowSubmitRevisions.Value ) {
						if( docVersion.DocumentVersionForm.SignatureCount == 0 ) {
							// Session establish
							// Create Document Session (for the UI)
							CaptureFormSession session = GetNewCaptureFormSession(
								docTypeId, docId, userId, docVersion.DocumentVersionForm.ExpirationIntervalEnum,
									docVersion.DocumentVersionForm.ExpirationMultiplier.Value );
							UrlParams urlParams = GetCaptureFormUrlParams( session.Id.Value, urlSchemeAndServer, urlApplicationPath );
							if( !String.IsNullOrEmpty( sessionId ) ) {
								urlParams["sessionId"] = sessionId;
							}

							MemoryStream outputStream = new MemoryStream();

							// The file is read from the version's stored path and re-saved into a
							// new stream, so the stored file is left unchanged.
							using( PDFDocument pdfDoc = new PDFDocument( docVersion.GetDocPath() ) ) {
								pdfDoc.SerialNumber = Pdf4NetSerialNumber;

								switch( docVersion.DocumentVersionForm.FormTypeEnum ) {
									case CaptureFormType.Pdf:
										// Change the action of the current "Submit" button.
										PDFSubmitFormAction action = new PDFSubmitFormAction();
										// Set when any signature field exists; it decides below
										// whether the whole PDF must be posted instead of XFDF.
										bool foundSignatureField = false;
										foreach( PDFField field in pdfDoc.Form.Fields ) {
											// Every push button whose name matches the form's
											// submit button gets the same action object, plus
											// visibility taken from the stored setting and
											// normalized to an on-screen state.
											if( field.GetType() == typeof( PDFPushButtonField ) &&
												field.Name == docVersion.DocumentVersionForm.SubmitButtonName ) {
												// XFDF posts field data only, which is the default
												// for revisions.
												action.DataFormat = SubmitDataFormat.Xfdf;
												action.IncludeNoValueFields = true;
												action.Url = urlParams.Url;

												if( isChrome && settings.CaptureUIDisplayInternalSubmitFeedback ) {
													( (PDFPushButtonField)field ).Widgets[0].MouseUp =
														GetJavascriptActionForChromeSubmit( action, docVersion.DocumentVersionForm.SubmitButtonName );
												} else {
													( (PDFPushButtonField)field ).Widgets[0].MouseUp = action;
												}
												( (PDFPushButtonField)field ).Widgets[0].VisibilityStatus = GetProperSubmitButtonVisibilityStatus(
													GetPDFVisibilityTypeFromLocalType( docVersion.DocumentVersionForm.SubmitButtonVisibilityEnum ) );
											} else if( field is PDFSignatureField ) {
												foundSignatureField = true;
											}
										}

										// The format stays XFDF unless SupportAnnotationField is
										// set, or a signature field exists and
										// SupportSignatureField is set. Posting the PDF carries
										// annotations and signatures with the data.
										if( !docVersion.DocumentVersionForm.SupportAnnotationField.Value ) {
											if( !foundSignatureField ) {
												break;
											} else if( !docVersion.DocumentVersionForm.SupportSignatureField.Value ) {
												break;
											}
										}

										// Changes the DataFormat of the same action object
										// assigned to the buttons above.
										action.DataFormat = SubmitDataFormat.Pdf;
										break;
									case CaptureFormType.Xfa:
										// Every matching XFA submit button (no break) is pointed
										// at the session URL.
										foreach( XFAField field in GetAllXFAFieldsFromPDF( pdfDoc ) ) {
											if( field is XFAHttpSubmitButtonField && field.Name == docVersion.DocumentVersionForm.SubmitButtonName ) {
												( field as XFAHttpSubmitButtonField ).Url = urlParams.Url;
											}
										}
										break;
								}
								// Saved into memory only; the caller receives the stream at
								// position 0.
								pdfDoc.Form.NeedAppearances = true;
								pdfDoc.Save( outputStream );
								outputStream.Position = 0;

								return outputStream;
							}
						}
					}
				}
			}

			//Nothing
			return null;
		}

		/// <summary>
		/// Builds a JavaScript action whose child actions run the form submit and then the
		/// confirmation script.
		/// </summary>
		public static PDFJavaScriptAction GetJavascriptActionForChromeSubmit( PDFSubmitFormAction sfa, string submitButtonName )
		{
			PDFJavaScriptAction action = new PDFJavaScriptAction();
			action.Actions.Add( sfa );
			action.Actions.Add( GetJavaScriptActionForSubmitConfirmation( submitButtonName ) );
			return action;
		}

		/// <summary>
		/// Produces viewer JavaScript that looks for the first required field whose value is empty,
		/// null, or "Off" for a radio button. If one is found it alerts the field name; otherwise
		/// it alerts the completion message and hides the submit button.
		/// </summary>
		private static PDFJavaScriptAction GetJavaScriptActionForSubmitConfirmation( string submitButtonName ) {
			PDFJavaScriptAction action = new PDFJavaScriptAction();
			// Placeholders: {0} and {1} wrap the missing field's name, {2} is the button to hide
			// and {3} is the completion text. Doubled braces produce the literal JavaScript
			// braces.
			action.Script = String.Format( "var requiredField = \"\";\r\n" +
				"for (var i = 0; i < this.numFields; i++) {{\r\n" +
				"    var fname = this.getNthFieldName(i);\r\n" +
				"    var f = this.getField(fname);\r\n" +
				"    if (f != null) {{\r\n" +
				"        try {{\r\n" +
				"            if (!f.required)\r\n" +
				"                continue;\r\n" +
				"        }}\r\n" +
				"        catch (ex) {{ continue; }}\r\n" +
				"        if (f.value == \"\" || f.value == null || (f.type == \"radiobutton\" && f.value == \"Off\")) {{\r\n" +
				"            requiredField = fname;\r\n" +
				"            break;\r\n" +
				"        }}\r\n" +
				"    }}\r\n" +
				"}}\r\n" +
				"\r\n" +
				"if (requiredField != \"\") {{\r\n" +
				"   app.alert(\"{0} \" + requiredField + \" {1}\");\r\n" +
				"}}\r\n" +
				"else {{\r\n" +
				"    app.alert(\"{3}\");\r\n" +
				"    this.getField(\"{2}\").hidden = true;\r\n" +
				"}}", Resources.PDFSubmit_RequiredField, Resources.PDFSubmit_IsNotComplete, submitButtonName, Resources.PDFSubmitComplete );
			return action;
		}

		/// <summary>
		/// Creates a QCard for this user, document type and document, saves it, then creates and
		/// saves a session tied to it. Its creation time is now in UTC and its expiration comes
		/// from the interval and multiplier, for example 12 and Hour.
		/// </summary>
		private static CaptureFormSession GetNewCaptureFormSession( Guid docTypeId, Guid docId, Guid userId,
			DocTypeCaptureForm.ExpirationIntervalType expirationInterval, int expirationMultiplier )
		{
			// The QCard is saved first because the session stores its Id.
			QCard qCard = new QCard();
			qCard.SetReplaceAtomic( userId, docTypeId, docId, false, null );
			qCard.Save();

			CaptureFormSession session = new CaptureFormSession();
			session.AddNew();
			session.QCardId = qCard.Id.Value;
			var utcNow = DateTime.UtcNow;
			session.CreatedUtc = utcNow;
			// The same utcNow is used for CreatedUtc and as the base for the expiration, so both
			// times agree.
			session.SetExpiration( utcNow, expirationMultiplier, expirationInterval );
			session.Save();

			return session;
		}
		/// <summary>
		/// Builds the upload URL from the server part and the application path, then adds the
		/// session Id in "N" format (32 hex digits, no hyphens) as the id parameter.
		/// </summary>
		private static Dravobex.NetExt.UrlParams GetCaptureFormUrlParams( Guid captureFormSessionId,
			String urlSchemeAndServer, String urlApplicationPath )
		{
			string returnUrl = String.Format( @"{0}{1}/Capture/CaptureFormUpload.aspx", urlSchemeAndServer,
				( urlApplicationPath.Length > 1 ? urlApplicationPath : "" ) );

			Dravobex.NetExt.UrlParams urlParams = new Dravobex.NetExt.UrlParams( returnUrl );
			urlParams["id"] = captureFormSessionId.ToString( "N" );
			return urlParams;
		}
		/// <summary>
		/// Parses the stream as XML from its current position and returns null on any failure.
		/// Callers reset the stream's position before trying another format.
		/// </summary>
		public static XmlDocument TryLoadXdpAndReturnXml( Stream xdpStream )
		{
			try {
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the posted XML are
				// not fetched.
				doc.XmlResolver = null;
				doc.Load( xdpStream );

				return doc;
			} catch { }
			return null;
		}

		/// <summary>
		/// Looks for root child "pdf", then its child "document", then its child "chunk", and
		/// returns the base64-decoded text of the first chunk found. A missing element or invalid
		/// base64 gives null.
		/// </summary>
		public static Byte[] TryExtractPdfFromXdpAndReturnByteArray( XmlDocument xmlDoc )
		{
			try {
				// Node Name is the qualified name, so only elements written without a prefix match
				// these literals.
				foreach( XmlNode xnFirstLevel in xmlDoc.DocumentElement.ChildNodes ) {
					if( xnFirstLevel.Name == "pdf" ) {
						foreach( XmlNode xnSecondLevel in xnFirstLevel.ChildNodes ) {
							if( xnSecondLevel.Name == "document" ) {
								foreach( XmlNode xnThirdLevel in xnSecondLevel.ChildNodes ) {
									if( xnThirdLevel.Name == "chunk" ) {
										return Convert.FromBase64String( xnThirdLevel.InnerText );
									}
								}
							}
						}
					}
				}
			} catch { }

			return null;
		}

		/// <summary>
		/// Counts signature fields whose Value is a non-empty string; unsigned fields and
		/// non-string values are not counted.
		/// </summary>
		public static int GetSignatureCount( PDFDocument pdfDoc )
		{
			int signatureCount = 0;

			foreach( PDFField field in pdfDoc.Form.Fields ) {
				if( field is PDFSignatureField && field.Value != null && field.Value is string && !String.IsNullOrEmpty( field.Value as string ) ) {
					signatureCount++;
				}
			}

			return signatureCount;
		}

		/// <summary>
		/// Inits a Dictionary of field names and values
		/// AND
		/// Hides the submit button and removes its action.
		/// </summary>
		public static Dictionary<String, String> GetAcroFormFieldsAndHideSubmitButton( PDFDocument pdfDoc,
			Guid docTypeId, String submitButtonName )
		{
			// Values are read before the button is changed, so the result matches the submitted
			// form.
			Dictionary<String, String> dFormFields =
				GetFormFields( pdfDoc, docTypeId, CaptureFormType.Pdf );

			// Every exact PDFPushButtonField with the given name has its mouse-up action removed
			// and is hidden.
			foreach( PDFField field in pdfDoc.Form.Fields ) {
				if( field.GetType() == typeof( PDFPushButtonField ) &&
					field.Name == submitButtonName ) {
					( field as PDFPushButtonField ).Widgets[0].MouseUp = null;
					( (PDFPushButtonField)field ).Widgets[0].VisibilityStatus = PDFFieldWidgetVisibilityStatus.Hidden;
				}
			}
			return dFormFields;
		}

		/// <summary>
		/// XFA counterpart: reads the values, then clears the Url of every submit button with the
		/// given name.
		/// </summary>
		public static Dictionary<String, String> GetXfaFormFieldsAndHideSubmitButton( PDFDocument pdfDoc,
			Guid docTypeId, String submitButtonName )
		{
			Dictionary<String, String> dFormFields =
				GetFormFields( pdfDoc, docTypeId, CaptureFormType.Xfa );
			// GetAllXFAFieldsFromPDF returns null when the document has no XFA subforms.
			foreach( XFAField field in GetAllXFAFieldsFromPDF( pdfDoc ) ) {
				if( field is XFAHttpSubmitButtonField && field.Name == submitButtonName ) {
					XFAHttpSubmitButtonField sf = field as XFAHttpSubmitButtonField;
					sf.Url = null;
				}
			}

			return dFormFields;
		}

		/// <summary>
		/// Writes new field values into a stored capture-form file. It returns false for signed
		/// forms and missing files. For a file known to a Document, it returns false unless the
		/// path is that document's current major version. File-lock errors are retried.
		/// </summary>
		public static bool UpdateCaptureFormFields( String docPath, Guid docTypeId,
			Dictionary<String, String> fieldNamesAndValues, CaptureFormType formType,
			int signatureCount )
		{
			//We don't need to do anything at all here
			if( signatureCount > 0 || !File.Exists( docPath ) ) {
				return false;
			}

			// The file work is wrapped in a delegate so the retry helper can run it again after a
			// sharing or lock violation.
			Func<bool> updateCaptureForm = () =>
				UpdateCaptureFormFieldsCore(docPath, docTypeId, fieldNamesAndValues, formType, signatureCount);

			// A path that no Document row claims is updated directly with retries, without a
			// transaction or version check.
			Document document = new Document();
			if( !document.LoadByDocPath( docPath ) ) {
				return RetryCaptureFormFileAccess( updateCaptureForm );
			}

			// The transaction covers the row lock taken by LoadForPropertyUpdate and the file
			// update; it commits only after the update has run.
			using( var transactionScope = new DatabaseTransactionScope() )
			{
				Document lockedDocument = new Document();
				// If the row cannot be loaded for update, nothing is written and the uncommitted
				// scope is disposed.
				if( !lockedDocument.LoadForPropertyUpdate( document.Id.Value ) ) {
					return false;
				}

				// Prevents writing into a path that is no longer the current major version's file.
				bool updated = UpdateCaptureFormAtCurrentPath(
					docPath, lockedDocument.CurrentVersionMajor.GetDocPath(), updateCaptureForm );
				// Completed even when the update returned false, since a false result is not an
				// error.
				transactionScope.Complete();
				return updated;
			}
		}

		/// <summary>
		/// Runs the update only when both paths resolve to the same full path, compared without
		/// case. For example, "C:\Docs\a.pdf" and "c:\docs\.\A.PDF" match.
		/// </summary>
		internal static bool UpdateCaptureFormAtCurrentPath( String requestedPath, String currentPath,
			Func<bool> update )
		{
			if( !string.Equals( Path.GetFullPath( requestedPath ), Path.GetFullPath( currentPath ), StringComparison.OrdinalIgnoreCase ) ) {
				return false;
			}

			return RetryCaptureFormFileAccess( update );
		}

		/// <summary>
		/// Retries action for up to 30 seconds while it fails with a sharing or lock violation; any
		/// other exception, or a violation after time runs out, is rethrown. Example: a failure at
		/// 29,900 ms leaves 100 ms, so the wait is 100 ms and the next failure rethrows.
		/// </summary>
		internal static T RetryCaptureFormFileAccess<T>( Func<T> action )
		{
			int timeoutMs = 30000;
			System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();

			while( true ) {
				try {
					// A successful call returns at once; the action must tolerate being run
					// several times.
					return action();
				} catch( Exception error ) {
					int remainingMs = timeoutMs - (int)stopwatch.ElapsedMilliseconds;
					// The original exception is rethrown with its stack trace intact.
					if( !IsSharingOrLockViolation( error ) || remainingMs <= 0 ) {
						throw;
					}

					// Waits 200 ms between attempts, or less when less time remains.
					System.Threading.Thread.Sleep( Math.Min( 200, remainingMs ) );
				}
			}
		}

		/// <summary>
		/// Walks the exception and all inner exceptions, looking for Win32 error 32 (sharing
		/// violation) or 33 (lock violation).
		/// </summary>
		private static bool IsSharingOrLockViolation( Exception error )
		{
			for( Exception current = error; current != null; current = current.InnerException ) {
				IOException ioError = current as IOException;
				System.ComponentModel.Win32Exception win32Error = current as System.ComponentModel.Win32Exception;
				// For an IOException, the low 16 bits of HResult are taken; for example 0x80070020
				// gives 0x20, which is 32. A Win32Exception supplies its NativeErrorCode instead.
				int? errorCode = ioError != null ? (int?)( ioError.HResult & 0xffff ) : win32Error?.NativeErrorCode;
				if( errorCode == 32 || errorCode == 33 ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does the file edit: it opens the PDF at docPath, writes the values by form type, and
		/// saves over the same path. It repeats the signature and existence checks because it can
		/// be called directly.
		/// </summary>
		internal static bool UpdateCaptureFormFieldsCore( String docPath, Guid docTypeId,
			Dictionary<String, String> fieldNamesAndValues, CaptureFormType formType,
			int signatureCount )
		{
			// A signed form is never rewritten, since changing it would change the signed content.
			if( signatureCount > 0 ) {
				return false;
			}

			if( !File.Exists( docPath ) ) {
				return false;
			}

			// The file is opened by path and saved back to that same path while the document is
			// still open.
			using( PDFDocument doc = new PDFDocument( docPath ) ) {

				doc.SerialNumber = Pdf4NetSerialNumber;
				doc.PageLayout = PDFPageLayout.SinglePage;

				switch( formType ) {
					case CaptureFormType.Pdf:
						foreach( PDFField f in doc.Form.Fields ) {
							// Only exact text box, radio list and drop-down types are updated;
							// names are matched through the dictionary's comparer, and fields with
							// no entry keep their values.
							if( f.GetType() == typeof( PDFTextBoxField ) ) {
								String val = "";
								if( fieldNamesAndValues.TryGetValue( f.Name, out val ) ) {
									PDFTextBoxField textBox = f as PDFTextBoxField;
									textBox.Value = val;
									textBox.Text = val;
								}
							} else if( f.GetType() == typeof( PDFRadioButtonListField ) ) {
								String val;
								if( fieldNamesAndValues.TryGetValue( f.Name, out val ) ) {
									PDFRadioButtonListField ff = (PDFRadioButtonListField)f;
									// An empty value or "Off" clears the selection, but only if
									// something is selected.
									if( String.IsNullOrEmpty( val ) || val == "Off" ) {
										if( ff.SelectedIndex != -1 ) {
											ff.SelectedValue = null; //Set to "no selection
										}
									} else if( ff.SelectedValue != val ) {
										// Counts widgets whose export value equals val. Example:
										// export values "A", "B", "A" and val "A" give 2 matches,
										// so the value is set only if RadiosInUnison is on.
										int matchingExportValues = 0;
										foreach( var radioChoice in ff.Widgets ) {
											PDFRadioButtonItem radioChoiceItem = (PDFRadioButtonItem)radioChoice;
											if( radioChoiceItem.ExportValue == val ) {
												++matchingExportValues;
											}
										}
										// Zero matches leave the selection as it was.
										if( matchingExportValues == 1 || ( matchingExportValues > 1 && ff.RadiosInUnison ) ) {
											ff.SelectedValue = val;
										}
									}
								}
							} else if( f.GetType() == typeof( PDFDropDownListField ) ) {
								// An existing item is selected on an exact Value match; otherwise
								// the value is added as a new item and selected, so any text is
								// accepted.
								String val = "";
								if( fieldNamesAndValues.TryGetValue( f.Name, out val ) ) {
									PDFDropDownListField pddlf = f as PDFDropDownListField;
									PDFListItem item = new PDFListItem( val, val );

									Boolean found = false;
									foreach( PDFListItem newItem in pddlf.Items ) {
										if( newItem.Value == item.Value ) {
											found = true;
											item = newItem;
											break;
										}
									}

									//This means this is an "Editable" dropdown so we need to deal with
									//the "wild malice"
									if( !found ) {
										// The new item uses the value as both display text and
										// export value.
										pddlf.Items.Add( item );
									}

									// item is either the matched existing item or the one just
									// added.
									pddlf.SelectedItem = item;
								}
							}
						}
						break;

					case CaptureFormType.Xfa:
						// The XFA fields are updated in place; the returned array is not needed
						// here.
						UpdateCaptureFormXFAFields( doc, docTypeId, fieldNamesAndValues );
						break;
				}

				// Asks viewers to regenerate field appearances from the new values.
				doc.Form.NeedAppearances = true;
				// Overwrites the source file; a sharing violation here is what the retry helper
				// catches.
				doc.Save( docPath );

				return true;
			}
		}

		/// <summary>
		/// Writes values into XFA fields matched by exact name through the dictionary, and returns
		/// the field array it walked. Failures on date and radio fields are ignored field by field.
		/// </summary>
		public static XFAField[] UpdateCaptureFormXFAFields( PDFDocument pdfDoc, Guid docTypeId,
			Dictionary<String, String> fieldNamesAndValues )
		{
			XFAField[] xfaFields = GetAllXFAFieldsFromPDF( pdfDoc );

			for( int i = 0; i < xfaFields.Length; i++ ) {
				XFAField field = xfaFields[i];
				String val = "";
				// A field without a dictionary entry is left unchanged.
				if( fieldNamesAndValues.TryGetValue( field.Name, out val ) ) {
					if( field is XFATextEditField ) {
						XFATextEditField te = field as XFATextEditField;
						// Both Text and Value are set so the displayed and the stored value agree.
						te.Text = val;
						te.Value = val;

					} else if( field is XFAChoiceListField ) {
						XFAChoiceListField cb = field as XFAChoiceListField;
						XFAListItem item = new XFAListItem( val, val );

						// Choice lists only select an existing item with an exact Value match;
						// unknown values leave the selection unchanged.
						foreach( XFAListItem li in cb.Items ) {
							if( li.Value == item.Value ) {
								cb.SelectedItem = li;
								break;
							}
						}

					} else if( field is XFADateTimeEditField ) {
						XFADateTimeEditField dte = field as XFADateTimeEditField;
						DocTypeField dtf = new DocTypeField();

						if( dtf.LoadByDocTypeAndName( docTypeId, dte.Name ) ) {
							if( !String.IsNullOrEmpty( dtf.Format ) ) {
								//Parse it into a dateTime object to be passed back in to the dte
								//using the invariant culture.
								try {
									// The text is parsed with the DocTypeField's format under the
									// invariant culture; for example "03/15/2024" with
									// "MM/dd/yyyy" works, while a mismatch or a missing format
									// leaves the field as it was.
									DateTime dt = DateTime.ParseExact( val, dtf.Format, CultureInfo.InvariantCulture );
									dte.Value = dt;
								} catch {
									//Meh
								}
							}
						}
					} else if( field is XFARadioButtonListField ) {
						XFARadioButtonListField radios = field as XFARadioButtonListField;
						try {
							// An invalid choice throws inside PDF4NET and is ignored, keeping the
							// previous selection.
							radios.SelectedValue = val;
						} catch {
							//whatever. keep calm, carry on
						}
					} else if( field is XFACheckButtonField ) {
						XFACheckButtonField check = field as XFACheckButtonField;
						if( !String.IsNullOrEmpty( val ) ) {
							// "on", "yes", "y" (any case) and "1" tick the box; any other
							// non-empty text clears it, and an empty value leaves it alone.
							if( val.ToLower() == "on" || val.ToLower() == "yes" || val.ToLower() == "y" || val == "1" ) {
								check.CheckedState = XFACheckButtonState.On;
							} else {
								check.CheckedState = XFACheckButtonState.Off;
							}
						}
					}
				}
			}
			// The same array that was updated, so callers can inspect the fields they changed.
			return xfaFields;
		}

		/// <summary>
		/// Even if all pages have not yet been parsed, this will get all OF the fields we know
		/// about at this point
		/// </summary>
		public static XFAField[] GetAllXFAFieldsFromPDF( PDFDocument pdfDoc )
		{
			// Returns null, not an empty array, when there is no XFA form or it has no subforms;
			// callers must handle null.
			if( pdfDoc.XFAForm == null || pdfDoc.XFAForm.Subforms.Count == 0 ) {
				return null;
			}

			// Starts empty and is grown by the recursive walk through the ref parameter.
			XFAField[] fields = new XFAField[0];
			// Top-level subforms are walked in order, so their fields come out in document order.
			for( int i = 0; i < pdfDoc.XFAForm.Subforms.Count; i++ ) {
				GetAllXFAFieldsFromSubformRecursive( pdfDoc.XFAForm.Subforms[i], ref fields );
			}
			return fields;
		}

		/// <summary>
		/// Even if all pages have not yet been parsed, this will get all of the fields we know
		/// about at this point
		/// </summary>
		public static void GetAllXFAFieldsFromSubformRecursive( XFASubform subform, ref XFAField[] xfaFields )
		{
			// Appends this subform's own fields first, then recurses into each child subform: a
			// depth-first, pre-order walk.
			IEnumerator fieldsEnumerator = subform.Fields.GetEnumerator();
			fieldsEnumerator.Reset();

			// The array grows by one slot per field, which keeps it exactly sized at the cost of
			// repeated copying.
			while( fieldsEnumerator.MoveNext() ) {
				Array.Resize( ref xfaFields, xfaFields.Length + 1 );
				xfaFields[xfaFields.Length - 1] = (XFAField)fieldsEnumerator.Current;
			}

			// Leaves have no child subforms, which ends the recursion.
			if( subform.Subforms.Count > 0 ) {
				IEnumerator enu = subform.Subforms.GetEnumerator();
				enu.Reset();

				while( enu.MoveNext() ) {
					GetAllXFAFieldsFromSubformRecursive( (XFASubform)enu.Current, ref xfaFields );
				}
			}
		}

		/// <summary>
		/// Represents the collection of CaptureFormSessionCollection objects by DocTypeCaptureFormId
		/// </summary>
		[XmlIgnore]
		public CaptureFormSessionCollection CaptureFormSessionCollectionByDocTypeCaptureFormId
		{
			get
			{
				// Built on first access only. When this form has no Id yet, the collection stays
				// empty and the foreign key is filled later by ApplyPostSaveKeys.
				if( _CaptureFormSessionCollectionByDocTypeCaptureFormId == null ) {
					_CaptureFormSessionCollectionByDocTypeCaptureFormId = new CaptureFormSessionCollection();
					// Uses this entity's connection so the child rows are read and saved on the
					// same database.
					_CaptureFormSessionCollectionByDocTypeCaptureFormId.es.Connection.Name = this.es.Connection.Name;
					// Registered as a post-save object, so the sessions are saved after this row,
					// which lets them receive its Id.
					this.SetPostSave( "CaptureFormSessionCollectionByDocTypeCaptureFormId", _CaptureFormSessionCollectionByDocTypeCaptureFormId );

					// Loads only the sessions whose DocTypeCaptureFormId equals this Id, and
					// records the key so sessions added later get it automatically.
					if( Id.HasValue ) {
						_CaptureFormSessionCollectionByDocTypeCaptureFormId.Query.Where(
							_CaptureFormSessionCollectionByDocTypeCaptureFormId.Query.DocTypeCaptureFormId == Id );
						_CaptureFormSessionCollectionByDocTypeCaptureFormId.Query.Load();

						// Auto-hookup Foreign Keys
						_CaptureFormSessionCollectionByDocTypeCaptureFormId.fks.Add( "DocTypeCaptureFormId", Id );
					}
				}

				return _CaptureFormSessionCollectionByDocTypeCaptureFormId;
			}

			set
			{
				// Only null may be assigned; that clears the cache so the next read reloads from
				// the database.
				if( value != null ) throw new Exception( "'value' Must be null" );

				// When nothing is cached, assigning null does nothing and raises no change event.
				if( _CaptureFormSessionCollectionByDocTypeCaptureFormId != null ) {
					RemovePostSave( "CaptureFormSessionCollectionByDocTypeCaptureFormId" );
					_CaptureFormSessionCollectionByDocTypeCaptureFormId = null;

					this.OnPropertyChanged( "CaptureFormSessionCollectionByDocTypeCaptureFormId" );
				}
			}
		}

		/// <summary>
		/// Represents the encapsulated one-to-one related data
		/// </summary>
		[XmlIgnore]
		public DocTypeCaptureFormData DocTypeCaptureFormData
		{
			get
			{
				// Lazily creates the one-to-one row that holds the template bytes. Without an Id
				// it starts empty, and ItemData depends on what the new entity provides.
				if( _DocTypeCaptureFormData == null ) {
					_DocTypeCaptureFormData = new DocTypeCaptureFormData();
					_DocTypeCaptureFormData.es.Connection.Name = this.es.Connection.Name;
					// Saved after this row (post-one-save), so ApplyPostOneSaveKeys can copy the
					// new Id into it.
					this.SetPostOneSave( "DocTypeCaptureFormData", _DocTypeCaptureFormData );

					// Loads the template row by this form's Id.
					if( Id.HasValue ) {
						_DocTypeCaptureFormData.Query.Where( _DocTypeCaptureFormData.Query.DocTypeCaptureFormId == Id );
						_DocTypeCaptureFormData.Query.Load();
					}

				}

				return _DocTypeCaptureFormData;
			}

			set
			{
				// Like the session collection, only null is accepted; it drops the cached template
				// row and its save registration.
				if( value != null ) throw new Exception( "'value' Must be null" );

				if( _DocTypeCaptureFormData != null ) {
					RemovePostOneSave( "DocTypeCaptureFormData" );
					_DocTypeCaptureFormData = null;

					this.OnPropertyChanged( "DocTypeCaptureFormData" );
				}
			}
		}

		/// <summary>
		/// Represents a "UP" relationship where the foreign key is in this table.
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Loaded on first access, and only when DocTypeId is set; otherwise the property
				// returns null.
				if( _UpToDocTypeByDocTypeId == null ) {
					if( DocTypeId.HasValue ) {
						_UpToDocTypeByDocTypeId = new DocType();
						_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						// Registered as a pre-save object so the document type is saved before
						// this row and its Id can be copied in.
						this.SetPreSave( "UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId );
						_UpToDocTypeByDocTypeId.Query.Where(
							_UpToDocTypeByDocTypeId.Query.Id == DocTypeId );
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}

				return _UpToDocTypeByDocTypeId;
			}

			set
			{
				// The old pre-save registration is always removed; a non-null value registers the
				// new one.
				this.RemovePreSave( "UpToDocTypeByDocTypeId" );

				// Reference comparison decides whether a change event is raised; assigning the
				// same object again raises none.
				bool changed = !System.Object.ReferenceEquals( this._UpToDocTypeByDocTypeId, value );

				// Clearing the parent also clears the foreign key column.
				if( value == null ) {
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				} else {

					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave( "UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId );

				}

				if( changed ) this.OnPropertyChanged( "UpToDocTypeByDocTypeId" );
			}
		}

		#region Protected Methods

		/// <summary>
		/// Exposes the session collection as a child property for EntitySpaces hierarchical
		/// binding, using a CaptureFormSession as the item prototype.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			props.Add( new esPropertyDescriptor( this, "CaptureFormSessionCollectionByDocTypeCaptureFormId", typeof( CaptureFormSessionCollection ), new CaptureFormSession() ) );
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
			// Runs before this row is saved and copies the parent document type's Id into the
			// foreign key, except for deletes.
			if( !this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null ) {
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
		}

		/// <summary>
		/// After this row is saved, gives every newly added session this form's Id; existing
		/// sessions keep their key.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if( this._CaptureFormSessionCollectionByDocTypeCaptureFormId != null ) {
				foreach( CaptureFormSession obj in this._CaptureFormSessionCollectionByDocTypeCaptureFormId ) {
					if( obj.es.IsAdded ) {
						// Only added rows are stamped, because rows already in the database
						// already hold a key.
						obj.DocTypeCaptureFormId = this.Id;
					}
				}
			}
		}

		/// <summary>
		/// Stamps the Id into a newly added template row; a template row loaded from the database
		/// keeps its key.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			if( this._DocTypeCaptureFormData != null && this._DocTypeCaptureFormData.es.IsAdded ) {
				this._DocTypeCaptureFormData.DocTypeCaptureFormId = this.Id;
			}
		}

		#endregion

		#region esProperty Enum

		/// <summary>
		/// Stored as the member name in SubmitButtonVisibility. Ignored is the first member, and it
		/// is what SubmitButtonVisibilityEnum returns for unreadable values.
		/// </summary>
		public enum VisibilityType
		{
			Ignored,
			Visible,
			VisibleNonPrintable,
			Hidden,
			HiddenPrintable
		}

		#endregion

		#region DynamicQuery support
		/// <summary>
		/// Constructor used for instantiating empty object (don't remove)
		/// </summary>
		public DocTypeCaptureForm()
			: base()
		{ }

		/// <summary>
		/// Constructor used for instantiating empty object (don't remove)
		/// </summary>
		public DocTypeCaptureForm( System.Data.DataRow row )
			: base( row )
		{ }

		/// <summary>
		/// Supplies the EntitySpaces metadata for the DocTypeCaptureForm table to the base class.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return DocTypeCaptureFormMetadata.Meta(); }
		}
		/// <summary>
		/// Returns the same cached query that Query exposes, creating and initializing it on first
		/// use.
		/// </summary>
		protected override esDocTypeCaptureFormQuery GetDynamicQuery()
		{
			if( this.query == null ) {
				this.query = new DocTypeCaptureFormQuery();
				this.InitQuery( query );
			}
			return this.query;
		}


		/// <summary>
		/// Hidden from designers; conditions added through this property stay on the cached query
		/// until QueryReset or Load(query) replaces it.
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public DocTypeCaptureFormQuery Query
		{
			get
			{
				if( this.query == null ) {
					this.query = new DocTypeCaptureFormQuery();
					this.InitQuery( query );
				}
				return this.query;
			}
		}

		/// <summary>
		/// Resets the Query Object.
		/// </summary>
		public void QueryReset()
		{
			// Clearing the field makes the next Query or GetDynamicQuery call build and initialize
			// a new query.
			this.query = null;
		}


		/// <summary>
		/// Loads the object using the given query
		/// </summary>
		/// <returns>True if the load is successful</returns>
		public Boolean Load( DocTypeCaptureFormQuery query )
		{
			// The supplied query becomes the cached one; it is initialized for this entity, and
			// its Load result is returned.
			this.query = query;
			this.InitQuery( this.query );
			return this.Query.Load();
		}
		#endregion
	}
}
