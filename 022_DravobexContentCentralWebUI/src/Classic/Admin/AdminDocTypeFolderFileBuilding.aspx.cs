using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.IO;

using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Admin page for one document type's folder and file name rules. The working lists of rule
	/// items live in ViewState between postbacks and are only written to the database by Apply.
	/// Cancel discards them by redirecting away.
	/// </summary>
	public class AdminDocTypeFolderFileBuilding : DocTypeAdminForAnyCatalogBasePage
	{
		#region fields

		private DocType _editDocType = new DocType();
		private List<DocTypeFolderBuildItem> _folderDataSource = new List<DocTypeFolderBuildItem>();
		private List<DocTypeFileBuildItem> _fileDataSource = new List<DocTypeFileBuildItem>();
		private DocTypeFieldCollection _fieldDataSource = new DocTypeFieldCollection();
		private bool _hasAtLeastOneField;

		#endregion

		#region protected controls
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected wucAdminTop WucAdminTop1;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelFFB;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label1;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelCatalogName;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label2;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelCatalogDescription;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label4;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelDocType;

		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label6;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelDocTypeDescription;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected CheckBox checkFolderEnabled;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected CheckBox checkFileEnabled;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected CheckBox checkAllowUsersToBypass;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label5;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected TextBox textInvalidCharacter;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelInvalidCharacterError;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label7;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected TextBox textFolderEmptyField;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelFolderEmptyFieldError;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label8;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected GridViewWithPageInfo gvFolderItems;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelFolderItemType;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFolderItemType;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl spanFolderField;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFolderFields;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFolderDateFieldPortion;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected CheckBox checkFolderUseSubString;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl spanFolderUseSubString;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Infragistics.Web.UI.EditorControls.WebNumericEditor wneFolderNumFieldSubfolderChars;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl spanFolderText;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected TextBox textFolderText;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected WebImageButton ibAddFolderItem;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected WebImageButton ibAddNewFolderItem;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelFolderItemError;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelFolderExample;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label Label3;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected GridViewWithPageInfo gvFileItems;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected Label labelFileItemType;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFileItemType;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl spanFileField;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFileFields;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected DropDownList dlFileDateFieldPortion;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl spanFileText;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected TextBox textFileText;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected WebImageButton ibAddFileItem;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelFileItemError;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected HtmlGenericControl labelFileExample;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected WebImageButton ibApply;
		
		/// <summary>
		/// Элемент управления, который соответствует разметке ASP.NET в файле AdminDocTypeFolderFileBuilding.aspx.
		/// </summary>
		/// <remarks>Чтобы получить доступ к свойствам этого элемента, см. раздел AdminDocTypeFolderFileBuilding.aspx.cs.</remarks>
		protected WebImageButton ibCancel;

		#endregion

		#region events

		/// <summary>
		/// A missing document type id sends the user back to the document type list before anything
		/// is loaded.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			if (_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
			}

			_editDocType.LoadByPrimaryKey(_editDocTypeId);

			// When the type has no fields, the Field option is left out of both item type lists.
			_hasAtLeastOneField = DocTypeFieldCollection.GetCountByDocType(_editDocType.Id.Value) > 0;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			labelInvalidCharacterError.Visible = false;
			labelFolderEmptyFieldError.Visible = false;
			labelFolderItemError.Visible = false;
			labelFileItemError.Visible = false;

			if (!IsPostBack)
			{
				// Enter is swallowed in these boxes so it does not submit the form.
				textInvalidCharacter.Attributes.Add("onkeydown", "if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {return false;}}else {return true;}");
				textFolderEmptyField.Attributes.Add("onkeydown", "if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {return false;}}else {return true;}");
				// In the text boxes, Enter clicks the matching Add button instead of submitting
				// the form.
				textFolderText.Attributes.Add("onkeydown", "if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + ibAddFolderItem.ClientID + "').click();return false;}}else {return true;}");
				textFileText.Attributes.Add("onkeydown", "if(event.which || event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + ibAddFileItem.ClientID + "').click();return false;}}else {return true;}");

				labelCatalogName.Text = _editDocType.UpToCatalogByCatalogId.Name;
				if (!string.IsNullOrEmpty(_editDocType.UpToCatalogByCatalogId.Description))
				{
					labelCatalogDescription.Text = _editDocType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				labelDocType.Text = _editDocType.Name;
				if (!string.IsNullOrEmpty(_editDocType.Description))
				{
					labelDocTypeDescription.Text = _editDocType.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}

				checkFolderEnabled.Checked = _editDocType.FolderBuildingEnabled.Value;
				checkFileEnabled.Checked = _editDocType.FileBuildingEnabled.Value;
				checkAllowUsersToBypass.Checked = _editDocType.AllowUserToBypassFolderFileBuilding.Value;
				textInvalidCharacter.Text = _editDocType.FolderFileBuilderInvalidChar;
				textFolderEmptyField.Text = _editDocType.FolderEmptyFieldText;

				// display DocTypeFolderBuildItems
				var dtfbic = new DocTypeFolderBuildItemCollection();
				dtfbic.LoadCustom(_editDocType.Id.Value);
				while (dtfbic.Count > 0)
				{
					// The entity is detached so that it can be kept in the plain list and later
					// attached to a new collection for saving. Each detach shrinks the collection,
					// so the loop ends when it is empty.
					var dtfbi = dtfbic.DetachEntity(dtfbic[0]);
					_folderDataSource.Add(dtfbi);
				}

				// display DocTypeFileBuildItems
				var dtfbif = new DocTypeFileBuildItemCollection();
				dtfbif.LoadCustom(_editDocType.Id.Value);
				while (dtfbif.Count > 0)
				{
					var dtfbi = dtfbif.DetachEntity(dtfbif[0]);
					_fileDataSource.Add(dtfbi);
				}

				// populate ddls
				foreach (DocTypeFolderBuildItemType dtfbit in Enum.GetValues(typeof(DocTypeFolderBuildItemType)))
				{
					// Separators are added only through their own button, so they are not offered
					// in this list.
					if (dtfbit == DocTypeFolderBuildItemType.NewFolder)
					{
						continue;
					}

					if (dtfbit == DocTypeFolderBuildItemType.Field && !_hasAtLeastOneField)
					{
						continue;
					}

					dlFolderItemType.Items.Add(new ListItem(dtfbit.ToLocalizedString(), dtfbit.ToString()));
				}

				dlFolderItemType.Items.FindByValue(DocTypeFolderBuildItemType.DocumentType.ToString()).Selected = true;
				spanFolderText.Visible = false;
				spanFolderField.Visible = false;

				foreach (DocTypeFileBuildItemType dtfbit in Enum.GetValues(typeof(DocTypeFileBuildItemType)))
				{
					if (dtfbit == DocTypeFileBuildItemType.Field && !_hasAtLeastOneField)
					{
						continue;
					}

					dlFileItemType.Items.Add(new ListItem(dtfbit.ToLocalizedString(), dtfbit.ToString()));
				}

				dlFileItemType.Items.FindByValue(DocTypeFileBuildItemType.DocumentType.ToString()).Selected = true;
				spanFileText.Visible = false;
				spanFileField.Visible = false;

				_fieldDataSource.LoadByDocTypeIdAndFieldType(_editDocType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

				dlFolderFields.DataSource = _fieldDataSource;
				dlFolderFields.DataTextField = "Name";
				dlFolderFields.DataValueField = "Id";
				dlFolderFields.DataBind();

				dlFolderDateFieldPortion.Items.Clear();
				dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_WholeDate").ToString());
				dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Year").ToString());
				dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Month").ToString());
				dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Day").ToString());

				dlFileFields.DataSource = _fieldDataSource;
				dlFileFields.DataTextField = "Name";
				dlFileFields.DataValueField = "Id";
				dlFileFields.DataBind();

				dlFileDateFieldPortion.Items.Clear();
				dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_WholeDate").ToString());
				dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Year").ToString());
				dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Month").ToString());
				dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Day").ToString());

				// Default substring length shown to the user.
				wneFolderNumFieldSubfolderChars.ValueInt = 2;

				// setup grid for display
				AddGridColumns();

				// databind grids
				DataBindGrids();
			}
			else
			{
				// On postback the item lists come back only from ViewState, which DataBindGrids
				// fills. Any handler that changes a list must end with DataBindGrids, or the
				// change is lost on the next request.
				_folderDataSource = ViewState["_folderDataSource"] as List<DocTypeFolderBuildItem>;
				_fileDataSource = ViewState["_fileDataSource"] as List<DocTypeFileBuildItem>;
			}

			// allow user to bypass is only enabled if we have folder and/or file settings
			checkAllowUsersToBypass.Enabled = checkFolderEnabled.Checked || checkFileEnabled.Checked;
			if (!checkAllowUsersToBypass.Enabled)
			{
				checkAllowUsersToBypass.Checked = false;
			}

			// The substring length input is shown only while its checkbox is ticked.
			spanFolderUseSubString.Visible = checkFolderUseSubString.Checked;
		}

		protected void ibAddFolderItem_Click(object sender, ButtonEventArgs e)
		{
			DocTypeFolderBuildItemType dtfbit = (DocTypeFolderBuildItemType)Enum.Parse(typeof(DocTypeFolderBuildItemType), dlFolderItemType.SelectedValue, true);

			if (dtfbit == DocTypeFolderBuildItemType.DocumentType)
			{
				DocTypeFolderBuildItem fbi = new DocTypeFolderBuildItem();
				fbi.AddNew();
				fbi.ItemTypeEnum = DocTypeFolderBuildItemType.DocumentType;
				fbi.DocTypeId = _editDocType.Id.Value;
				fbi.DocTypeFieldId = null;
				fbi.ItemText = _editDocType.Name;
				_folderDataSource.Add(fbi);
			}
			else if (dtfbit == DocTypeFolderBuildItemType.Field)
			{
				if (string.IsNullOrEmpty(dlFolderFields.SelectedValue))
				{
					labelFolderItemError.InnerHtml = Server.HtmlEncode(GetLocalResourceObject("SR_FieldListEmpty").ToString());
					labelFolderItemError.Visible = true;
					return;
				}
				else if (checkFolderUseSubString.Checked && wneFolderNumFieldSubfolderChars.ValueInt < 1)
				{
					labelFolderItemError.InnerHtml = Server.HtmlEncode(GetLocalResourceObject("SR_SubFolderCharsGreaterZero").ToString());
					labelFolderItemError.Visible = true;
					wneFolderNumFieldSubfolderChars.Focus();
					return;
				}
				else
				{
					DocTypeFolderBuildItem fbi = new DocTypeFolderBuildItem();
					fbi.AddNew();
					fbi.ItemTypeEnum = DocTypeFolderBuildItemType.Field;
					fbi.DocTypeId = _editDocType.Id.Value;
					fbi.DocTypeFieldId = new Guid(dlFolderFields.SelectedValue);
					fbi.ItemText = "";
					// date processing
					if (dlFolderDateFieldPortion.Visible)
					{
						// Index 0 is the whole date and leaves ItemText empty. Indexes 1 to 3
						// store "(1)" to "(3)" for year, month and day, in the order the items are
						// added to the date portion list.
						switch (dlFolderDateFieldPortion.SelectedIndex)
						{
							case 1: fbi.ItemText = "(1)"; break;
							case 2: fbi.ItemText = "(2)"; break;
							case 3: fbi.ItemText = "(3)"; break;
						}
					}
					if (checkFolderUseSubString.Checked)
					{
						fbi.NumFieldSubfolderChars = wneFolderNumFieldSubfolderChars.ValueInt;
					}
					_folderDataSource.Add(fbi);
				}
			}
			else if (dtfbit == DocTypeFolderBuildItemType.Text)
			{
				if (string.IsNullOrEmpty(textFolderText.Text.Trim()))
				{
					labelFolderItemError.InnerHtml = Server.HtmlEncode(GetLocalResourceObject("SR_TextCannotBeEmpty").ToString());
					labelFolderItemError.Visible = true;
					return;
				}
				else
				{
					// Folder text is checked against the invalid file name characters, not path
					// characters, so a backslash cannot be typed in as text. Folder levels come
					// only from separator items.
					char[] invalidPathChars = Path.GetInvalidFileNameChars();
					int index = textFolderText.Text.IndexOfAny(invalidPathChars);
					if (index > -1)
					{
						labelFolderItemError.InnerHtml = Server.HtmlEncode(string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(), textFolderText.Text[index]));
						labelFolderItemError.Visible = true;
						return;
					}
					else
					{
						DocTypeFolderBuildItem fbi = new DocTypeFolderBuildItem();
						fbi.AddNew();
						fbi.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
						fbi.DocTypeId = _editDocType.Id.Value;
						fbi.ItemText = textFolderText.Text;
						fbi.DocTypeFieldId = null;
						_folderDataSource.Add(fbi);
					}
				}
			}

			DataBindGrids();
		}

		/// <summary>
		/// Adds a separator, which starts a new folder level.
		/// </summary>
		protected void ibAddNewFolderItem_Click(object sender, ButtonEventArgs e)
		{
			DocTypeFolderBuildItem fbi = new DocTypeFolderBuildItem();
			fbi.AddNew();
			fbi.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
			fbi.DocTypeId = _editDocType.Id.Value;
			fbi.DocTypeFieldId = null;
			fbi.ItemText = "";
			_folderDataSource.Add(fbi);

			DataBindGrids();
		}

		protected void ibAddFileItem_Click(object sender, ButtonEventArgs e)
		{
			DocTypeFileBuildItemType dtfbit = (DocTypeFileBuildItemType)Enum.Parse(typeof(DocTypeFileBuildItemType), dlFileItemType.SelectedValue, true);

			if (dtfbit == DocTypeFileBuildItemType.DocumentType)
			{
				DocTypeFileBuildItem fbi = new DocTypeFileBuildItem();
				fbi.AddNew();
				fbi.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
				fbi.DocTypeId = _editDocType.Id.Value;
				fbi.DocTypeFieldId = null;
				fbi.ItemText = _editDocType.Name;
				_fileDataSource.Add(fbi);
			}
			else if (dtfbit == DocTypeFileBuildItemType.Field)
			{
				if (string.IsNullOrEmpty(dlFileFields.SelectedValue))
				{
					labelFileItemError.InnerHtml = Server.HtmlEncode(GetLocalResourceObject("SR_FieldListEmpty").ToString());
					labelFileItemError.Visible = true;
					return;
				}
				else
				{
					DocTypeFileBuildItem fbi = new DocTypeFileBuildItem();
					fbi.AddNew();
					fbi.ItemTypeEnum = DocTypeFileBuildItemType.Field;
					fbi.DocTypeId = _editDocType.Id.Value;
					fbi.DocTypeFieldId = new Guid(dlFileFields.SelectedValue);
					fbi.ItemText = "";
					// date processing
					if (dlFileDateFieldPortion.Visible)
					{
						// Same coding as the folder list: index 0 is the whole date and leaves
						// ItemText empty, and indexes 1 to 3 store "(1)" to "(3)".
						switch (dlFileDateFieldPortion.SelectedIndex)
						{
							case 1: fbi.ItemText = "(1)"; break;
							case 2: fbi.ItemText = "(2)"; break;
							case 3: fbi.ItemText = "(3)"; break;
						}
					}
					_fileDataSource.Add(fbi);
				}
			}
			else if (dtfbit == DocTypeFileBuildItemType.Text)
			{
				if (string.IsNullOrEmpty(textFileText.Text.Trim()))
				{
					labelFileItemError.InnerHtml = Server.HtmlEncode(GetLocalResourceObject("SR_TextCannotBeEmpty").ToString());
					labelFileItemError.Visible = true;
					return;
				}
				else
				{
					char[] invalidPathChars = Path.GetInvalidFileNameChars();
					int index = textFileText.Text.IndexOfAny(invalidPathChars);
					if (index > -1)
					{
						labelFileItemError.InnerHtml = Server.HtmlEncode(string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(), textFileText.Text[index]));
						labelFileItemError.Visible = true;
						return;
					}
					else
					{
						DocTypeFileBuildItem fbi = new DocTypeFileBuildItem();
						fbi.AddNew();
						fbi.ItemTypeEnum = DocTypeFileBuildItemType.Text;
						fbi.DocTypeId = _editDocType.Id.Value;
						fbi.ItemText = textFileText.Text;
						fbi.DocTypeFieldId = null;
						_fileDataSource.Add(fbi);
					}
				}
			}

			DataBindGrids();
		}

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// Only the first character typed is kept. An empty box stores an empty string.
			string invalidChar = textInvalidCharacter.Text.Length > 0 ? textInvalidCharacter.Text[0].ToString() : "";
			string emptyField = textFolderEmptyField.Text;
			char[] invalidPathChars = Path.GetInvalidFileNameChars();
			// If the replacement character is itself not allowed in a file name, the save is
			// refused.
			int index = invalidChar.IndexOfAny(invalidPathChars);
			if (index > -1)
			{
				labelInvalidCharacterError.InnerHtml = Server.HtmlEncode(string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(), invalidChar));
				labelInvalidCharacterError.Visible = true;
				return;
			}
			index = emptyField.IndexOfAny(invalidPathChars);
			if (index > -1)
			{
				labelFolderEmptyFieldError.InnerHtml = Server.HtmlEncode(string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(), emptyField[index]));
				labelFolderEmptyFieldError.Visible = true;
				return;
			}

			// lock access to file building for this doc type
			using (FilingConfigurationLock.Acquire(_editDocType.Id.Value))
			{
				// remove any not-needed delimiters before we save them
				while (_folderDataSource.Count > 0 && _folderDataSource[_folderDataSource.Count - 1].ItemTypeEnum == DocTypeFolderBuildItemType.NewFolder)
				{
					_folderDataSource.RemoveAt(_folderDataSource.Count - 1);
				}

				{
					var dtfbic = new DocTypeFolderBuildItemCollection();
					dtfbic.LoadCustom(_editDocType.Id.Value);

					// old item deletion
					var dtfbicToDelete = new DocTypeFolderBuildItemCollection();
					for (index = 0; index < dtfbic.Count; index++)
					{
						var fbi = dtfbic[index];
						// see if this item is still in the _dataSource
						if (_folderDataSource.FindIndex(
							delegate(DocTypeFolderBuildItem fbiToMatch)
							{
								// Items added on this page have no Id yet, so they never match a
								// stored row. Stored rows that no longer appear in the working
								// list are the ones deleted.
								return fbiToMatch.Id.HasValue && fbiToMatch.Id.Value == fbi.Id.Value;
							}
						) == -1)
						{
							// Detaching shifts the later items down by one, so the index is
							// stepped back to look at the item that now sits in this slot. Without
							// the step back, every item after a deleted one would be skipped.
							dtfbicToDelete.AttachEntity(dtfbic.DetachEntity(fbi));
							index--;
						}
					}
					if (dtfbicToDelete.Count > 0)
					{
						dtfbicToDelete.MarkAllAsDeleted();
						dtfbicToDelete.Save();
					}

					// new item assignment and saving
					index = 0;
					dtfbic = new DocTypeFolderBuildItemCollection();
					foreach (DocTypeFolderBuildItem fbi in _folderDataSource)
					{
						index++;
						fbi.ItemOrder = index;
						dtfbic.AttachEntity(fbi);
					}
					if (dtfbic.Count > 0)
					{
						dtfbic.Save();
					}
				}

				{
					var dtfbif = new DocTypeFileBuildItemCollection();
					dtfbif.LoadCustom(_editDocType.Id.Value);

					// old item deletion
					var dtfbifToDelete = new DocTypeFileBuildItemCollection();
					for (index = 0; index < dtfbif.Count; index++)
					{
						var fbi = dtfbif[index];
						// see if this item is still in the _dataSource
						if (_fileDataSource.FindIndex(
							delegate(DocTypeFileBuildItem fbiToMatch)
							{
								return fbiToMatch.Id.HasValue && fbiToMatch.Id.Value == fbi.Id.Value;
							}
						) == -1)
						{
							dtfbifToDelete.AttachEntity(dtfbif.DetachEntity(fbi));
							index--;
						}
					}
					if (dtfbifToDelete.Count > 0)
					{
						dtfbifToDelete.MarkAllAsDeleted();
						dtfbifToDelete.Save();
					}

					// new item assignment and saving
					index = 0;
					dtfbif = new DocTypeFileBuildItemCollection();
					foreach (DocTypeFileBuildItem fbi in _fileDataSource)
					{
						index++;
						fbi.ItemOrder = index;
						dtfbif.AttachEntity(fbi);
					}
					if (dtfbif.Count > 0)
					{
						dtfbif.Save();
					}
				}

				_editDocType.FolderBuildingEnabled = checkFolderEnabled.Checked;
				_editDocType.FileBuildingEnabled = checkFileEnabled.Checked;
				_editDocType.AllowUserToBypassFolderFileBuilding = checkAllowUsersToBypass.Checked;
				_editDocType.FolderFileBuilderInvalidChar = invalidChar;
				_editDocType.FolderEmptyFieldText = emptyField;
				_editDocType.Save();
			}

			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void dlFolderItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			spanFolderField.Visible = false;
			spanFolderText.Visible = false;
			DocTypeFolderBuildItemType dtfbit = (DocTypeFolderBuildItemType)Enum.Parse(typeof(DocTypeFolderBuildItemType), dlFolderItemType.SelectedValue, true);
			if (dtfbit == DocTypeFolderBuildItemType.Field)
			{
				spanFolderField.Visible = true;
				// Updates the date portion list for the field that is already selected.
				dlFolderFields_SelectedIndexChanged(sender, e);
			}
			else if (dtfbit == DocTypeFolderBuildItemType.Text)
			{
				spanFolderText.Visible = true;
			}
		}

		protected void dlFolderFields_SelectedIndexChanged(object sender, EventArgs e)
		{
			dlFolderDateFieldPortion.Visible = false;

			// date processing

			Guid dtfId = new Guid(dlFolderFields.SelectedValue);
			DocTypeField dtf = new DocTypeField();
			dtf.LoadByPrimaryKey(dtfId);
			if (dtf.DataTypeEnum == DocTypeFieldDataType.Date)
			{
				dlFolderDateFieldPortion.Visible = true;
			}
		}

		protected void dlFileFields_SelectedIndexChanged(object sender, EventArgs e)
		{
			dlFileDateFieldPortion.Visible = false;

			// date processing

			Guid dtfId = new Guid(dlFileFields.SelectedValue);
			DocTypeField dtf = new DocTypeField();
			dtf.LoadByPrimaryKey(dtfId);
			if (dtf.DataTypeEnum == DocTypeFieldDataType.Date)
			{
				dlFileDateFieldPortion.Visible = true;
			}
		}

		protected void dlFileItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			spanFileField.Visible = false;
			spanFileText.Visible = false;
			DocTypeFileBuildItemType dtfbit = (DocTypeFileBuildItemType)Enum.Parse(typeof(DocTypeFileBuildItemType), dlFileItemType.SelectedValue, true);
			if (dtfbit == DocTypeFileBuildItemType.Field)
			{
				spanFileField.Visible = true;
				dlFileFields_SelectedIndexChanged(sender, e);
			}
			else if (dtfbit == DocTypeFileBuildItemType.Text)
			{
				spanFileText.Visible = true;
			}
		}

		protected void gvFolderItems_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			// CommandArgument holds the row index set in RowDataBound. The grids are not paged
			// here, so that index is also the position in the working list.
			if (!int.TryParse(e.CommandArgument.ToString(), out index))
			{
				return;
			}
			DocTypeFolderBuildItem fbi = null;

			switch (e.CommandName.ToLower())
			{
				case "remove":
					_folderDataSource.RemoveAt(index);
					break;

				case "up":
					// The first row cannot move up and the last row cannot move down, so these
					// moves do nothing.
					if (index <= 0)
					{
						break;
					}
					fbi = _folderDataSource[index];
					_folderDataSource.RemoveAt(index);
					_folderDataSource.Insert(index - 1, fbi);
					break;

				case "down":
					if (index < (_folderDataSource.Count - 1))
					{
						fbi = _folderDataSource[index];
						_folderDataSource.RemoveAt(index);
						_folderDataSource.Insert(index + 1, fbi);
					}
					break;
			}

			DataBindGrids();
		}

		protected void gvFileItems_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			if (!int.TryParse(e.CommandArgument.ToString(), out index))
			{
				return;
			}
			DocTypeFileBuildItem fbi = null;

			switch (e.CommandName.ToLower())
			{
				case "remove":
					_fileDataSource.RemoveAt(index);
					break;

				case "up":
					if (index <= 0)
					{
						break;
					}
					fbi = _fileDataSource[index];
					_fileDataSource.RemoveAt(index);
					_fileDataSource.Insert(index - 1, fbi);
					break;

				case "down":
					if (index < (_fileDataSource.Count - 1))
					{
						fbi = _fileDataSource[index];
						_fileDataSource.RemoveAt(index);
						_fileDataSource.Insert(index + 1, fbi);
					}
					break;
			}

			DataBindGrids();
		}

		protected void gvFolderItems_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			}

			ImageButton ib = e.Row.FindControl("ibRemoveItem") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();

			ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();
			ib.Visible = true;
			// The up button is hidden on the first row and the down button on the last, to match
			// the bounds checks in RowCommand.
			if (e.Row.RowIndex == 0)
			{
				ib.Visible = false;
			}

			ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();
			ib.Visible = true;
			if (e.Row.RowIndex == (_folderDataSource.Count - 1))
			{
				ib.Visible = false;
			}

			// The type column is found by its localized header, so the header must stay the same
			// as the one AddGridColumns uses.
			e.Row.Cells[gvFolderItems.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_ItemType").ToString())].Text = (e.Row.DataItem as DocTypeFolderBuildItem).ItemTypeEnum.ToLocalizedString();
		}

		protected void gvFileItems_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			}

			ImageButton ib = e.Row.FindControl("ibRemoveItem") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();

			ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();
			ib.Visible = true;
			if (e.Row.RowIndex == 0)
			{
				ib.Visible = false;
			}

			ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
			ib.CommandArgument = e.Row.RowIndex.ToString();
			ib.Visible = true;
			if (e.Row.RowIndex == (_fileDataSource.Count - 1))
			{
				ib.Visible = false;
			}

			e.Row.Cells[gvFileItems.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_ItemType").ToString())].Text = (e.Row.DataItem as DocTypeFileBuildItem).ItemTypeEnum.ToLocalizedString();
		}

		#endregion

		#region private methods

		/// <summary>
		/// Sets up the grids for display of data.
		/// </summary>
		private void AddGridColumns()
		{
			// folder grid
			BoundField bf = new BoundField();
			bf.DataField = "ItemType";
			bf.HeaderText = GetLocalResourceObject("SR_ItemType").ToString();
			bf.SortExpression = bf.DataField;
			bf.ItemStyle.Font.Bold = true;
			gvFolderItems.Columns.Add(bf);

			bf = new BoundField();
			bf.DataField = "FieldNameOrText";
			bf.HeaderText = GetLocalResourceObject("SR_FieldNameText").ToString();
			bf.SortExpression = bf.DataField;
			bf.ItemStyle.Font.Bold = true;
			gvFolderItems.Columns.Add(bf);

			bf = new BoundField();
			bf.DataField = "NumFieldSubfolderChars";
			bf.HeaderText = GetLocalResourceObject("SR_FieldSubfolderCharacters").ToString();
			bf.SortExpression = bf.DataField;
			gvFolderItems.Columns.Add(bf);

			// file grid
			bf = new BoundField();
			bf.DataField = "ItemType";
			bf.HeaderText = GetLocalResourceObject("SR_ItemType").ToString();
			bf.SortExpression = bf.DataField;
			bf.ItemStyle.Font.Bold = true;
			gvFileItems.Columns.Add(bf);

			bf = new BoundField();
			bf.DataField = "FieldNameOrText";
			bf.HeaderText = GetLocalResourceObject("SR_FieldNameText").ToString();
			bf.SortExpression = bf.DataField;
			bf.ItemStyle.Font.Bold = true;
			gvFileItems.Columns.Add(bf);
		}

		/// <summary>
		/// Rebinds both grids, rebuilds the example text, and writes the lists to ViewState. Every
		/// change to a list must pass through here.
		/// </summary>
		private void DataBindGrids()
		{
			gvFolderItems.DataSource = _folderDataSource;
			gvFolderItems.DataBind(_folderDataSource.Count);

			gvFileItems.DataSource = _fileDataSource;
			gvFileItems.DataBind(_fileDataSource.Count);

			// show examples
			string folderExample = GetLocalResourceObject("SR_ExampleColon").ToString() + " " + _editDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath.Trim();
			if (!folderExample.EndsWith("\\"))
			{
				folderExample += "\\";
			}
			string matchText;
			foreach (DocTypeFolderBuildItem fbi in _folderDataSource)
			{
				if (fbi.ItemTypeEnum == DocTypeFolderBuildItemType.Field)
				{
					matchText = fbi.FieldNameOrText;
					if (fbi.NumFieldSubfolderChars.HasValue)
					{
						matchText = matchText + ", " + fbi.NumFieldSubfolderChars.Value.ToString();
					}
					folderExample += "<" + matchText + ">";
				}
				else
				{
					folderExample += fbi.FieldNameOrText;
				}
			}

			// With no folder items the example is blank, not just the base path.
			if (_folderDataSource.Count == 0)
			{
				folderExample = "";
			}
			else
			{
				folderExample += "\\";
			}
			labelFolderExample.InnerHtml = Server.HtmlEncode(folderExample);

			string fileExample = GetLocalResourceObject("SR_ExampleColon").ToString() + " ";
			foreach (DocTypeFileBuildItem fbi in _fileDataSource)
			{
				if (fbi.ItemTypeEnum == DocTypeFileBuildItemType.Field)
				{
					fileExample += "<" + fbi.FieldNameOrText + ">";
				}
				else
				{
					fileExample += fbi.FieldNameOrText;
				}
			}

			if (_fileDataSource.Count > 0)
			{
				// The file example always ends in ".pdf".
				fileExample += ".pdf";
			}
			else
			{
				fileExample = "";
			}

			labelFileExample.InnerHtml = Server.HtmlEncode(fileExample);

			ViewState["_folderDataSource"] = _folderDataSource;
			ViewState["_fileDataSource"] = _fileDataSource;
		}

		#endregion
		
		#region public interface

		/// <summary>
		/// Overridden so that nothing is cleared, which leaves the edited document type id in place
		/// for the base page.
		/// </summary>
		public override void RemoveSessionParms()
		{
			// leave null
		}

		#endregion
	}
}
