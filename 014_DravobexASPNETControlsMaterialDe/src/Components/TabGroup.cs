using System;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
   /// <summary>
   /// Provides a tabbed control that displays all Tab children as discrete
   /// sections that only a single one are visible at a time
   /// </summary>
   public class TabGroup : MaterialDesignUserControl
   {
      public TabGroup()
      {
         // Defaults to full width of the parent.
         this.Width = Unit.Percentage(100.0);
      }

      /// <summary>
      /// formData_optional is accepted but not read here.
      /// </summary>
      public TabGroup(string userControl_appRelativeVirtualPath, System.Collections.Specialized.NameValueCollection formData_optional)
         : this()
      {
         this.UserControl_AppRelativeVirtualPath = userControl_appRelativeVirtualPath;
      }

      protected override void OnLoad(EventArgs e)
      {
         // Set only when a Tabs template exists, by CreateChildControls, which runs through the
         // Controls getter.
         if (_localTabContainer != null)
         {
            // Moves the instantiated tabs from this control's root into the template's content
            // container.
            this.GetTabContentContainer().Controls.Add(_localTabContainer);
            // Buttons are created in template order for visible Tab children only, so hidden tabs
            // get no button.
            this.AddTabButtons();  // Materialize nested child controls of type Tab
         }
      }

      protected override void OnPreRender(EventArgs e)
      {  // Takes care of default tab selection

         // If the selected tab index is negative, default to zero
         if (this.SelectedTabIndex < 0)
         {
            // A negative index selects the first tab.
            this.SetSelectedTabIndex(0);
         }
         else if (this.SelectedTabIndex > this.Controls.Count - 1)
         {
            // Clamped against this.Controls.Count, the root control count, not the number of tabs.
            this.SetSelectedTabIndex(Math.Max(0, this.Controls.Count - 1));
         }
      }

      /// <summary>
      /// Gets The Primary Container from the first call to GetGenericControlByClassName
      /// </summary>
      private Control GetPrimaryContainer()
      {
         return HtmlHelper.GetGenericControlByClassName(this.Controls, "__tabgroup_primarycontainer");
      }

      private Control GetTabContentContainer()
      {
         // Both lookups search inside the primary container, so they return null if it is missing,
         // which makes the callers throw.
         return HtmlHelper.GetGenericControlByClassName(this.GetPrimaryContainer().Controls, "__tabgroup_tabcontentcontainer");
      }

      private Control GetTabButtonContainer()
      {
         return HtmlHelper.GetGenericControlByClassName(this.GetPrimaryContainer().Controls, "__tabgroup_tabbuttoncontainer");
      }

      [Browsable(false)]
      [DefaultValue(null)]
      [Description("Template for Tab(s)")]
      [PersistenceMode(PersistenceMode.InnerProperty)]
      [TemplateContainer(typeof(UserControlTemplateContainer))]
      public ITemplate Tabs { get; set; }

      /// <summary>
      /// Forces the template to be built before any access to Controls, so lookups by class name
      /// always see the template.
      /// </summary>
      public override ControlCollection Controls
      {
         get
         {
            this.EnsureChildControls();
            return base.Controls;
         }
      }

      protected override void CreateChildControls()
      {  // Adds template of Tabs to this control
         // Clears before instantiating so the template is never added twice.
         this.Controls.Clear();
         if (this.Tabs != null)
         {
            _localTabContainer = new UserControlTemplateContainer();
            this.Tabs.InstantiateIn(_localTabContainer);
            this.Controls.Add(_localTabContainer);
         }
      }

      UserControlTemplateContainer _localTabContainer;

      /// <summary>
      /// Adds the tab buttons to the tab container
      /// </summary>
      private void AddTabButtons()
      {
         bool firstTabProcessed = false;
         foreach (Control ctrl in this._localTabContainer.Controls)
         {
            if (ctrl is Tab  &&  ctrl.Visible)
            {
               Tab tab = ctrl as Tab;

               HtmlGenericControl tabButtonContainerDiv = new HtmlGenericControl("div");
               // The button ID is the tab ID plus a suffix, and a custom attribute holds the tab
               // ID so client script can pair each button with its content.
               tabButtonContainerDiv.ID = tab.ID + _TabButtonIdSuffix;

               string divClass = "__tabgroup_tabbutton";
               // Every button except the first visible one gets the "subsequent" class.
               if (firstTabProcessed)
                  divClass += " __tabgroup_tabbutton_subsequent";

               tabButtonContainerDiv.Attributes["class"] = divClass;
               tabButtonContainerDiv.Attributes[_TabGroup_TabContentId] = tab.ID;

               HtmlGenericControl tabButtonTextDiv = new HtmlGenericControl("div");
               tabButtonTextDiv.Attributes["class"] = "__tab_text";
               // Tab text is inserted as raw HTML.
               tabButtonTextDiv.InnerHtml = tab.TabText;

               // Add text div to tab button container div
               tabButtonContainerDiv.Controls.Add(tabButtonTextDiv);

               // Add mouse down attribute
               if (!String.IsNullOrEmpty(tab.ClientEvents_OnMouseDown))
                  tabButtonContainerDiv.Attributes["onmousedown"] = tab.ClientEvents_OnMouseDown;

               this.GetTabButtonContainer().Controls.Add(tabButtonContainerDiv);

               firstTabProcessed = true;
            }
         }
      }

      const string _TabButtonIdSuffix = "_tabButton";
      const string _TabGroup_TabContentId = "_TabGroup_TabContentId";

      /// <summary>
      /// Sets the selected tab index
      /// </summary>
      public void SetSelectedTabIndex(int selectedTabIndex)
      {
         this._selectedTabIndex = selectedTabIndex;
      }

      int _selectedTabIndex = 0;

      /// <summary>
      /// Sets control attributes
      /// </summary>
      public override void SetControlAttributesFromLocalProperties()
      {
         // Call Base Method
         base.SetControlAttributesFromLocalProperties();

         HtmlGenericControl ctrlPrimaryContainer =
            (HtmlGenericControl)HtmlHelper.GetGenericControlByClassName(this.Controls, "__tabgroup_primarycontainer");

         if (ctrlPrimaryContainer != null)
         {
            ctrlPrimaryContainer.ID = this.ID;

            // Without an ID there is no init script, so client-side tab switching is never set up.
            if (!String.IsNullOrEmpty(this.ID))
            {  // Insert initialization script (to activated selected button, hide others)
               // Passes ClientID and the index; the index must already be clamped, which
               // OnPreRender does.
               ctrlPrimaryContainer.Controls.Add(
                  HtmlHelper.GetScriptAsControl("tabgroup_initialize('" + this.ClientID + "'," + this.SelectedTabIndex.ToString() + ");")
                  );
            }
         }
      }

      /// <summary>
      /// Gets/sets control width
      /// </summary>
      public Unit Width { get; set; }

      /// <summary>
      /// Gets/sets control height
      /// </summary>
      public Unit Height { get; set; }

      /// <summary>
      /// Gets/sets the Virtual App-Relative Path of a User Control's source path (e.g. ~/Controls/YourControl.ascx)
      /// One reason for using this is to declare controls in a control/page independent of their file-names
      /// </summary>
      public string UserControl_AppRelativeVirtualPath { get; set; }

      /// <summary>
      /// Gets selected tab index
      /// </summary>
      public int SelectedTabIndex 
      {
         get
         {
            return this._selectedTabIndex;
         }
      }
   }

   /// <summary>
   /// Defines a control that appears as an individual tab
   /// Must be used in conjunction with a TabGroup control (it is used as a child of TabGroup)
   /// </summary>
   public class Tab : MaterialDesignUserControl
   {
      public Tab()
      {
      }

      /// <summary>
      /// Gets/sets tab button text
      /// </summary>
      public string TabText { get; set; }

      /// <summary>
      /// Gets/sets JavaScript method triggered after mouse is clicked down
      /// </summary>
      public string ClientEvents_OnMouseDown { get; set; }

      /// <summary>
      /// Handles OnLoad load local content templatedContainer control
      /// </summary>
      /// <param name="e"></param>
      protected override void OnLoad(EventArgs e)
      {
         if (_localContentContainer != null)
         {
            // The content element takes the tab's ID, matching the ID stored on its tab button.
            HtmlGenericControl ctrlContent =
               (HtmlGenericControl)HtmlHelper.GetGenericControlByClassName(this.Controls, "__tabgroup_tabcontent");

            if (ctrlContent != null)
            {
               ctrlContent.ID = this.ID;

               // Add Content Container to Tab's Tab Content Control
               ctrlContent.Controls.Add(_localContentContainer);
            }
         }
      }

      [Browsable(false)]
      [DefaultValue(null)]
      [Description("Template for Tab Content")]
      [PersistenceMode(PersistenceMode.InnerProperty)]
      [TemplateContainer(typeof(UserControlTemplateContainer))]
      public ITemplate Content { get; set; }

      /// <summary>
      /// Same build-on-access pattern as TabGroup, so the content template exists before OnLoad
      /// looks for it.
      /// </summary>
      public override ControlCollection Controls
      {
         get
         {
            this.EnsureChildControls();
            return base.Controls;
         }
      }

      protected override void CreateChildControls()
      {  // Adds template of Tab content to this control
         this.Controls.Clear();

         if (this.Content != null)
         {
            _localContentContainer = new UserControlTemplateContainer();
            this.Content.InstantiateIn(_localContentContainer);
            this.Controls.Add(_localContentContainer);
         }
      }

      UserControlTemplateContainer _localContentContainer;
   }
}
