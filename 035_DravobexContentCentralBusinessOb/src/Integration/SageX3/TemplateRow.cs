using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    /// <summary>
    /// One row of an import template layout CSV: Indicator, Table, Field, Description. A row
    /// with an indicator starts a table section; the rows after it are that section's fields.
    /// </summary>
    public class TemplateRow
    {
        public string Indicator { get; private set; }
        public string Table { get; private set; }
        public string Field { get; private set; }
        public string Description { get; private set; }

        public bool IsTableIndicator
        {
            get { return !string.IsNullOrEmpty(Indicator); }
        }

        public TemplateRow(string[] columns)
        {
            if (columns == null || columns.Length < 4)
            {
                throw new FormatException("A template row needs the columns Indicator, Table, Field and Description.");
            }

            Indicator = columns[0].Trim();
            Table = columns[1].Trim();
            Field = columns[2].Trim();
            Description = columns[3].Trim();
        }
    }
}
