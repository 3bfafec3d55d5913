/*
 * Shows a catalog's settings and its search index statistics in a two-column list of localized
 * property names and values. The catalog is passed to the constructor, and the list is filled when
 * the form loads. On load the form asks a dtSearch Engine for the index information at the
 * catalog's IndexPath, adds one row per property, then measures every label and value to size both
 * columns. Helper methods format byte counts and dates and measure text width in pixels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

using dtSearch.Engine;

namespace Dravobex.ContentCentral.CatalogManager
{
  internal class formDetails : System.Windows.Forms.Form
  {
    #region Member Variables

    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.ListView listDetails;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Catalog whose details are shown; if null, Load only shows a warning and the list stays
    /// empty.
    /// </summary>
    private Catalog c;

    #endregion

    #region Initialization + Cleanup

    /// <summary>
    /// The catalog is stored after the controls are built; it is not read until the Load event,
    /// which is raised when the form is first shown.
    /// </summary>
    internal formDetails(Catalog c)
    {
      InitializeComponent();
      this.c = c;
    }

    protected override void Dispose(bool disposing)
    {
      // Dispose only the designer's component container on explicit disposal; the base Form
      // disposes the child controls.
      if(disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formDetails));
      this.btnClose = new System.Windows.Forms.Button();
      this.listDetails = new System.Windows.Forms.ListView();
      this.SuspendLayout();
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.BackColor = System.Drawing.Color.White;
      this.btnClose.Name = "btnClose";
      this.btnClose.UseVisualStyleBackColor = false;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // listDetails
      // 
      this.listDetails.AllowColumnReorder = true;
      resources.ApplyResources(this.listDetails, "listDetails");
      this.listDetails.AutoArrange = false;
      this.listDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.listDetails.FullRowSelect = true;
      this.listDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listDetails.MultiSelect = false;
      this.listDetails.Name = "listDetails";
      this.listDetails.UseCompatibleStateImageBehavior = false;
      this.listDetails.View = System.Windows.Forms.View.Details;
      // 
      // formDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.listDetails);
      this.Controls.Add(this.btnClose);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "formDetails";
      this.Load += new System.EventHandler(this.formDetails_Load);
      this.ResumeLayout(false);

    }
    #endregion

    #region Load the Form

    private void formDetails_Load(object sender, System.EventArgs e)
    {
      string msg = "";

      if(this.c == null)
      {
        msg = LocalizedResources.SR_formDetails_formDetailsLoad_CouldNotReadCatalogInfomation;

        MessageBox.Show(this, msg, LocalizedResources.SR_Warning);
      }
      else
      {
        this.listDetails.Columns.Add(LocalizedResources.SR_formDetails_formDetailsLoad_CatalogProperty, 200, HorizontalAlignment.Left);
        this.listDetails.Columns.Add(LocalizedResources.SR_formDetails_formDetailsLoad_Value, 200, HorizontalAlignment.Left);

        Engine e2 = new Engine();
        IndexInfo crtlInfo = e2.GetCatalogInfo(this.c.IndexPath);
        float percentObsolete = 0;
        // The share of obsolete entries is obsolete / (live + obsolete), e.g. 900 documents and
        // 100 obsolete give 100 / 1000 = 0.1, shown by "P2" as 10.00%. With no live documents it
        // stays 0, even if obsolete entries exist.
        if(crtlInfo.DocCount > 0)
          percentObsolete = (float)crtlInfo.ObsoleteCount / (float)(crtlInfo.DocCount + crtlInfo.ObsoleteCount);

        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Name, this.c.Name}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Description, this.c.Description}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Location, this.c.IndexPath}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Updated, GetDateString(crtlInfo.UpdatedDate)}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Created, GetDateString(crtlInfo.CreatedDate)}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Compressed, GetDateString(crtlInfo.CompressedDate)}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Documents, crtlInfo.DocCount.ToString()}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Words, crtlInfo.WordCount.ToString()}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Size, BytesToString(crtlInfo.IndexSize)}));
        // PercentFull is divided by 100 because the "P2" format multiplies by 100; a value of 45
        // becomes 0.45 and displays as 45.00%.
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_PercentFull, ((float)crtlInfo.PercentFull / 100).ToString("P2")}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_Fragmentation, crtlInfo.Fragmentation.ToString("N0")}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_PercentObsolete, percentObsolete.ToString("P2")}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_IncludeFilters, this.c.IncludeFilters}));
        this.listDetails.Items.Add(new ListViewItem(new string[] {LocalizedResources.SR_formDetails_formDetailsLoad_ExcludeFilters, this.c.ExcludeFilters}));

        // Both columns' text is copied out only after all rows exist, so the widths cover every
        // row; each row above has exactly one subitem, so SubItems[1] is always present.
        string[] col1 = new string[this.listDetails.Items.Count];
        string[] col2 = new string[this.listDetails.Items.Count];

        for(int i = 0; i < this.listDetails.Items.Count; i++)
        {
          ListViewItem lvi = this.listDetails.Items[i];
          col1[i] = lvi.Text;
          col2[i] = lvi.SubItems[1].Text;
        }

        // Text is measured with the list's own Graphics and Font so widths match what it draws;
        // the using block releases the Graphics.
        using(Graphics graphics = this.listDetails.CreateGraphics())
        {
          int col1TitleWidth = GetStringWidth(graphics, this.listDetails.Columns[0].Text, this.listDetails.Font);
          int col2TitleWidth = GetStringWidth(graphics, this.listDetails.Columns[1].Text, this.listDetails.Font);

          int col1Width = Math.Max(col1TitleWidth, GetGreatestStringWidth(graphics, col1, this.listDetails.Font));
          int col2Width = Math.Max(col2TitleWidth, GetGreatestStringWidth(graphics, col2, this.listDetails.Font));
  
          // Each column gets its widest text, header included, plus 15 pixels of padding.
          this.listDetails.Columns[0].Width = col1Width + 15;
          this.listDetails.Columns[1].Width = col2Width + 15;
        }
      }
    }

    /// <summary>
    /// Returns the widest measured string, or 0 for an empty array or one holding only null or
    /// empty strings.
    /// </summary>
    private int GetGreatestStringWidth(Graphics graphics, string[] strings, Font font)
    {
      int ret = 0;

      foreach(string s in strings)
      {
        int width = GetStringWidth(graphics, s, font);

        if(width > ret)
          ret = width;
      }

      return ret;
    }

    private int GetStringWidth(Graphics graphics, string text, Font font)
    {
      // Null or empty text measures as 0, so catalog fields with no value do not break the sizing.
      if(text == null || text.Length < 1)
        return 0;

      StringFormat format = new StringFormat();

      // A very large layout box keeps the text from wrapping or being clipped while it is
      // measured.
      RectangleF rect = new RectangleF(0, 0, 999999, 999999);
      CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

      Region[] regions = new Region[1];
      
      format.SetMeasurableCharacterRanges(ranges);

      regions = graphics.MeasureCharacterRanges(text, font, rect, format);
      rect = regions[0].GetBounds(graphics);

      // The right edge of the measured bounds plus one, truncated to an integer.
      return (int)(rect.Right + 1.0f);
    }

    private string BytesToString(ulong bytes)
    {
      int iScale = 0;
      ulong dblByte = 0;

      ulong dblBytes = bytes;

      dblByte = bytes;
      // Counts how many times the size divides by 1024 to choose a unit; 5,242,880 bytes reaches 5
      // after two divisions, so scale 2 selects MB.
      while (dblByte >= 1024)
      {
        dblByte /= 1024;
        iScale ++;
      }

      string ret = "";
      
      double final = 0;
      switch (iScale)
      {
        case 0:
          ret = string.Format(LocalizedResources.SR_formDetails_BytesToString_Bytes, dblBytes.ToString());
          break;
        case 1:
          // Dividing the ulong by a double keeps the fraction, so 1,536 bytes gives 1.5 and shows
          // as 1.50 KB.
          final = Math.Round(dblBytes / Math.Pow(1024, iScale), 2 );
          ret = string.Format(LocalizedResources.SR_formDetails_BytesToString_KB, final.ToString("N"));
          break;
        case 2:
          final = Math.Round(dblBytes / Math.Pow(1024, iScale), 2);
          ret = string.Format(LocalizedResources.SR_formDetails_BytesToString_MB, final.ToString("N"));
          break;
        // Every scale of 3 or more is shown in GB by dividing by 1024^3, so larger indexes show as
        // thousands of GB.
        default:
          final = Math.Round(dblBytes / Math.Pow(1024, 3), 2);
          ret = string.Format(LocalizedResources.SR_formDetails_BytesToString_GB, final.ToString("N"));
          break;
      }

      return ret;
    }

    private string GetDateString(System.DateTime dt)
    {
      string ret = LocalizedResources.SR_formDetails_GetDateString_Never;

      // A DateTime with zero ticks is the default value, and it is shown as the localized "never"
      // text instead of a date.
      if(dt.Ticks != 0)
        ret = dt.ToString();

      return ret;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Closing is the only action; the form makes no changes to the catalog.
    /// </summary>
    private void btnClose_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    #endregion
  }
}
