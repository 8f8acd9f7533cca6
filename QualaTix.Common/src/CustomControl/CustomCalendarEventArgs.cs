/*
 * Event data carrying one integer, set only by the constructor.
 */
using System;

namespace QualaTix.CustomControl
{
    public class CustomCalendarEventArgs : EventArgs
    {
        public int Value
        {
            get; private set;
        }

        public CustomCalendarEventArgs(int value)
        {
            this.Value = value;
        }
    }
}
