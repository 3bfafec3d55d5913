using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
   /// <summary>
   /// Renders a Button
   /// </summary>
   public class Button : MaterialDesignUserControl
   {
      public Button()
      {
         // Defaults
         this.ButtonStyle = ButtonStyleType.Flat;
         this.ButtonSize = ButtonSizeType.Regular;
      }

      /// <summary>
      /// Gets/sets Button Style (determines what style it has)
      /// </summary>
      public ButtonStyleType  ButtonStyle { get; set; }
      public enum             ButtonStyleType
                              {
                              /// <summary>
                              /// Has no background color and no boundary.
                              /// Will appear flat on page because of this.
                              /// </summary>
                              Flat = 0,
                              /// <summary>
                              /// Has a colored background and a raised border.
                              /// Appears raised as a result of border.
                              /// </summary>
                              Raised
                              }

      /// <summary>
      /// Gets/sets Button Size
      /// </summary>
      public ButtonSizeType  ButtonSize { get; set; }
      public enum            ButtonSizeType
                             {
                             /// <summary>
                             /// Medium-sized button
                             /// </summary>
                             Regular = 0,
                             /// <summary>
                             /// Small sized button
                             /// </summary>
                             Small
                             }

      /// <summary>
      /// Gets/sets inline html style applied
      /// </summary>
      public string Style { get; set; }

      /// <summary>
      /// Gets/sets button text
      /// </summary>
      public string Text { get; set; }

      /// <summary>
      /// Gets/sets TabIndex
      /// </summary>
      public int? TabIndex { get; set; }

      /// <summary>
      /// Gets/sets NavigateURL
      /// </summary>
      public string ClickNavigateUrl { get; set; }

      /// <summary>
      /// Gets/sets ClickDownloadContentUrl
      /// </summary>
      public string ClickDownloadContentUrl { get; set; }

      /// <summary>
      /// Gets/sets JavaScript method triggered after button is clicked
      /// </summary>
      public string ClientEvents_OnClick { get; set; }

      /// <summary>
      /// Gets/sets JavaScript method triggered after mouse is clicked down
      /// </summary>
      public string ClientEvents_OnMouseDown { get; set; }

      /// <summary>
      /// Controls whether button is disabled (does nothing when clicked)
      /// </summary>
      public bool IsDisabled { get; set; }

      /// <summary>
      /// Overrides parent method
      /// </summary>
      public override void SetControlAttributesFromLocalProperties()
      {
         // Call Base Class Method
         base.SetControlAttributesFromLocalProperties();

         // Looks up the markup element by its marker class, which is then replaced below, so this
         // lookup works only once per render of the template.
         HtmlGenericControl ctrlButton = HtmlHelper.GetGenericControlByClassName(this.Controls, "__button_nostyle");

         if (ctrlButton != null)
         {
            // Adjust classes

            switch (this.ButtonStyle)
            {
               // Each class carries a trailing space so the next appended class stays a separate
               // token.
               case ButtonStyleType.Raised:
                  // Assignment, not append: the style class resets the whole class attribute, so
                  // it must run before any of the "+=" additions below.
                  ctrlButton.Attributes["class"] = "__button_raised_visible ";
                  break;
               case ButtonStyleType.Flat:
               default:
                  ctrlButton.Attributes["class"] = "__button_flat_visible ";
                  break;
            }

            // Size, disabled and group classes are appended after the style class; moving any of
            // them above the style switch would lose them.
            switch (this.ButtonSize)
            {
               case ButtonSizeType.Small:
                  ctrlButton.Attributes["class"] += "__button_small ";
                  break;
               case ButtonSizeType.Regular:
               default:
                  ctrlButton.Attributes["class"] += "__button_regular ";
                  break;
            }

            if (this.TabIndex != null)
               ctrlButton.Attributes["tabindex"] = this.TabIndex.Value.ToString();

            if (this.IsDisabled)
               ctrlButton.Attributes["class"] += "__button_disabled ";

            // The last appended class has no trailing space, so anything appended after it would
            // merge into one token.
            if (ASPNETHelper.ControlAncestorIsType(this, typeof(ButtonGroup)))
               ctrlButton.Attributes["class"] += "__button_ingroup";

            // The rendered element takes this control's ID so client script can find it by the
            // same name.
            ctrlButton.ID = this.ID;

            if (!String.IsNullOrEmpty(this.Text))
            {
               // Text goes in as raw HTML, so markup in Text is rendered, not shown as text.
               ctrlButton.InnerHtml = this.Text;
            }

            if (!String.IsNullOrEmpty(this.Style))
            {
               ctrlButton.Attributes["style"] = this.Style;
            }

            // Handle On Click
            if (!String.IsNullOrEmpty(this.ClickNavigateUrl))
            {
               // Navigate URL wins over the download URL, and both win over a custom OnClick; only
               // one onclick handler is ever set.
               ctrlButton.Attributes["onclick"] = Core.Ajax_GetRedirectFunctionString(this.ClickNavigateUrl, false, false);
            }
            else if (!String.IsNullOrEmpty(this.ClickDownloadContentUrl))
            {
               ctrlButton.Attributes["onclick"] = Core.Ajax_GetRedirectFunctionString(this.ClickDownloadContentUrl, false, true);
            }
            else if (!String.IsNullOrEmpty(this.ClientEvents_OnClick))
            {
               ctrlButton.Attributes["onclick"] = this.ClientEvents_OnClick;
            }

            if (!String.IsNullOrEmpty(this.ClientEvents_OnMouseDown))
            {
               ctrlButton.Attributes["onmousedown"] = this.ClientEvents_OnMouseDown;
            }

            // Always attached, even when the button is disabled.
            ctrlButton.Attributes["onkeyup"] = "button_keyup(event);";
         }
      }
   }
}
