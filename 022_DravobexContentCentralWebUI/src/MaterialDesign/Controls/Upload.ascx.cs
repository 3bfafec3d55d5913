/*
 * An upload user control that draws its client-side drag-and-drop setup from its presenter. OnLoad
 * creates an UploadPresenter, which on non-Ajax requests assigns the drag-and-drop attribute and
 * parameter strings through the write-only properties. OnPreRender then writes those strings and
 * the three element ids into the onload handler of a hidden image, so the client initializer runs
 * when that image loads. The setters must therefore run before pre-render. The client-event
 * properties instead write straight into hidden inputs found by CSS class.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class Upload : UserControlViewBase, UploadView_I
    {
        // Controls
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_upload_chooseFile;
        protected HtmlImage img_forSettingUpDragAndDrop;

        // Constructors
        public Upload()
        {
        }

        /// <summary>
        /// Defaults to "{}" so the client script still gets an empty object literal when nothing is
        /// set.
        /// </summary>
        private string _dragAndDropAttributes = "{}";
        private string _dragAndDropParameters = "{}";
        /// <summary>
        /// A null id is formatted as an empty string, so the script receives '' for it.
        /// </summary>
        private string _dropTargetId = null;
        private string _progressBarId = null;
        private string _fileListContainerId = null;
        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new UploadPresenter(this, Request.QueryString);
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The two settings strings are inserted unquoted as script object literals, and the
            // ids inside single quotes. With DropTargetId "drop1", for example, the third argument
            // becomes 'drop1'.
            img_forSettingUpDragAndDrop.Attributes["onload"] =
                String.Format("upload_internal_initializeOnControlByChild(this, {0}, {1}, '{2}', '{3}', '{4}');", _dragAndDropAttributes, _dragAndDropParameters, _dropTargetId, _progressBarId, _fileListContainerId);
        }
        #endregion

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Builds the Ajax presenter on a new standalone control instance.
            return new UploadPresenter(new Upload(), formData, true);
        }

        // Properties
        public string DragAndDropAttributes
        {
            // Stored until OnPreRender; these properties are write-only.
            set { _dragAndDropAttributes = value; }
        }

        public string DragAndDropParameters
        {
            set { _dragAndDropParameters = value; }
        }

        public string DropTargetId
        {
            set { _dropTargetId = value; }
        }

        public string ProgressBarId
        {
            set { _progressBarId = value; }
        }

        public string FileListContainerId
        {
            set { _fileListContainerId = value; }
        }

        public string ClientEvents_OnFileAdded
        {
            set
            {
                // The control found by class name must be an HtmlInputHidden, or the cast throws;
                // the value is kept in that hidden field for the page.
                HtmlInputHidden input = (HtmlInputHidden)HtmlHelper.GetInputControlByClassName(Controls, "__upload_ClientEvents_OnFileAdded");
                input.Value = value;
            }
        }

        public string ClientEvents_OnUploadComplete
        {
            set
            {
                // Works like ClientEvents_OnFileAdded, targeting the upload-complete hidden input.
                HtmlInputHidden input = (HtmlInputHidden)HtmlHelper.GetInputControlByClassName(Controls, "__upload_ClientEvents_OnUploadComplete");
                input.Value = value;
            }
        }

    }
}
