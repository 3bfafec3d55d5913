/*
 * Renders each MaterialDesign user control on its own through WebHost.Render, which runs a full
 * page lifecycle against an in-memory request, and asserts on fragments of the resulting HTML.
 * Each test sets a few properties, renders once and matches exact substrings. Changes to attribute
 * order, spacing, quoting or class names in the controls' markup therefore break these checks,
 * even when the page would look the same in a browser.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Xunit;

namespace Dravobex.ASPNET.Controls.MaterialDesign.ASCX.Tests
{
    public class ComponentRenderTests
    {
        [Fact]
        public void CoreRendersMessageBoxAndServerRoot()
        {
            string html = WebHost.Render(new Core { ID = "md_core" });

            Assert.Contains("<div id=\"__messagebox\" class=\"__messagebox_hidden\">", html);
            Assert.Contains("<div id=\"__messagebox_buttons\" class=\"__buttongroup_messageboxright\">", html);
            // The server root path is only checked up to its scheme, because the host part comes
            // from the simulated request.
            Assert.Contains("_md_ajax_serverRootPath = 'http://", html);
        }

        [Fact]
        public void ContentCardRendersItsTextAndSelector()
        {
            // AllowSelect is what brings out the selector checkbox and its visible class.
            string html = WebHost.Render(new ContentCard { ID = "card1", Info0_PrimaryText = "Invoice 42", AllowSelect = true });

            Assert.Contains("<div id=\"card1\" class=\"__content_card\"", html);
            Assert.Contains("<div class=\"__content_card_info0_primarytext\">Invoice 42</div>", html);
            Assert.Contains("id=\"card1_selector_checkbox\"", html);
            Assert.Contains("class=\"__content_card_selector_visible\"", html);
        }

        [Fact]
        public void ContentPagerRendersDefaultTextAndStartPage()
        {
            // No text is set, so the pager shows its default "Get more items", and
            // InitialPageNumber 3 is carried into a hidden input.
            string html = WebHost.Render(new ContentPager { ID = "pager", InitialPageNumber = 3 });

            Assert.Contains("<div id=\"__contentpager\" class=\"__contentpager_hidden\"", html);
            Assert.Contains(">Get more items", html);
            Assert.Contains("id=\"__contentpager_page\" type=\"hidden\" value=\"3\"", html);
        }

        [Fact]
        public void UserDrawerRendersSignOutLink()
        {
            string html = WebHost.Render(new UserDrawer { ID = "userdrawer", SignoutLocation = "~/Logout.aspx" });

            Assert.Contains("<div id=\"__userdrawer\" class=\"__userdrawer_closed\">", html);
            // WebHost roots the application at "/", so "~/Logout.aspx" resolves to "/Logout.aspx".
            Assert.Contains("href=\"/Logout.aspx\"", html);
            Assert.Contains(">Sign out</span>", html);
        }

        [Fact]
        public void ActionDrawerRendersItsSettingsScript()
        {
            // MenuKey is written out as a quoted script variable, and ShowHandleOnLoad adds a call
            // that shows the handle.
            string html = WebHost.Render(new ActionDrawer { ID = "actiondrawer", MenuKey = "documents", ShowHandleOnLoad = true });

            Assert.Contains("<div id=\"__actiondrawer\" class=\"__actiondrawer_closed\">", html);
            Assert.Contains("_md_actiondrawer_menuKey = 'documents';", html);
            Assert.Contains("actiondrawer_handle_show();", html);
        }

        [Fact]
        public void ToolBarShowsPrefilledSearch()
        {
            string html = WebHost.Render(new ToolBar { ID = "toolbar", EnableSearch = true, SearchValue = "contract", HideUserDrawer = true });

            Assert.Contains("<div id=\"__toolbar\">", html);
            Assert.Contains("class=\"__toolbar_search_box_opened\"", html);
            Assert.Contains("value=\"contract\"", html);
            // HideUserDrawer keeps the user section in the markup but hides it with an inline
            // style.
            Assert.Contains("<div id=\"__toolbar_user\" style=\"display:none;\">", html);
            Assert.DoesNotContain("__toolbar_tour", html);
        }

        [Fact]
        public void InfoBarShowsEnabledSectionsWithTheirTexts()
        {
            // Only the previous/next section is enabled, so the sort section stays in the markup
            // with the hidden class. The values 2 and 9 form the text "Item 2 of 9".
            string html = WebHost.Render(new InfoBar { ID = "infobar", EnablePrevNext = true, PrevNextCurrent = 2, PrevNextTotal = 9, TotalFiles = 9 });

            Assert.Contains("<div id=\"__infobar_actionbutton_container_prevnext\" class=\"__infobar_actionbutton_container_visible\">", html);
            Assert.Contains(">Item 2 of 9</span>", html);
            Assert.Contains("<div id=\"__infobar_actionbutton_container_sort\" class=\"__infobar_actionbutton_container_hidden\">", html);
            Assert.Contains("infobar_primaryinfo_totalfiles_set(9);", html);
        }

        [Fact]
        public void TextBoxCarriesItsMaskToTheClient()
        {
            // The mask settings reach the client as values of classed inputs, and a textbox_init
            // call keyed by the control's ID is emitted.
            var textBox = new TextBox { ID = "phone", LabelText = "Phone", Mask = "(000) 000-0000", LeftPadCharacter = "0" };
            textBox.MaskType = Components.TextBox.MaskTypeType.Text;

            string html = WebHost.Render(textBox);

            Assert.Contains("<div id=\"phone_container\" class=\"__textbox\">", html);
            Assert.Contains("<div class=\"__textbox_label\">Phone</div>", html);
            Assert.Contains("class=\"__textbox_masktype\" value=\"text\"", html);
            Assert.Contains("class=\"__textbox_inputmask\" value=\"(000) 000-0000\"", html);
            Assert.Contains("class=\"__textbox_mask_leftpad\" value=\"0\"", html);
            Assert.Contains("id=\"vm_phone\"", html);
            Assert.Contains("textbox_init('phone');", html);
        }

        [Fact]
        public void ButtonRendersStyleTextAndRedirect()
        {
            string html = WebHost.Render(new Button { ID = "save", Text = "Save", ButtonStyle = Components.Button.ButtonStyleType.Raised, ClickNavigateUrl = "~/Saved.aspx" });

            // The class list is matched exactly, trailing space included.
            Assert.Contains("<div id=\"save\" class=\"__button_raised_visible __button_regular \"", html);
            Assert.Contains(">Save</div>", html);
            // The URL sits inside an attribute, so its quotes come out HTML-encoded as &quot;.
            Assert.Contains("onclick=\"md_redirectTo(&quot;/Saved.aspx&quot;, false);\"", html);
        }

        [Fact]
        public void CheckBoxRendersCheckedWithItsLabel()
        {
            string html = WebHost.Render(new CheckBox { ID = "agree", Checked = true, LabelText = "I agree" });

            Assert.Contains("id=\"agree\"", html);
            // A checked box renders the checked attribute, and its label points at the box's ID.
            Assert.Contains("checked=\"checked\"", html);
            Assert.Contains("for=\"agree\"", html);
            Assert.Contains("<span>I agree</span>", html);
        }
    }
}
