using System;

namespace QualaTix.Core
{
    /// <summary>
    /// One column of an ExcelHelper sheet: its heading, the row property it shows, and how.
    /// </summary>
    public class ExcelColumnData
    {
        /// <summary>
        /// Heading text; null writes an empty heading cell.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Name of the row type's property whose value fills the column.
        /// </summary>
        public string PropretyName { get; set; }

        public Type ColumnType { get; set; }

        /// <summary>
        /// Width in characters.
        /// </summary>
        public int ColumnWidth { get; set; }

        /// <summary>
        /// Picks the style only; whether a cell holds a number, date or text follows the value's
        /// runtime type.
        /// </summary>
        public CellContentType CellContentType { get; set; }
    }
}
