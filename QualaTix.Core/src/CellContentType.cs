namespace QualaTix.Core
{
    /// <summary>
    /// How ExcelHelper writes a column's cells.
    /// </summary>
    public enum CellContentType
    {
        /// <summary>Plain text (the default).</summary>
        String = 0,
        /// <summary>Text, centred.</summary>
        Center,
        /// <summary>Number with two decimals.</summary>
        Double,
        /// <summary>Whole number with thousands separators.</summary>
        Int,
        /// <summary>
        /// Number, Currency and Money get the same whole-number style as Int; no currency symbol is
        /// added.
        /// </summary>
        Number,
        Currency,
        Money,
        /// <summary>Date, yyyy-MM-dd.</summary>
        Date,
        /// <summary>
        /// Formatted exactly like Date.
        /// </summary>
        DateStyle,
        /// <summary>Date and 24-hour time, yyyy-MM-dd HH:mm:ss.</summary>
        DateTime,
        /// <summary>
        /// Alias with the same value as DateTime, so a switch cannot list both.
        /// </summary>
        Datetime = DateTime,
        /// <summary>
        /// Gets the date-and-time style.
        /// </summary>
        DateTime24Style,
    }
}
