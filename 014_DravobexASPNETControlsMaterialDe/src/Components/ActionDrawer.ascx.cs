/*
 * Sets up a drawer menu on the server: the drawer, its menu items, headers, groups and collapsible
 * item containers. Each type derives from MaterialDesignUserControl and overrides
 * SetControlAttributesFromLocalProperties to copy its public properties onto elements in its
 * markup, found by CSS class. The drawer adds small client scripts that set global JavaScript
 * variables and schedule the handle's visibility. Each item builds an onclick chain that starts by
 * hiding the drawer. The group and container types instantiate an ITemplate into a
 * UserControlTemplateContainer in CreateChildControls, then move that container into their items
 * element in OnLoad.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
  public class ActionDrawer : MaterialDesignUserControl
  {
    /// <summary>
    /// Markup elements this code-behind refers to; only the drawer root is used here, as the parent
    /// of the generated script controls.
    /// </summary>
    protected HtmlGenericControl __actiondrawer;
    protected HtmlImage __actiondrawer_handle_openicon;
    protected HtmlImage __actiondrawer_handle_closeicon;

    public string UserControlPath { get; set; }
    public string MenuKey { get; set; }
    public bool ShowHandleOnLoad { get; set; }

    /// <summary>
    /// Each non-empty string property adds one script control inside the drawer root, and one of
    /// the two handle scripts is added either way.
    /// </summary>
    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      if (!String.IsNullOrEmpty(this.UserControlPath))
      {
        // Publishes the path as a client global, e.g. UserControlPath "~/Drawer/Menu.ascx" yields
        // _md_actiondrawer_userControlRelativePath = '~/Drawer/Menu.ascx';
        __actiondrawer.Controls.Add(Utility.HtmlHelper.GetScriptAsControl(
          String.Format("_md_actiondrawer_userControlRelativePath = '{0}';", this.UserControlPath)));
      }

      if (!String.IsNullOrEmpty(this.MenuKey))
      {
        __actiondrawer.Controls.Add(Utility.HtmlHelper.GetScriptAsControl(
          String.Format("_md_actiondrawer_menuKey = '{0}';", this.MenuKey)));
      }

      // setTimeout with a zero delay defers each call until the current script block has finished.
      // Showing on load first clears the card-selection visibility flag, then refreshes and shows
      // the handle; otherwise visibility is left to the selected cards.
      if (this.ShowHandleOnLoad)
      {
        __actiondrawer.Controls.Add(Utility.HtmlHelper.GetScriptAsControl(
          "setTimeout(function () { _md_actiondrawer_visibilityBasedOnCardsSelected = false; actiondrawer_refreshContent(); actiondrawer_handle_show(); }, 0);"));
      }
      else
      {
        __actiondrawer.Controls.Add(Utility.HtmlHelper.GetScriptAsControl(
          @"setTimeout(function () { actiondrawer_handle_setVisibilityByCardsSelected(); }, 0);"));
      }
    }
  }

  /// <summary>
  /// One clickable drawer entry; its properties fill the anchor, hidden input, icon and text
  /// elements of its markup.
  /// </summary>
  public class ActionDrawerMenuItem : MaterialDesignUserControl
  {
    // <summary>Source for menu item image</summary>
    public string ItemImage { get; set; }
    // <summary>Text description of menu item</summary>
    public string ItemText { get; set; }
    // <summary>UserControl path to be loaded upon item clicked</summary>
    public string ActionBoxUserControlPath { get; set; }
    // <summary>Client script to run when the item is clicked</summary>
    public string ClientEvents_OnClick { get; set; }
    // <summary>Flag if item is excluded from multi item selection mode</summary>
    public bool IsNotMultiCapable { get; set; }
    // <summary>Menu keys the item is excluded from</summary>
    public string ExcludeMenuKeys { get; set; }

    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      // The anchor is looked up with both the normal and the hidden item class names; if none is
      // returned, nothing on the item is changed.
      HtmlAnchor anchor = Utility.HtmlHelper.GetAnchorControlByClassName(Controls, 
        "__actiondrawer_menuitem", "__actiondrawer_menuitem_hidden");
      if (anchor != null)
      {
        if (!String.IsNullOrEmpty(this.ID))
        {
          anchor.ID = this.ID;
        }

        if (!String.IsNullOrEmpty(this.ExcludeMenuKeys))
        {
          HtmlInputControl excludeMenuKeysInput = Utility.HtmlHelper.GetInputControlByClassName(
            anchor.Controls, "__actiondrawer_menuitem_excludemenukeys");
          if (excludeMenuKeysInput != null)
          {
            excludeMenuKeysInput.Value = this.ExcludeMenuKeys;
          }
        }

        if (this.IsNotMultiCapable)
        {
          this.AppendClassName(anchor, "__actiondrawer_menuitem_notmulticapable");
        }

        // Every click first hides the drawer; a custom client script takes precedence, and
        // ActionBoxUserControlPath is used only when no script is set.
        anchor.Attributes["onclick"] = "actiondrawer_hide();";
        if (!String.IsNullOrEmpty(this.ClientEvents_OnClick))
        {
          anchor.Attributes["onclick"] += this.ClientEvents_OnClick;
        }
        else if (!String.IsNullOrEmpty(this.ActionBoxUserControlPath))
        {
          string xNetQParams = null;
          // A query string is split off the path: "Boxes/Edit.ascx?id=5" gives path
          // "Boxes/Edit.ascx" and parameters "id=5". The property is overwritten with the bare
          // path, so a later call on the same instance finds no '?' and passes null parameters.
          if (this.ActionBoxUserControlPath.Contains("?"))
          {
            string[] tempArr = this.ActionBoxUserControlPath.Split('?');
            xNetQParams = tempArr[1];
            this.ActionBoxUserControlPath = tempArr[0];
          }
          anchor.Attributes["onclick"] += Core.Ajax_GetLoadActionBoxUserControlString(
            this.ActionBoxUserControlPath, xNetQParams);
        }

        HtmlImage icon = Utility.HtmlHelper.GetImgControlByClassName(anchor.Controls,
          "__actiondrawer_menuitem_icon");
        if (icon != null)
        {
          // VirtualPathUtility.ToAbsolute turns an app-relative "~/img/edit.png" into a rooted
          // path such as "/app/img/edit.png"; the tooltip is set only when both image and text are
          // present.
          if (!String.IsNullOrEmpty(this.ItemImage))
          {
            icon.Src = VirtualPathUtility.ToAbsolute(this.ItemImage);

            if (!String.IsNullOrEmpty(this.ItemText))
            {
              icon.Attributes.Add("title", this.ItemText);
            }
          }
          else
          {
            // Without an image, the icon's whole class attribute is replaced by the hidden class
            // rather than appended to.
            icon.Src = null;
            icon.Attributes["class"] = "__actiondrawer_menuitem_icon_hidden";
          }
        }

        if (!String.IsNullOrEmpty(this.ItemText))
        {
          HtmlGenericControl active = Utility.HtmlHelper.GetGenericControlByClassName(anchor.Controls,
            "__actiondrawer_menuitem_text");
          if (active != null)
          {
            active.InnerHtml = this.ItemText;

            // With no icon, the text gets a 24px left margin, appended to any inline style it
            // already has.
            if (String.IsNullOrEmpty(this.ItemImage))
            {
              active.Attributes["style"] += "margin-left:24px;";
            }
          }
        }
      }
    }

    /// <summary>
    /// A null or empty class becomes just the new name; otherwise names are space-joined, e.g. "a"
    /// plus "b" gives "a b".
    /// </summary>
    private void AppendClassName(HtmlControl control, string className)
    {
      if (String.IsNullOrEmpty(control.Attributes["class"]))
      {
        control.Attributes["class"] = className;
      }
      else
      {
        control.Attributes["class"] += " " + className;
      }
    }
  }

  /// <summary>
  /// Heading row in the drawer; IsSubHeader turns it into a clickable sub-header.
  /// </summary>
  public class ActionDrawerMenuHeader : MaterialDesignUserControl
  {
    // <summary>Text of menu header</summary>
    public string ItemText { get; set; }
    // <summary>Toggles rendering to be a sub-header</summary>
    public bool IsSubHeader { get; set; }

    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      HtmlGenericControl holder = Utility.HtmlHelper.GetGenericControlByClassName(Controls, "__actiondrawer_menuheader");
      if (holder != null)
      {
        if (!String.IsNullOrEmpty(this.ID))
        {
          holder.ID = this.ID;
        }

        // A sub-header replaces the holder's class instead of appending to it, and a click calls
        // the client function that inverts its children's visibility.
        if (this.IsSubHeader)
        {
          holder.Attributes["class"] = "__actiondrawer_menuheader_subheader";
          holder.Attributes["onclick"] = "actiondrawer_menuitem_invertChildrenVisibility(this);";
        }

        if (!String.IsNullOrEmpty(this.ItemText))
        {
          HtmlGenericControl active = Utility.HtmlHelper.GetGenericControlByClassName(holder.Controls,
            "__actiondrawer_menuheader_text");
          if (active != null)
          {
            // The sub-header text class is applied only when ItemText is set, because this whole
            // block is skipped otherwise.
            if (this.IsSubHeader)
            {
              active.Attributes["class"] = "__actiondrawer_menuheader_subheader_text";
            }
            active.InnerHtml = this.ItemText;
          }
        }
      }
    }
  }

  /// <summary>
  /// Menu group whose items come from a markup template; MenuKey and ExcludeMenuKeys are written
  /// into input elements inside the group holder.
  /// </summary>
  public class ActionDrawerMenuGroup : MaterialDesignUserControl
  {
    private UserControlTemplateContainer _actionDrawerMenuGroupContentContainer;

    public string MenuKey { get; set; }
    public string ExcludeMenuKeys { get; set; }

    #region Overrides
    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      HtmlGenericControl holder = Utility.HtmlHelper.GetGenericControlByClassName(Controls, 
        "__actiondrawer_menugroup", "__actiondrawer_menugroup_hidden");
      if (holder != null)
      {
        if (!String.IsNullOrEmpty(this.ID))
        {
          holder.ID = this.ID;
        }

        if (!String.IsNullOrEmpty(this.MenuKey))
        {
          HtmlInputControl menuKeyInput = Utility.HtmlHelper.GetInputControlByClassName(
            holder.Controls, "__actiondrawer_menugroup_menukey");
          if (menuKeyInput != null)
          {
            menuKeyInput.Value = this.MenuKey;
          }
        }

        if (!String.IsNullOrEmpty(this.ExcludeMenuKeys))
        {
          HtmlInputControl excludeMenuKeysInput = Utility.HtmlHelper.GetInputControlByClassName(
            holder.Controls, "__actiondrawer_menugroup_excludemenukeys");
          if (excludeMenuKeysInput != null)
          {
            excludeMenuKeysInput.Value = this.ExcludeMenuKeys;
          }
        }
      }
    }

    /// <summary>
    /// Runs with the field already filled by CreateChildControls; adding the container to the items
    /// element moves it out of this control's root collection.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // MenuGroup Items
      if (this._actionDrawerMenuGroupContentContainer != null)
      {
        GetMenuGroupItemsControl().Controls.Add(this._actionDrawerMenuGroupContentContainer);
      }
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Finds the group holder by either of its class names, then the items element inside it.
    /// </summary>
    public HtmlGenericControl GetMenuGroupItemsControl()
    {
      return Utility.HtmlHelper.GetGenericControlByClassName(Utility.HtmlHelper.GetGenericControlByClassName(Controls, "__actiondrawer_menugroup",
        "__actiondrawer_menugroup_hidden").Controls, "__actiondrawer_menugroup_items");
    }
    #endregion

    #region Form Renderer Components
    /// <summary>
    /// Template for the menu group's items
    /// </summary>
    [
    Browsable(false),
    DefaultValue((string)null),
    Description("Template for ActionDrawerMenuItem(s)"),
    PersistenceMode(PersistenceMode.InnerProperty),
    TemplateContainer(typeof(UserControlTemplateContainer))
    ]
    public ITemplate ActionDrawerMenuGroupContent { get; set; }

    /// <summary>
    /// Calling EnsureChildControls here makes CreateChildControls run on the first access to
    /// Controls, including accesses made by the class-name lookups.
    /// </summary>
    public override ControlCollection Controls
    {
      get
      {
        this.EnsureChildControls();
        return base.Controls;
      }
    }

    /// <summary>
    /// Clears existing children, then instantiates the template into a new container kept in a
    /// field so OnLoad can move it. With no template the field stays null and OnLoad adds nothing.
    /// </summary>
    protected override void CreateChildControls()
    {
      Controls.Clear();

      // MenuGroup Items
      if (this.ActionDrawerMenuGroupContent != null)
      {
        this._actionDrawerMenuGroupContentContainer = new UserControlTemplateContainer();
        this.ActionDrawerMenuGroupContent.InstantiateIn(this._actionDrawerMenuGroupContentContainer);
        Controls.Add(this._actionDrawerMenuGroupContentContainer);
      }
    }
    #endregion
  }

  /// <summary>
  /// Item container built on the same template pattern as ActionDrawerMenuGroup; IsCollapsed marks
  /// it hidden.
  /// </summary>
  public class ActionDrawerMenuItemContainer : MaterialDesignUserControl
  {
    private UserControlTemplateContainer _actionDrawerMenuItemContainerContentContainer;

    public string MenuKey { get; set; }
    public string ExcludeMenuKeys { get; set; }
    public bool IsCollapsed { get; set; }

    #region Overrides
    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      HtmlGenericControl holder = Utility.HtmlHelper.GetGenericControlByClassName(Controls,
        "__actiondrawer_menuitemcontainer");
      if (holder != null)
      {
        if (!String.IsNullOrEmpty(this.ID))
        {
          holder.ID = this.ID;
        }

        // The hidden class is appended with a leading space, so the existing class is kept.
        if (this.IsCollapsed)
        {
          holder.Attributes["class"] += " __actiondrawer_menuitemcontainer_hidden";
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      // Container Items
      if (this._actionDrawerMenuItemContainerContentContainer != null)
      {
        // Moves the instantiated template content into the container element found by its class.
        GetItemContainerControl().Controls.Add(this._actionDrawerMenuItemContainerContentContainer);
      }
    }
    #endregion

    #region Helper Methods
    public HtmlGenericControl GetItemContainerControl()
    {
      return Utility.HtmlHelper.GetGenericControlByClassName(Controls, "__actiondrawer_menuitemcontainer");
    }
    #endregion

    #region Form Renderer Components
    /// <summary>
    /// Template for the container's items
    /// </summary>
    [
    Browsable(false),
    DefaultValue((string)null),
    Description("Template for ActionDrawerMenuItemContainer(s)"),
    PersistenceMode(PersistenceMode.InnerProperty),
    TemplateContainer(typeof(UserControlTemplateContainer))
    ]
    public ITemplate ActionDrawerMenuItemContainerContent { get; set; }

    public override ControlCollection Controls
    {
      get
      {
        this.EnsureChildControls();
        return base.Controls;
      }
    }

    /// <summary>
    /// Same build order as the group: clear, instantiate the template into a kept container, add it
    /// to the root.
    /// </summary>
    protected override void CreateChildControls()
    {
      Controls.Clear();

      // Container Items
      if (this.ActionDrawerMenuItemContainerContent != null)
      {
        this._actionDrawerMenuItemContainerContentContainer = new UserControlTemplateContainer();
        this.ActionDrawerMenuItemContainerContent.InstantiateIn(this._actionDrawerMenuItemContainerContentContainer);
        Controls.Add(this._actionDrawerMenuItemContainerContentContainer);
      }
    }
    #endregion
  }
}
