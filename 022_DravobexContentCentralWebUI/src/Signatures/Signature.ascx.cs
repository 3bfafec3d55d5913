using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
    /// <summary>
    /// One signature field placed on a page image (~/Signatures/Signature.ascx). The presenter
    /// loads it, prepares it and suffixes its ids with the field id.
    /// </summary>
    public class Signature : UserControlViewBase, SignatureView_I
    {
        public void Initialize()
        {
            // The child controls from the markup must exist before their ids get the suffix.
            EnsureChildControls();
        }

        public void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix)
        {
            HtmlHelper.SetControlIdsWithSuffixRecursive(this, mainId, idSuffix);
        }
    }
}
