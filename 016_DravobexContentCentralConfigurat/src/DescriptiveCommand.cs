/*
 * A clickable command made of an optional image, a link and a description. Clicking either the
 * image or the link raises CommandClicked, and the three appearance properties read and write the
 * child controls directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.ConfigurationManager
{
   [DefaultEvent("CommandClicked")]
   public partial class DescriptiveCommand : UserControl
   {
      [Category("Action")]
      public event EventHandler CommandClicked;
      
      [Category("Appearance")]
      public Image CommandImage { get { return uxImage.Image; } set { uxImage.Image = value; } }

      [Localizable(true)]
      [Category("Appearance")]
      public string CommandLinkText { get { return uxLink.Text; } set { uxLink.Text = value; } }

      [Localizable(true)]
      [Category("Appearance")]
      public string CommandDescriptionText { get { return uxDescription.Text; } set { uxDescription.Text = value; } }
      
      public DescriptiveCommand()
      {
         InitializeComponent();
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // At run time, a command with no image hides its picture box; in the designer the box
         // stays visible so an image can still be assigned.
         if (!DesignMode)
            if (uxImage.Image == null)
               uxImage.Visible = false;
      }

      protected virtual void OnNavClicked(EventArgs e)
      {
         // Copying the delegate first means a handler removed on another thread between the null
         // check and the call cannot cause a null reference.
         EventHandler handler = CommandClicked;
         if (handler != null)
         {
            handler(this, e);
         }
      }

      private void uxNavImage_Click(object sender, EventArgs e)
      {
         // Both click sources raise the event with fresh, empty EventArgs, so handlers can't tell
         // which control was clicked.
         OnNavClicked(new EventArgs());
      }

      private void uxNavLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         OnNavClicked(new EventArgs());
      }
   }
}
