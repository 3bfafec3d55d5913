using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
	using Dravobex.ContentCentral.WebUI.Properties;

	public class UploadFromCsv : UserControlViewBase, UploadFromCsvView_I
	{
		// Controls

		protected System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_ErrorMessageTitle;
		protected System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_CloseButtonText;
		protected System.Web.UI.HtmlControls.HtmlInputHidden upload_constants_fileTooLargeErrorMessage;
		protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
		protected System.Web.UI.WebControls.Literal Literal1;
		protected Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.Upload upload_FromCsv;
		protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_close;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;

		// Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Create a presenter & pass in querystring params

			_presenter = new UploadFromCsvPresenter(this, Request.QueryString);
		}

		// Ajax methods

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new UploadFromCsvPresenter(new UploadFromCsv(), formData, true);
		}
	}

	public class UploadFromCsvPresenter : LocalUserControlMaterialDesignPresenter
	{
		public UploadFromCsvPresenter(UploadFromCsvView_I view, NameValueCollection formData = null, Boolean isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
		}

		// Private Methods

		private void ProcessUploadedCsvFile(Guid uploadId)
		{
			List<String[]> lines = new List<string[]>();

			// Load uploaded file -> List<String[]>

			try
			{
				UploadHelper.UploadedFileMetadata[] filesUploaded = 
					UploadHelper.GetUploadedFileMetadataFromSession(_localView.GetSessionState(), uploadId);

				if (filesUploaded == null || filesUploaded.Length == 0)
				{
					return;
				}

				UploadHelper.UploadedFileMetadata fileDetails = filesUploaded[0];

				using (StreamReader sr = new StreamReader(fileDetails.Path))
				{
					List<String> namesParsed = new List<string>();
					while (sr.Peek() > 0)
					{
						try
						{
							String[] lineTokens = sr.ReadLine().Split(new[] { "," }, StringSplitOptions.None);

							// prevent dups!!
							if (!namesParsed.Contains(lineTokens[0].ToLower()))
							{
								namesParsed.Add(lineTokens[0].ToLower());
								lines.Add(lineTokens);
							}
						}
						catch
						{
							// If can't parse the text file, 
							break;
						}
					}
				}

				// Remove the temp file

				UploadHelper.RemoveUploadedFile(fileDetails.Path);
			}
			catch
			{
				// We continue if there are errors in uploading here - though 
				// it will cause a message to display to the user that they need
				// to try again
				return;
			}
			finally
			{
				//  AddressBookItem(s) insert/updating...

				UserAddressBookItemCollection uabis = new UserAddressBookItemCollection();
				Regex emailRegxValidation = new Regex(User.regxEmail);

				foreach (String[] nextLine in lines)
				{
					// Load the existing AddressBookItem for this contact name, or create a new one

					UserAddressBookItem uabi = new UserAddressBookItem();

					if (uabi.LoadByUserAndContactName(_currentUser.Id.Value, nextLine[0]))
					{
						uabis.AttachEntity(uabi);
					}
					else
					{
						uabi = uabis.AddNew();
						uabi.UserId = _currentUser.Id.Value;
					}

					uabi.ContactName = nextLine[0].Trim();

					// Then add the details, if there are any...

					if (nextLine.Length > 1)
					{
						uabi.CompanyName = nextLine[1].Trim();
					}

					if (nextLine.Length > 2 && emailRegxValidation.IsMatch(nextLine[2].Trim()))
					{
						uabi.Email = nextLine[2].Trim();
					}

					if (nextLine.Length > 3)
					{
						uabi.Fax = nextLine[3].Trim();
					}
				}

				// Save the changes
				// Ignore errors -- there could be blank rows, but no error to display to the user - this is fine for now...

				try
				{
					uabis.Save();
				}
				catch
				{ }
			}
		}

		// Ajax methods

		public override String Ajax_GetContent(String targetTypeOptional)
		{
			try
			{
				Guid? uploadId = KeyValueUtility.GetUploadIdFromCollection(_formData);

				if (!uploadId.HasValue)
				{
					throw new Exception(Resources.exception_SelectAFileToUpload);
				}

				ProcessUploadedCsvFile(uploadId.Value);

				return
					Core.Ajax_GetHideActionBoxScript() +
					Core.Ajax_GetReloadCurrentPageScript();
			}
			catch (Exception ex)
			{
				throw new WrapperExceptionWithCloseFunctionException(ex, "addressbook_uploadfromcsv_toggleDisplayToUpload");
			}
		}

		// Private Properties

		UploadFromCsvView_I _localView { get; set; }
	}
}
