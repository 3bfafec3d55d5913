/*
 * Lists the kinds of upload-revision view; UploadRevision is currently its only member, and a
 * value of this type is pushed into UploadRevisionView_I through its write-only ViewType.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Anthem;
using IC = Infragistics.WebUI.WebDataInput;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Action.Base;

using O2S.Components.PDF4NET;

using FileMode = System.IO.FileMode;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public enum UploadRevisionViewType
    {
        UploadRevision
    }
}
