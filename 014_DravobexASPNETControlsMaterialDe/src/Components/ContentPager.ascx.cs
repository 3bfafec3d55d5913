/*
 * Drives a "load more" pager element and two hidden inputs that carry its mode and page number
 * through the form. Assigning Mode writes the enum's integer to the mode input immediately, so
 * that hidden field must already exist when Mode is set. SetControlAttributesFromLocalProperties
 * fills the pager text, optionally emits a script that assigns the client load function, and
 * writes the initial page number. Show makes the element visible only in Manual mode. After a
 * postback, GetPageNumberFromFormData reads the page number back from the submitted form under the
 * key "__contentpager_page".
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentPager : MaterialDesignUserControl
    {
        public enum PagerMode
        {
            Manual = 0,
            InfiniteScroll = 1,
        }

        private PagerMode _mode;

        protected HtmlGenericControl __contentpager;
        protected HtmlInputHidden __contentpager_mode;
        protected HtmlInputHidden __contentpager_page;

        public string LoadMoreContentScriptFunction { get; set; }
        public string Text { get; set; }
        public int InitialPageNumber { get; set; }
        public PagerMode Mode
        {
            get
            {
                return _mode;
            }

            set
            {
                _mode = value;
                // The hidden field stores the numeric value, e.g. InfiniteScroll is stored as "1".
                __contentpager_mode.Value = ((int)value).ToString();
            }
        }

        public override void SetControlAttributesFromLocalProperties()
        {
            //Set any base control attributes
            base.SetControlAttributesFromLocalProperties();

            //Set default text when no text supplied
            if (string.IsNullOrEmpty(Text))
            {
                __contentpager.InnerHtml = GlobalResources.contentpager_GetMoreItems;
            }
            else
            {
                __contentpager.InnerHtml = Text;
            }

            //Add init script
            if (!string.IsNullOrEmpty(LoadMoreContentScriptFunction))
            {
                // The function text is inserted into the script unquoted, so it must be a valid
                // JavaScript function name or expression.
                __contentpager.Controls.Add(HtmlHelper.GetScriptAsControl(string.Format("contentpager_loadMoreContentFunction = {0}", LoadMoreContentScriptFunction), null));
            }

            //Set initial page number
            __contentpager_page.Value = InitialPageNumber.ToString();
        }

        /// <summary>
        /// Displays the content pager.
        /// </summary>
        public void Show()
        {
            if (this.Mode == PagerMode.Manual)
            {
                // In InfiniteScroll mode the class is left unchanged.
                __contentpager.Attributes["class"] = "__contentpager_visible";
            }
        }

        /// <summary>
        /// Returns the value of the content pager page number from the form data.
        /// </summary>
        public static int GetPageNumberFromFormData(NameValueCollection formData)
        {
            try
            {
                if (formData["__contentpager_page"] != null)
                {
                    return int.Parse(formData["__contentpager_page"]);
                }
                // This "missing" exception is caught by the handler below and wrapped as well. A
                // missing key and an unparsable value therefore both reach the caller as the same
                // outer exception, with the cause as the inner exception.
                throw new Exception("Form data does not contain page number.");
            }
            catch (Exception exc)
            {
                throw new Exception("Cannot parse page number from form data.", exc);
            }
        }
    }
}
