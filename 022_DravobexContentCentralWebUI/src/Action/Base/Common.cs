/*
 * Builds and reads one url-encoded form flag that asks for the window to close once an action
 * completes, and marks the current item of a skippable action view as skipped. The writer and the
 * reader share one private key, so a flag built by GetFormDataForCloseWindowOnActionCompletion is
 * found by GetCloseWindowOnActionCompletionFromCollection only while both use that constant.
 */
using System;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System.ServiceProcess;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Action.Base
{
    using Dravobex.ContentCentral.WebUI.Properties;
    static public class Common
    {
        #region Private Constants
        /// <summary>
        /// Changing this key breaks the round trip with form data built under the old key.
        /// </summary>
        private const string Key_QuickLinkForCloseWindowOnActionCompletion = "__ql_closeWindowAfterAction";
        #endregion

        #region Public Methods
        static public string GetFormDataForCloseWindowOnActionCompletion()
        {
            System.Collections.Specialized.NameValueCollection result = new System.Collections.Specialized.NameValueCollection();
            result.Add(Key_QuickLinkForCloseWindowOnActionCompletion, bool.TrueString);
            return KeyValueUtility.GetUrlEncodedFormData(result);
        }

        static public bool? GetCloseWindowOnActionCompletionFromCollection(System.Collections.Specialized.NameValueCollection nvc)
        {
            return KeyValueUtility.GetBoolFromCollectionByKey(nvc, Key_QuickLinkForCloseWindowOnActionCompletion);
        }

        /// <summary>
        /// Records which item was skipped and why, and relabels the submit button with the NEXT
        /// resource text.
        /// </summary>
        static public void SkipCurrentItem(ISkippableActionView view, Guid itemId, string message)
        {
            view.SkippedActionItemId = itemId;
            view.SkipMessage = message;
            view.SubmitButtonText = Resources.button_NEXT;
        }
        #endregion
    }
}
