/*
 * Renders one stage-totals row. Its setters write the stage name and the total as text into child
 * elements, and they store the catalog, document type, process, stage name and stage position on
 * the row's tile element as data- attributes named by the presenter's form keys. When the markup
 * lacks an element, the setter that targets it does nothing.
 */
using System;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Keys = Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalProcessStageTotalsWidgetPresenter.Constants;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalProcessStageTotals
{
	/// <summary>
	/// One row of the stage totals tile. The filter values ride on the row under the form keys the
	/// tile's Ajax_GetContent reads back when the row is clicked.
	/// </summary>
	public class StageTotal : Widget, StageTotalView_I
	{
		/// <summary>
		/// Stored as data-&lt;key&gt; on the tile element; a null name is written as an empty
		/// string, so the attribute is present either way.
		/// </summary>
		public string CatalogNameForFiltering { set { SetFilterValue(Keys._ApprProcStageTotals_FormKey_CatalogNameForFiltering, value); } }
		public string DocTypeNameForFiltering { set { SetFilterValue(Keys._ApprProcStageTotals_FormKey_DocTypeNameForFiltering, value); } }
		public string ApprovalProcessNameForFiltering { set { SetFilterValue(Keys._ApprProcStageTotals_FormKey_APNameForFiltering, value); } }
		public string StageNameForFiltering { set { SetFilterValue(Keys._ApprProcStageTotals_FormKey_APStageNameForFiltering, value); } }
		public int StagePositionForFiltering { set { SetFilterValue(Keys._ApprProcStageTotals_FormKey_APStagePositionForFiltering, value.ToString()); } }

		public string StageNameForDisplay { set { SetText("stageName", value); } }
		public int Total { set { SetText("stageTotal", value.ToString()); } }

		/// <summary>
		/// Only true adds the subheading class; false leaves the class attribute as it is.
		/// </summary>
		public bool IsSubheading
		{
			set
			{
				HtmlGenericControl primaryContainer = GetPrimaryContainer();
				if (primaryContainer != null && value) primaryContainer.Attributes["class"] += " subheading";
			}
		}

		private void SetFilterValue(string key, string value)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null) primaryContainer.Attributes["data-" + key] = value ?? String.Empty;
		}

		/// <summary>
		/// When the markup has no element of that class, the value is dropped.
		/// </summary>
		private void SetText(string className, string value)
		{
			HtmlGenericControl element = HtmlHelper.GetGenericControlByClassName(Controls, className);
			if (element != null) element.InnerText = value;
		}
	}
}
