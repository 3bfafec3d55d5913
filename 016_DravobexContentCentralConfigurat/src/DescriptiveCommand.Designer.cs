namespace Dravobex.ContentCentral.ConfigurationManager
{
   partial class DescriptiveCommand
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DescriptiveCommand));
         this.uxTableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.uxLink = new System.Windows.Forms.LinkLabel();
         this.uxImage = new System.Windows.Forms.PictureBox();
         this.uxDescription = new System.Windows.Forms.Label();
         this.uxTableLayoutPanel1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.uxImage)).BeginInit();
         this.SuspendLayout();

         this.uxTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
         resources.ApplyResources(this.uxTableLayoutPanel1, "uxTableLayoutPanel1");
         this.uxTableLayoutPanel1.Controls.Add(this.uxLink, 1, 0);
         this.uxTableLayoutPanel1.Controls.Add(this.uxImage, 0, 0);
         this.uxTableLayoutPanel1.Controls.Add(this.uxDescription, 1, 1);
         this.uxTableLayoutPanel1.Name = "uxTableLayoutPanel1";

         resources.ApplyResources(this.uxLink, "uxLink");
         this.uxLink.Name = "uxLink";
         this.uxLink.TabStop = true;
         this.uxLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxNavLink_LinkClicked);

         this.uxImage.Cursor = System.Windows.Forms.Cursors.Hand;
         resources.ApplyResources(this.uxImage, "uxImage");
         this.uxImage.Name = "uxImage";
         this.uxTableLayoutPanel1.SetRowSpan(this.uxImage, 2);
         this.uxImage.TabStop = false;
         this.uxImage.Click += new System.EventHandler(this.uxNavImage_Click);

         this.uxDescription.AutoEllipsis = true;
         resources.ApplyResources(this.uxDescription, "uxDescription");
         this.uxDescription.Name = "uxDescription";

         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.uxTableLayoutPanel1);
         this.Name = "DescriptiveCommand";
         this.uxTableLayoutPanel1.ResumeLayout(false);
         this.uxTableLayoutPanel1.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.uxImage)).EndInit();
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.TableLayoutPanel uxTableLayoutPanel1;
      public System.Windows.Forms.LinkLabel uxLink;
      public System.Windows.Forms.PictureBox uxImage;
      public System.Windows.Forms.Label uxDescription;
   }
}
