/*
 * Holds one order-list column's display settings and parses a saved string of them. The string
 * splits on commas into entries and each entry on colons into title, number, width, checked and
 * pinned fields. Entries with fewer than five fields, or whose title resolves to None, are
 * dropped.
 */
using System.Collections.Generic;

using QualaTix.Common;

namespace QualaTix.Views
{
    public class OrderListColumnSetting : System.IDisposable
    {
        public int No { get; set; }
        public bool IsChecked { get; set; }
        private bool _IsPin;
        public bool IsPin
        {
            get { return _IsPin; }
            set
            {
                _IsPin = value;
                // Fires on every assignment, even when the value is unchanged.
                IsPinChanged?.Invoke(this, null);
            }
        }

        public OrderListColumn Title { get; set; }
        public double Width { get; set; }

        public event System.EventHandler IsPinChanged;

        public void Dispose()
        {
            IsPinChanged = null;
        }

        public override string ToString()
        {
            return string.Format("No : {0}, Title : {1}, IsChecked : {2}"
                , No
                , Title
                , IsChecked);
        }

        public static List<OrderListColumnSetting> ConvertListToString(string settingString)
        {
            string[] tempStringArray;
            OrderListColumnSetting tempSetting;
            string[] tempStringSetting = settingString.Split(',');
            List<OrderListColumnSetting> tempListDateType = new List<OrderListColumnSetting>(tempStringSetting.Length);
            foreach (string stringSetting in tempStringSetting)
            {
                tempStringArray = stringSetting.Split(':');
                // For example, "Price:3:80" has only three fields and is skipped; fields after the
                // fifth are ignored.
                if (tempStringArray.Length < 5)
                {
                    continue;
                }
                tempSetting = new OrderListColumnSetting();
                tempSetting.Title = SearchEnum<OrderListColumn>.FindForString(tempStringArray[0], OrderListColumn.None);
                // Throws on non-numeric text, which aborts the whole parse; the width is read with
                // the current culture.
                tempSetting.No = System.Convert.ToInt32(tempStringArray[1]);
                tempSetting.Width = System.Convert.ToDouble(tempStringArray[2]);
                // Only the exact case-sensitive text "True" counts as true.
                tempSetting.IsChecked = tempStringArray[3] == bool.TrueString;
                tempSetting.IsPin = tempStringArray[4] == bool.TrueString;
                if (tempSetting.Title == OrderListColumn.None)
                {
                    continue;
                }
                tempListDateType.Add(tempSetting);
            }
            return tempListDateType;
        }
    }
}
