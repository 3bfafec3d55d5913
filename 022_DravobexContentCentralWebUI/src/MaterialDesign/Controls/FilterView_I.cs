using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Filter control.
    /// </summary>
    public interface FilterView_I : FilterSortBaseView_I
    {
        /// <summary>
        /// Adds one filter row (a SingleFilter control) to the panel.
        /// </summary>
        void AddFilterRow(Control singleFilter);
    }
}
