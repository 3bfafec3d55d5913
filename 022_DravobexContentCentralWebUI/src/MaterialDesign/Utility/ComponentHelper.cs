/*
 * Reads an input's value from its server control when one exists, and otherwise falls back to the
 * posted form data under the given id. This lets the same code run whether or not the control
 * instance is present.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
	public static class ComponentHelper
	{
		public static string GetTextBoxValue(NameValueCollection formData, TextBox textbox, string id, bool returnTrimmed = false)
		{
			// An empty control value also falls through to the form data, so an empty control
			// never produces "".
			if (textbox != null && !string.IsNullOrEmpty(textbox.ValueAsString))
			{
				if (returnTrimmed)
				{
					return textbox.ValueAsString.Trim();
				}
				else
				{
					return textbox.ValueAsString;
				}
			}
			else if (formData != null)
			{
				if (returnTrimmed)
				{
					return formData[id]?.Trim();
				}
				else
				{
					return formData[id];
				}
			}
			else
			{
				return null;
			}
		}

		public static bool GetCheckBoxValue(NameValueCollection formData, CheckBox checkbox, string id)
		{
			if (checkbox != null)
			{
				return checkbox.Checked;
			}
			else
			{
				// Without a control, a checkbox counts as checked whenever its id is present in
				// the form data, because browsers post no key for unchecked boxes.
				return formData != null && formData[id] != null;
			}
		}

		public static string GetInputHiddenValue(NameValueCollection formData, HtmlInputHidden inputHidden, string id)
		{
			if (inputHidden != null && !string.IsNullOrEmpty(inputHidden.Value))
			{
				return inputHidden.Value;
			}
			else if (formData != null)
			{
				return formData[id];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Produces "card_" followed by the Guid in its default hyphenated form.
		/// </summary>
		public static string GetContentCardIdForGuid(Guid id)
		{
			return "card_" + id.ToString();
		}
	}
}
