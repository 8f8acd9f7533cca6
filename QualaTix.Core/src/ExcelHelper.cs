using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using QualaTix.Models;

namespace QualaTix.Core
{
    /// <summary>
    /// Saves a list as an .xlsx sheet: one heading row, one row per item, then the total row.
    /// </summary>
    public static class ExcelHelper<T>
    {
        // Cell format indexes of the stylesheet written by CreateStylesheet.
        private const uint StyleHeader = 1, StyleCenter = 2, StyleInteger = 3, StyleDouble = 4, StyleDate = 5, StyleDateTime = 6;

        /// <summary>
        /// Asks where to save (name is the suggested file name and the sheet name) and writes the file.
        /// Returns false when the user cancels; a failure to write throws.
        /// </summary>
        public static bool SaveExcel(string name, ExcelColumnData[] columns, IEnumerable<T> rows, T totalRow = default(T))
        {
            // OverwritePrompt asks before replacing a file, because SpreadsheetDocument.Create
            // then overwrites it without asking.
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = name,
                DefaultExt = ".xlsx",
                AddExtension = true,
                OverwritePrompt = true,
                Filter = "Excel 통합 문서 (*.xlsx)|*.xlsx",
            };
            // ShowDialog returns bool?; both null and false count as a cancel.
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            Write(dialog.FileName, name, columns, rows, totalRow);
            return true;
        }

        private static void Write(string path, string sheetName, ExcelColumnData[] columns, IEnumerable<T> rows, T totalRow)
        {
            // Disposing the document is what writes the package to disk. An exception part way
            // through can leave a partly written file.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                // The stylesheet must be present, because every StyleIndex below refers to one of
                // its cell formats.
                workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = CreateStylesheet();

                SheetData sheetData = new SheetData();
                Row header = new Row();
                foreach (ExcelColumnData column in columns)
                {
                    // Inline strings spare the workbook a shared-string table part.
                    header.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(column.ColumnName ?? string.Empty)), StyleIndex = StyleHeader });
                }
                sheetData.Append(header);

                // The rows are copied once so they are enumerated only once. Null rows give a
                // sheet with just the heading row.
                List<T> items = rows?.ToList() ?? new List<T>();
                // When T is a value type, default(T) is not null, so the total row is always
                // added.
                if (totalRow != null)
                {
                    items.Add(totalRow);
                }
                foreach (T item in items)
                {
                    Row row = new Row();
                    foreach (ExcelColumnData column in columns)
                    {
                        // A property name that does not exist on T yields null, which writes an
                        // empty cell instead of throwing.
                        row.Append(CreateCell(typeof(T).GetProperty(column.PropretyName)?.GetValue(item), column.CellContentType));
                    }
                    sheetData.Append(row);
                }

                Columns widths = new Columns();
                for (int i = 0; i < columns.Length; i++)
                {
                    // Min and Max are 1-based column numbers. A width of zero or less falls back
                    // to 10.
                    widths.Append(new Column { Min = (uint)(i + 1), Max = (uint)(i + 1), Width = columns[i].ColumnWidth > 0 ? columns[i].ColumnWidth : 10, CustomWidth = true });
                }

                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                // The schema requires Columns to come before SheetData, so the argument order
                // matters.
                worksheetPart.Worksheet = new Worksheet(widths, sheetData);

                Sheets sheets = workbookPart.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = ToSheetName(sheetName) });
                workbookPart.Workbook.Save();
            }
        }

        private static Cell CreateCell(object value, CellContentType cellContentType)
        {
            Cell cell = new Cell();
            if (value == null)
            {
                return cell;
            }

            if (value is DateTime dateTime)
            {
                // An unset date (year 1) stays an empty cell.
                if (dateTime.Year > 1)
                {
                    // Dates are stored as OLE Automation day numbers with the time as a fraction,
                    // so noon adds 0.5.
                    cell.CellValue = new CellValue(dateTime.ToOADate().ToString(CultureInfo.InvariantCulture));
                    cell.DataType = CellValues.Number;
                    // Every content type other than Date and DateStyle, including String, gets the
                    // date-and-time format.
                    cell.StyleIndex = cellContentType == CellContentType.Date || cellContentType == CellContentType.DateStyle ? StyleDate : StyleDateTime;
                }
                return cell;
            }

            // Only these types are written as numbers. Others, such as uint or ulong, fall through
            // to text.
            if (value is int || value is long || value is short || value is byte || value is double || value is float || value is decimal)
            {
                // InvariantCulture keeps '.' as the decimal point, as the file format requires,
                // whatever the machine's culture.
                cell.CellValue = new CellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                cell.DataType = CellValues.Number;
                // Any content type not listed here leaves the number in the General format.
                switch (cellContentType)
                {
                    case CellContentType.Double:
                        cell.StyleIndex = StyleDouble;
                        break;
                    case CellContentType.Int:
                    case CellContentType.Number:
                    case CellContentType.Currency:
                    case CellContentType.Money:
                        cell.StyleIndex = StyleInteger;
                        break;
                    case CellContentType.Center:
                        cell.StyleIndex = StyleCenter;
                        break;
                }
                return cell;
            }

            // Enums are written through Description() rather than by name.
            string text = value is Enum enumValue ? enumValue.Description() : value.ToString();
            cell.DataType = CellValues.InlineString;
            // Preserve keeps leading and trailing spaces, which would otherwise be dropped.
            cell.InlineString = new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
            if (cellContentType == CellContentType.Center)
            {
                cell.StyleIndex = StyleCenter;
            }
            return cell;
        }

        private static Stylesheet CreateStylesheet()
        {
            // The order of CellFormats must match the Style constants, from 0 (default) to 6.
            // Built-in formats 3 and 4 are "#,##0" and "#,##0.00", and custom format ids start at
            // 164. The first two fills must be None and Gray125.
            return new Stylesheet(
                new NumberingFormats(
                    new NumberingFormat { NumberFormatId = 164, FormatCode = "yyyy-mm-dd" },
                    new NumberingFormat { NumberFormatId = 165, FormatCode = "yyyy-mm-dd hh:mm:ss" }) { Count = 2 },
                new Fonts(new Font(), new Font(new Bold())) { Count = 2 },
                new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 })) { Count = 2 },
                new Borders(new Border()) { Count = 1 },
                new CellFormats(
                    new CellFormat(),
                    new CellFormat(new Alignment { Horizontal = HorizontalAlignmentValues.Center }) { FontId = 1, ApplyFont = true, ApplyAlignment = true },
                    new CellFormat(new Alignment { Horizontal = HorizontalAlignmentValues.Center }) { ApplyAlignment = true },
                    new CellFormat { NumberFormatId = 3, ApplyNumberFormat = true },
                    new CellFormat { NumberFormatId = 4, ApplyNumberFormat = true },
                    new CellFormat { NumberFormatId = 164, ApplyNumberFormat = true },
                    new CellFormat { NumberFormatId = 165, ApplyNumberFormat = true }) { Count = 7 });
        }

        /// <summary>
        /// Excel sheet names hold at most 31 characters and none of : \ / ? * [ ].
        /// </summary>
        private static string ToSheetName(string name)
        {
            // A null name gives "Sheet1", and each forbidden character becomes '_', so "Sales 1/2"
            // becomes "Sales 1_2".
            string sheetName = new string((name ?? "Sheet1").Select(c => ":\\/?*[]".IndexOf(c) >= 0 ? '_' : c).ToArray());
            return sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName;
        }
    }
}
