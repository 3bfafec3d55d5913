// Stand-in for Infragistics' grid Excel exporter: the grid's shown columns and its data source's rows, sent as a workbook download.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using Infragistics.Documents.Excel;

namespace Infragistics.Web.UI.GridControls
{
	public enum ExportMode
	{
		/// <summary>Sent as an attachment, so the browser offers to save it.</summary>
		DownloadHeader
	}

	public enum DataExportMode
	{
		/// <summary>Every row of the grid's data source, not just the page shown.</summary>
		AllDataInDataSource
	}

	public class WebExcelExporter : Control
	{
		public WebExcelExporter()
		{
			DownloadName = "Document";
		}

		public string DownloadName { get; set; }

		public ExportMode ExportMode { get; set; }

		public DataExportMode DataExportMode { get; set; }

		public WorkbookFormat WorkbookFormat { get; set; }

		/// <summary>Writes the grid to the current response as a workbook and ends the response.</summary>
		public void Export(WebDataGrid grid)
		{
			HttpResponse response = HttpContext.Current.Response;
			byte[] content;
			using (MemoryStream stream = new MemoryStream())
			{
				CreateWorkbook(grid).Save(stream);
				content = stream.ToArray();
			}
			response.Clear();
			response.ContentType = "application/vnd.ms-excel";
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + DownloadName.Replace("\"", "") + "\"");
			response.BinaryWrite(content);
			response.End();
		}

		/// <summary>One sheet: a header row of the shown bound columns, then one row per data item.</summary>
		internal Workbook CreateWorkbook(WebDataGrid grid)
		{
			Workbook workbook = new Workbook(WorkbookFormat);
			Worksheet sheet = workbook.Worksheets.Add(String.IsNullOrEmpty(grid.ID) ? "Sheet1" : grid.ID);
			int c = 0;
			foreach (GridField field in grid.Columns)
			{
				if (field is BoundDataField && !field.Hidden)
				{
					sheet.Rows[0].Cells[c++].Value = String.IsNullOrEmpty(field.Header.Text) ? field.Key : field.Header.Text;
				}
			}
			int r = 1;
			foreach (object item in WebDataGrid.ToEnumerable(grid.DataSource))
			{
				c = 0;
				foreach (GridField field in grid.Columns)
				{
					if (field is BoundDataField && !field.Hidden)
					{
						sheet.Rows[r].Cells[c++].Value = GetValue(item, field.Key);
					}
				}
				r++;
			}
			return workbook;
		}

		private static object GetValue(object item, string key)
		{
			DataRowView row = item as DataRowView;
			if (row != null)
			{
				return row.Row.Table.Columns.Contains(key) ? row[key] : null;
			}
			return TypeDescriptor.GetProperties(item).Find(key, true) == null ? null : DataBinder.GetPropertyValue(item, key);
		}
	}
}
