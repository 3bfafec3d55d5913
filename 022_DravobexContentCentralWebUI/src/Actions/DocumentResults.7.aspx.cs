/*
 * Builds theme-based styling for the document results page and centers chosen grid columns.
 * SetThemeProperties picks a theme id, loads that theme, and turns its general and results colours
 * into CSS rules for links, menus, the results grid header, rows, pager and filter row. Those
 * rules are appended to the text of the styleHead element, and labelResults gets an inline font
 * colour. SetColumnAsCenterAlignment puts the colCenterAlign class on a column of wgResults1 and
 * on its header. Both methods rely on members declared elsewhere in the page class: currentUserId,
 * styleHead, labelResults and wgResults1.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Core;
using Infragistics.Web.UI.GridControls;
using Newtonsoft.Json;
using System;
using System.Web;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        protected void SetThemeProperties()
        {
            UITheme UITheme = new UITheme();
            // Guid.Empty is only a starting value, because both branches below assign the id.
            Guid themeId = Guid.Empty;

            UIThemeMember uTheme = new UIThemeMember();
            // A theme membership row keyed by the current user's id takes priority, so a user's
            // own theme wins over the site-wide active theme.
            if (uTheme.LoadByPrimaryKey(currentUserId))
            {
                themeId = uTheme.UIThemeId.Value;
            }
            else
            {
                XmlKeyedSection.ActiveTheme active = new XmlKeyedSection.ActiveTheme();
                // The Guid string constructor throws a FormatException if ThemeId is not in a GUID
                // format.
                themeId = new Guid(active.ThemeId);
            }

            // The General and Results colour sets read below come from whatever this load puts on
            // the object.
            UITheme.LoadByPrimaryKey(themeId);

            // Doubled braces escape to literal braces in string.Format. For example, a FontColor
            // of "#333" yields "a.resultLink:link,a.resultLink:visited,a.resultLink:active {
            // color:#333; }". Rules are joined with no separator, which CSS accepts because each
            // one ends in a closing brace.
            string colors = string.Format("a.resultLink:link,a.resultLink:visited,a.resultLink:active {{ color:{0}; }}", UITheme.General.FontColor);
            colors += string.Format("a.resultLink:hover {{ color:{0}; }}", UITheme.General.FontHighlightColor);
            colors += string.Format(".igdm_MenuItemVerticalLink {{ color:{0}; }}", UITheme.General.FontColor);
            colors += string.Format(".igdm_MenuItemVerticalHover {{ background-color:{0}; }}", UITheme.General.FontHighlightColor);
            colors += string.Format(".igdm_MenuItemVerticalHover.igdm_MenuItemVerticalParent {{ background-color:{0}; }}", UITheme.General.FontHighlightColor);
            colors += string.Format(".igdm_MenuItemVerticalSelected.igdm_MenuItemVerticalParent {{ background-color:{0}; }}", UITheme.General.FontHighlightColor);

            colors += string.Format(".igdm_ControlHorizontal {{ background-color:{0}; }}", UITheme.General.MenuBackgroundColor);
            colors += string.Format(".igdm_MenuItemHorizontalRootLink {{ color:{0}; }}", UITheme.General.MenuFontColor);
            colors += string.Format(".igdm_MenuItemHorizontalRootSelected {{ background-color:{0}; }}", UITheme.General.MenuBackgroundColor);
            colors += string.Format(".igdm_MenuItemHorizontalRootHover {{ background-color:{0}; }}", UITheme.General.FontHighlightColor);
            colors += string.Format(".igdm_MenuItemHorizontalRootActive {{ background-color:{0}; }}", UITheme.General.FontHighlightColor);

            colors += string.Format(".igg_Header {{ background-color:{0}; color:{1}; }}", UITheme.General.MenuBackgroundColor, UITheme.General.MenuFontColor);

            // Each row rule is written for both the IE6 and the standard class names, so the
            // colours apply whichever class the grid renders.
            colors += string.Format("tbody.igg_ItemIE6 tr td {{ background-color:{0}; }}", UITheme.Results.RowColor);
            colors += string.Format("tbody.igg_Item tr td {{ background-color:{0}; }}", UITheme.Results.RowColor);
            colors += string.Format("tbody tr.igg_AltIE6 td {{ background-color:{0}; }}", UITheme.Results.AlternateRowColor);
            colors += string.Format("tbody tr.igg_Alt td {{ background-color:{0}; }}", UITheme.Results.AlternateRowColor);
            colors += string.Format("tbody tr td.igg_SelectedCellIE6 {{ background-color:{0}; }}", UITheme.Results.SelectedRowColor);
            colors += string.Format("tbody tr td.igg_SelectedCell {{ background-color:{0}; }}", UITheme.Results.SelectedRowColor);

            colors += string.Format(".igg_Pager {{ background-color:{0}; }}", UITheme.General.MenuBackgroundColor);
            colors += string.Format(".igg_PageLink {{ color:{0}; }}", UITheme.General.MenuFontColor);
            colors += string.Format(".igg_PageCurrent {{ color:{0}; }}", UITheme.General.MenuFontColor);

            colors += string.Format(".igg_FilterRow {{ color:{0}; }}", UITheme.General.FontHighlightColor);
            colors += string.Format(".igg_FilterRuleDropDownSelectedItem {{ background-color:{0}; }}", UITheme.Results.SelectedRowColor);
            colors += string.Format(".igg_FilterRuleDropDownHoverItem {{ background-color:{0}; }}", UITheme.Results.SelectedRowColor);
            colors += string.Format(".igg_FilterRuleDropDown {{ color:{0}; }}", UITheme.General.FontColor);

            // The rules are appended rather than assigned, so earlier contents of styleHead are
            // kept. Calling this twice would repeat the rules.
            styleHead.InnerText += colors;

            labelResults.Attributes.Add("style", "color:" + UITheme.General.FontColor);
        }

        protected void SetColumnAsCenterAlignment(string columnKey)
        {
            // FromKey returns null for a key that is not in the grid, so an unknown key leaves the
            // grid unchanged.
            if (wgResults1.Columns.FromKey(columnKey) != null)
            {
                (wgResults1.Columns.FromKey(columnKey) as GridField).CssClass = "colCenterAlign";
                (wgResults1.Columns.FromKey(columnKey) as GridField).Header.CssClass = "colCenterAlign";
            }
        }
    }
}
