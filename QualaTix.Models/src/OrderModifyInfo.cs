/*
 * Records one change to an order: when, by whom and what changed; ToString gives just the content
 * text.
 */
using System;

namespace QualaTix.Models
{
    public class OrderModifyInfo
    {
        public DateTime ModifyTime { get;set; }
        public string TypeString { get; private set; }

        private OrderModifyType _ModifyType;
        public OrderModifyType ModifyType 
        {
            get => _ModifyType;
            set
            {
                _ModifyType = value;
            }
        }

        public string Content { get; set; }
        public string Modifier { get; set; }
        /// <summary>
        /// Puts the modifier on one line and a month/day, 24-hour timestamp with no year below it.
        /// </summary>
        public string ModifierAndTime => $"{Modifier}\r\n{ModifyTime:MM/dd HH:mm:ss}";
        public override string ToString() => Content;
    }
}
