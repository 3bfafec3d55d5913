// Stand-in for the Infragistics Documents Excel workbook: worksheets of cell values written to .xls through NPOI.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The library's enum also names the Excel 2007 and later formats; only the binary .xls format
	/// exists here.
	/// </summary>
	public enum WorkbookFormat
	{
		/// <summary>The binary .xls format of Excel 97 to 2003.</summary>
		Excel97To2003
	}

	public class Workbook
	{
		private readonly IWorkbook workbook;
		private ICellStyle dateStyle;

		/// <summary>
		/// Unlike the library, the format argument is not read: every workbook is an NPOI
		/// HSSFWorkbook, which writes .xls.
		/// </summary>
		public Workbook(WorkbookFormat format)
		{
			workbook = new HSSFWorkbook();
			Worksheets = new WorksheetCollection(this);
		}

		public WorksheetCollection Worksheets { get; private set; }

		internal IWorkbook Document
		{
			get { return workbook; }
		}

		internal ICellStyle DateStyle
		{
			get
			{
				if (dateStyle == null)
				{
					dateStyle = workbook.CreateCellStyle();
					dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("m/d/yyyy h:mm");
				}
				return dateStyle;
			}
		}

		public void Save(Stream stream)
		{
			workbook.Write(stream, true);
		}
	}

	public class WorksheetCollection : List<Worksheet>
	{
		private readonly Workbook workbook;

		internal WorksheetCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public Worksheet Add(string name)
		{
			Worksheet sheet = new Worksheet(workbook, workbook.Document.CreateSheet(name));
			Add(sheet);
			return sheet;
		}
	}

	public class Worksheet
	{
		internal Worksheet(Workbook workbook, ISheet sheet)
		{
			Workbook = workbook;
			Sheet = sheet;
			Rows = new WorksheetRowCollection(this);
		}

		internal Workbook Workbook { get; private set; }

		internal ISheet Sheet { get; private set; }

		public WorksheetRowCollection Rows { get; private set; }
	}

	public class WorksheetRowCollection
	{
		private readonly Worksheet worksheet;

		internal WorksheetRowCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public WorksheetRow this[int index]
		{
			get { return new WorksheetRow(worksheet, worksheet.Sheet.GetRow(index) ?? worksheet.Sheet.CreateRow(index)); }
		}
	}

	public class WorksheetRow
	{
		internal WorksheetRow(Worksheet worksheet, IRow row)
		{
			Cells = new WorksheetCellCollection(worksheet, row);
		}

		public WorksheetCellCollection Cells { get; private set; }
	}

	public class WorksheetCellCollection
	{
		private readonly Worksheet worksheet;
		private readonly IRow row;

		internal WorksheetCellCollection(Worksheet worksheet, IRow row)
		{
			this.worksheet = worksheet;
			this.row = row;
		}

		public WorksheetCell this[int index]
		{
			get { return new WorksheetCell(worksheet, row.GetCell(index) ?? row.CreateCell(index)); }
		}
	}

	public class WorksheetCell
	{
		private readonly Worksheet worksheet;
		private readonly ICell cell;

		internal WorksheetCell(Worksheet worksheet, ICell cell)
		{
			this.worksheet = worksheet;
			this.cell = cell;
		}

		/// <summary>Numbers and dates are stored as such, booleans as booleans, anything else as its text.</summary>
		public object Value
		{
			get
			{
				switch (cell.CellType)
				{
					case CellType.Numeric:
						return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
					case CellType.Boolean:
						return cell.BooleanCellValue;
					case CellType.String:
						return cell.StringCellValue;
					default:
						return null;
				}
			}
			set
			{
				if (value == null || value is DBNull)
				{
					cell.SetBlank();
				}
				else if (value is DateTime)
				{
					cell.SetCellValue((DateTime)value);
					cell.CellStyle = worksheet.Workbook.DateStyle;
				}
				else if (value is bool)
				{
					cell.SetCellValue((bool)value);
				}
				else if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal
					|| value is sbyte || value is ushort || value is uint || value is ulong)
				{
					cell.SetCellValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					cell.SetCellValue(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
				}
			}
		}
	}
}
