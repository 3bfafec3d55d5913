/*
 * Paints each tab of an owner-drawn tab control in its parent's back color with black text, and
 * fills the empty strip to the right of the last tab with the same color. The constructor switches
 * to owner drawing, and InitializeComponent subscribes the DrawItem handler that does all of this
 * painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    public class BackColorTabControl : TabControl
    {
        private System.ComponentModel.IContainer components;

		// Constructor
		public BackColorTabControl()
		{
            InitializeComponent();

            // WinForms raises DrawItem only when DrawMode is OwnerDrawFixed, so without this the
            // handler never runs.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
        }

		protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

		// Methods
		private void BackColorTabControl_DrawItem(object sender, DrawItemEventArgs e)
		{
            DrawItemState tmpState;
            Rectangle tmpRect;
            TabControl tabControl = (TabControl)sender;

            // A tab in the Default state gets its text 1 pixel in. Any other state is painted as
            // Default, with no selection highlight, and its text is offset 4 across and 3 down.
            if (e.State == DrawItemState.Default)
            {
                tmpState = e.State;
                tmpRect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height + 1);
            }
            else
            {
                tmpState = DrawItemState.Default;
                tmpRect = new Rectangle(e.Bounds.X + 4, e.Bounds.Y + 3, e.Bounds.Width, e.Bounds.Height);
            }

            // Get the background color
            Color tabBackColor = tabControl.Parent.BackColor;

            // Fill the region to the right of the tabs
            Rectangle clientRect, remainderRect;
            clientRect = tabControl.ClientRectangle;
            remainderRect = tabControl.GetTabRect(tabControl.TabCount - 1); // Get the bounding rectangle of the last tab
            // The strip runs from the last tab's right edge to the client width. For example, a
            // last tab at X=150 with Width=80 in a 500-wide control gives X=230 and Width=270.
            remainderRect = new Rectangle(remainderRect.X + remainderRect.Width, remainderRect.Y, clientRect.Width - remainderRect.X - remainderRect.Width, remainderRect.Height);
            SolidBrush brush = new SolidBrush(tabBackColor);
            e.Graphics.FillRectangle(brush, remainderRect);

            // Paint the tab
            var itemColor = tabBackColor;
            // The event arguments are rebuilt so that DrawBackground fills the tab with the parent
            // color instead of the system color.
            DrawItemEventArgs dieArgs = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, tmpState, Color.White, itemColor);
            dieArgs.DrawBackground();
            dieArgs.Graphics.DrawString(tabControl.TabPages[e.Index].Text, dieArgs.Font, Brushes.Black, tmpRect, StringFormat.GenericDefault);
        }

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
            this.SuspendLayout();
            // 
            // BackColorTabControl
            // 
            this.DrawItem += new DrawItemEventHandler(BackColorTabControl_DrawItem);
            this.ResumeLayout(false);

        }    
    }
}
