/*
 * Lays out a group of buttons supplied through the Buttons template. CreateChildControls
 * instantiates the template into a container held in a field, and OnLoad moves that container into
 * the element with class __buttongroup_inlineleft. SetControlAttributesFromLocalProperties gives
 * that holder this control's ID and a class chosen from GroupStyle. The Controls getter calls
 * EnsureChildControls, so the container exists before any lookup through Controls.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
  public class ButtonGroup : MaterialDesignUserControl
  {
    private UserControlTemplateContainer _localButtonContainer;

    public GroupStyleType GroupStyle { get; set; }

    /// <summary>
    /// GroupStyle defaults to RightAlign rather than the enum's zero value, LeftAlign.
    /// </summary>
    public ButtonGroup()
    {
      // defaults
      this.GroupStyle = GroupStyleType.RightAlign;
    }

    protected override void OnLoad(EventArgs e)
    {
      // Buttons
      if (this._localButtonContainer != null)
      {
        // Buttons always go into the inline-left element, whatever GroupStyle is; only that
        // element's class is changed later.
        Utility.HtmlHelper.GetGenericControlByClassName(Controls, "__buttongroup_inlineleft").Controls.Add(
          _localButtonContainer);
      }
    }

    #region Form Components
    /// <summary>
    /// Template for the group's buttons
    /// </summary>
    [
    Browsable(false),
    DefaultValue((string)null),
    Description("Template for Button(s)"),
    PersistenceMode(PersistenceMode.InnerProperty),
    TemplateContainer(typeof(UserControlTemplateContainer))
    ]
    public ITemplate Buttons { get; set; }

    public override ControlCollection Controls
    {
      get
      {
        this.EnsureChildControls();
        return base.Controls;
      }
    }

    protected override void CreateChildControls()
    {
      this.Controls.Clear();

      // Buttons
      if (this.Buttons != null)
      {
        this._localButtonContainer = new UserControlTemplateContainer();
        this.Buttons.InstantiateIn(this._localButtonContainer);
        this.Controls.Add(this._localButtonContainer);
      }
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Needs the Buttons template to have been instantiated, since the container field is otherwise
    /// null; returns null when no control has that ID or it is not a Button.
    /// </summary>
    public Button GetButtonById(string id)
    {
      return this._localButtonContainer.FindControl(id) as Button;
    }
    #endregion

    #region Overridables
    public override void SetControlAttributesFromLocalProperties()
    {
      base.SetControlAttributesFromLocalProperties();

      // ButtonGroup
      HtmlGenericControl buttonGroupHolder = Utility.HtmlHelper.GetGenericControlByClassName(Controls, "__buttongroup_inlineleft", "__buttongroup_right");
      if (buttonGroupHolder != null)
      {
        buttonGroupHolder.ID = this.ID;

        // InlineLeftAlign keeps whatever class the holder already has; the other styles replace it
        // outright.
        switch (GroupStyle)
        {
          case GroupStyleType.InlineLeftAlign:
            // already default
            break;
          case GroupStyleType.LeftAlign:
            buttonGroupHolder.Attributes["class"] = "__buttongroup_left";
            break;
          case GroupStyleType.MessageBoxRightAlign:
            buttonGroupHolder.Attributes["class"] = "__buttongroup_messageboxright";
            break;
          case GroupStyleType.RightAlign:
            buttonGroupHolder.Attributes["class"] = "__buttongroup_right";
            break;
        }
      }
    }
    #endregion

    // MISC
    public enum GroupStyleType
    {
      LeftAlign = 0,
      InlineLeftAlign = 1,
      RightAlign = 2,
      MessageBoxRightAlign = 3
    }
  }
}
