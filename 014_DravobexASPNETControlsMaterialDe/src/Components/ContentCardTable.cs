using System;
using System.Collections.Generic;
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
   /// Defines a table of ContentCard(s)
   /// </summary>
   public class ContentCardTable: MaterialDesignUserControl, IContentCardCollection
   {
      /// <summary>
      /// Defines information about a column
      /// </summary>
      public class TableColumnInfo
      {
         /// <summary>
         /// Width of the cell in the table column
         /// </summary>
         public int?           Width { get; set; }
         
         /// <summary>
         /// Alignment of the cell text in the table column
         /// </summary>
         public TextAlign      Alignment { get; set; }
      }

      /// <summary>
      /// Gets/sets information about columns in table header
      /// </summary>
      public TableColumnInfo[]     ColumnMetaData
      {   
         get
         {
            return _columnMetaData;
         }
         set
         {
            _columnMetaData = value;
         }
      }
      private TableColumnInfo[]  _columnMetaData;

      /// <summary>
      /// Gets/sets Columns
      /// </summary>
      public ContentCardMetadata[]  Columns { get; set; }

      /// <summary>
      /// Gets/sets Data in table
      /// </summary>
      public ContentCardCollection Data { get; set; }

      /// <summary>
      /// Gets/sets whether view document selection check box
      /// </summary>
      public bool HideDocumentSelectionCheckBox { get; set; }

      public ContentCardTable()
      {  // Nothing for now
      }

      /// <summary>
      /// Gets/sets default width to apply to column(s) for which a width is not specified
      /// </summary>
      public int DefaultColumnWidth { get; set; }

      int _pageNumber;

      /// <summary>
      /// Sets the current page of ContentCard(s) to display
      /// </summary>
      /// <param name="pageNumber"></param>
      public void SetCurrentPage(int pageNumber)
      {  // Save page number
         // Negative pages are stored as 0, so the column header is drawn, but the raw value still
         // goes to Data.
         _pageNumber = (pageNumber >= 0) ? (pageNumber) : (0);
         // Set current page on ContentCardCollection
         this.Data.SetCurrentPage(pageNumber);
      }

      /// <summary>
      /// Gets rendered Html of ContentCardCollection
      /// </summary>
      /// <returns></returns>
      public string GetContentCardHtmlForCurrentPage()
      {
         using (System.Web.UI.HtmlTextWriter htmlWriter =
            new System.Web.UI.HtmlTextWriter(new System.IO.StringWriter()))
         {  // ...Prepare for ContentCard(s)

            // Define width to SELECT based on column meta data, and default column width for those columns that no width is defined
            
            if (_pageNumber == 0)
            {  // If this is the first page, draw metadata columns

               // If column metadata is not provided by client, generate it
               if (_columnMetaData == null || _columnMetaData.Length == 0)
               {
                  // One empty column entry per Columns item, so every column falls back to
                  // DefaultColumnWidth; this needs Columns to be set.
                  _columnMetaData = (Enumerable.Range(0, Columns.Length).Select(x => new TableColumnInfo { })).ToArray();
               }

               // Calculate width as the sum of all specified column widths
               int widthOfMetadataColumnsCombined =
                     _columnMetaData.Sum(x => x.Width == null ? 0 : x.Width.Value) + ((_columnMetaData.Length - 1) * 6) /* 6 margin between columns */;
                  // Calculate number of columns without a definied width
               int numberOfMetadataColumnsWithoutDefinedWidths = 
                     _columnMetaData.Sum(x => x.Width == null ? 1 : 0);
                  // Default width to use when one is not available for this column
               int defaultColumnWidth =
                  this.DefaultColumnWidth;
                  // The width to use for the initial (cell) column
               int c0Width =
                  widthOfMetadataColumnsCombined + (numberOfMetadataColumnsWithoutDefinedWidths * defaultColumnWidth);
               // Define css style based on widths
               htmlWriter.Write("<style type=\"text/css\">");
               // The container is 41px wider than the cell column. For example, widths 100, null
               // and 50 with default 80 give 150 + 2*6 + 80 = 242, so the container gets 283px.
               htmlWriter.Write("#__contentcontainer\r\n{" +
                     ("\r\n    min-width:" + (c0Width + 40 + 1).ToString() + "px;\r\n    width:" + (c0Width + 40 + 1).ToString() + "px;\r\n}"));
               // Handle case when content is a folder (class is applied with __content_folder)
               htmlWriter.Write(
                  (".__content_card.__content_folder .__content_card_info3 .__content_card_metadatagroup .__content_card_metadata:nth-child(1)\r\n{" +
                     "\r\n    min-width:" + c0Width.ToString() + "px;\r\n    width:" + c0Width.ToString() + "px;\r\n    text-align:left;" +
                     "\r\n    background:#faf0e1;" + "\r\n}"));

               // Handle for each metadata column
               for (int c = _columnMetaData.Length - 1, i = 0; i <= c; ++i)
               {  // Get column
                  // CSS nth-child is 1-based, hence i + 1 below, and widths are emitted as px.
                  TableColumnInfo col = _columnMetaData[i];
                  // Get width
                  string width = (col.Width != null) ? (col.Width.ToString() + "px") : (defaultColumnWidth.ToString() + "px");
                  // Get alignment
                  string alignment = (col.Alignment == TextAlign.Right) ? ("right") : ("left");

                  // Handle for column labels and non-folder content
                  htmlWriter.Write(
                     (".__content_card_table_column_metadatagroup .__content_card_metadata:nth-child({0})," +
                        "\r\n.__content_card:not(.__content_folder) .__content_card_info3 .__content_card_metadatagroup .__content_card_metadata:nth-child({0})" + 
                        "\r\n{{" +
                     "\r\n    min-width:{1};\r\n" +
                     "    width:{1};\r\n" +
                     "    text-align:{2};\r\n}}"), (i + 1).ToString(), width, alignment);
               }
               // Styles and column labels go out only on page 0, so later pages rely on the style
               // block already on the client.
               htmlWriter.Write("</style>");
   
               // ...Column Labels
               htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "__content_card_table_column_metadatagroup");
               // Labels render inside the group that the per-column nth-child rules above target.
               htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
               // Add ContentCardMetadata object to ContentCard if this is the first page
               foreach (ContentCardMetadata ccM in this.Columns)
                  ccM.RenderControl(htmlWriter);
               htmlWriter.RenderEndTag();
            }

            // ...ContentCards

            // Set action on ContentCard prior to rendering
            if (!this.HideDocumentSelectionCheckBox)
            {  // Set text for select checkbox check box
               // Moves each document's selector checkbox up one level and makes it visible;
               // folders keep theirs hidden.
               this.Data.ContentCardPreRenderHandler = (ContentCard cc) =>
               {  
                  if (cc.IsFolder)
                     return;
                  // Assumes every non-folder card contains this control with at least two
                  // ancestors, otherwise this throws.
                  HtmlControl ctrlSelect = (HtmlControl)HtmlHelper.FindControlRecursive(cc, "check_content_card_selector");
                  // The grandparent is taken before removal, because the parent link is lost once
                  // the control is removed.
                  Control ctrlSelectContainer = ctrlSelect.Parent.Parent;
                  ctrlSelect.Parent.Controls.Remove(ctrlSelect);
                  ctrlSelect.Attributes.Add("class", "__content_card_selector_visible");
                  ctrlSelectContainer.Controls.Add(ctrlSelect);
               };
            }

            // Now draw ContentCard(s)
            try
            {
               // The handler applies only during this render, and finally clears it even if
               // rendering throws.
               this.Data.RenderControl(htmlWriter);
            }
            finally
            {  // Unset action on ContentCard prior to rendering
               if (!this.HideDocumentSelectionCheckBox)
               {
                  this.Data.ContentCardPreRenderHandler = null;
               }
            }

            // ...Return rendered Html from HtmlWriter
            return htmlWriter.InnerWriter.ToString().Trim();
         }
      }

      /// <summary>
      /// The card HTML is written before the base render output.
      /// </summary>
      protected override void Render(System.Web.UI.HtmlTextWriter writer)
      {
         // Render ContentCard(s)
         writer.Write(this.GetContentCardHtmlForCurrentPage());

         // Call base Method
         base.Render(writer);
      }
   }
}
