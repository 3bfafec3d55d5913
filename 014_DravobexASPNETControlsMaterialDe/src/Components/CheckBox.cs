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
   /// Control that displays a regular checkbox
   /// </summary>
   public class CheckBox : MaterialDesignUserControl
   {
      /// <summary>
      /// Gets/sets JavaScript method triggered after button is clicked
      /// </summary>
      public string ClientEvents_OnChange { get; set; }

      /// <summary>
      /// Gets/sets JavaScript method triggered after mouse is clicked down
      /// </summary>
      public string ClientEvents_OnKeyUp { get; set; }

      /// <summary>
      /// Gets/sets the Class attribute of the html label control
      /// </summary>
      public string LabelCssClass { get; set; }

      /// <summary>
      /// Gets/sets the inner Html of the Label
      /// </summary>
      public string LabelText { get; set; }

      /// <summary>
      /// Gets/sets the Checked value (TRUE = Checked, FALSE = Unchecked)
      /// </summary>
      public bool Checked { get; set; }
      
      /// <summary>
      /// Determines if the checkbox is disabled
      /// </summary>
      public bool IsDisabled { get; set; }

      protected HtmlGenericControl  checkboxcontainer;
      protected HtmlGenericControl  checkboxfocuselement;
      protected HtmlInputCheckBox   checkbox;
      protected HtmlGenericControl  label;

      /// <summary>
      /// Overrides parent method
      /// </summary>
      public override void SetControlAttributesFromLocalProperties()
      {
         // Call Base Class Method
         base.SetControlAttributesFromLocalProperties();

         // Adjust checkbox container id for validation
         this.checkboxcontainer.ID = this.ID + "_container";

         // Adjust checkbox focus id for validation
         this.checkboxfocuselement.ID = this.ID + "_focuselement";

         // Adjust checkbox id for postback reading
         this.checkbox.ID = this.ID;

         // Client Events
         if (!String.IsNullOrEmpty(this.ClientEvents_OnChange))
            checkbox.Attributes["onchange"] = this.ClientEvents_OnChange;

         // The key-up handler goes on the input itself, not on the label or container.
         if (!String.IsNullOrEmpty(this.ClientEvents_OnKeyUp))
            checkbox.Attributes["onkeyup"] = this.ClientEvents_OnKeyUp;

         // Unchecked leaves the attribute out entirely, because any "checked" attribute value
         // would render the box checked.
         if (this.Checked)
            checkbox.Attributes["checked"] = "checked";

         if (this.IsDisabled)
            checkbox.Attributes.Add("disabled", "disabled");

         // Reset control id to nothing, because inheriting controls will read into this render of this control and interact badly with it
         this.label.ID = null;

         // Give label correct 'for' attribute
         label.Attributes["for"] = checkbox.ClientID;

         // Label attributes
         if (!String.IsNullOrEmpty(this.LabelText))
         {
            // Expects the label template's first child to be the text element; a label with no
            // children throws here.
            HtmlGenericControl ctrlLabelText = ((HtmlGenericControl)label.Controls[0]);
            ctrlLabelText.InnerHtml = this.LabelText;
            // The title repeats the label HTML as a tooltip.
            label.Attributes["title"] = this.LabelText;
         }

         // A custom label class replaces the standalone class rather than adding to it.
         if (!String.IsNullOrEmpty(this.LabelCssClass))
            label.Attributes["class"] = this.LabelCssClass;
         else
            label.Attributes["class"] = "__checkbox_label_standalone";
      }
   }
}
