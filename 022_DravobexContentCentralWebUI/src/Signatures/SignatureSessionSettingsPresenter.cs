/*
 * Fills the settings dialog's sortable list from the posted form alone. On a normal load, the
 * constructor reads the signature fields and the saved workflow order, builds one list item per
 * field and hands the list to the view. Any failure is logged and shown through the view. Ajax use
 * builds the presenter without loading anything.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
	/// <summary>
	/// Lists the posted signature fields for the settings dialog: the fields in the posted
	/// workflow come first, in that order and checked; the others follow unchecked.
	/// </summary>
	public class SignatureSessionSettingsPresenter : LocalUserControlMaterialDesignPresenter
	{
		private SignatureSessionSettingsView_I _localView { get; set; }

		public SignatureSessionSettingsPresenter(SignatureSessionSettingsView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			try
			{
				if (!isAjax)
				{
					LoadWorkflowList();
				}
			}
			catch (Exception ex)
			{
				_localView.LogAndShowException(ex);
			}
		}

		private void LoadWorkflowList()
		{
			var clientSignatures = SignaturesPresenter.GetClientSignatureDataFromFormData(_formData);

			// With no posted settings or no workflow, every field stays unchecked and keeps its
			// posted order.
			string[] workflow = new string[0];
			var settingsJson = _formData[Signatures.Constants._Signatures_FormKey_SignatureSessionSettings];
			if (!string.IsNullOrEmpty(settingsJson))
			{
				var settings = settingsJson.ClientDataFromJson<SignaturesPresenter.ClientSignatureSessionSettingsData>();
				if (settings != null && settings.definitionSettings != null && settings.definitionSettings.workflow != null)
				{
					workflow = settings.definitionSettings.workflow;
				}
			}

			// Checked fields sort by their place in the workflow, and unchecked ones get
			// workflow.Length, one past the last place, so they come after. OrderBy is stable, so
			// ties keep their posted order. Example: workflow [b, a] and fields a, b, c give keys
			// 1, 0, 2, so the list reads b, a, c.
			var items = clientSignatures
				.Select(x => new SortableListPresenter.ListItem()
				{
					Key = x.id,
					DisplayName = x.name,
					Enabled = workflow.Contains(x.id),
					EnabledValueCanBeChanged = true,
				})
				.OrderBy(x => x.Enabled ? Array.IndexOf(workflow, x.Key) : workflow.Length)
				.ToList();

			// Index is set after sorting, so it numbers the items from 0 in display order.
			for (int i = 0; i < items.Count; i++)
			{
				items[i].Index = i;
			}

			_localView.SetSortableListDataSource(items);
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		public override string Ajax_GetNextPage()
		{
			throw new NotSupportedException();
		}
	}
}
