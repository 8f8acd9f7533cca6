/*
 * Holds the sales figures for one statistics date as count and sum pairs, grouped by order type,
 * payment method and order channel.
 */
using System;

namespace QualaTix.Models
{
    public class SalesStatData
    {
        public DateTime StatDate { get; set; }

        public int DeliveryCount { get; set; }
        public int DeliverySum { get; set; }

        public int TakeoutCount { get; set; }
        public int TakeoutSum { get; set; }

        public int SelfCount { get; set; }
        public int SelfSum { get; set; }

        public int CardCount { get; set; }
        public int CardSum { get; set; }

        public int CashCount { get; set; }
        public int CashSum { get; set; }

        public int AdvanceCount { get; set; }
        public int AdvanceSum { get; set; }

        public int BaeminCount { get; set; }
        public int BaeminSum { get; set; }

        public int YogiyoCount { get; set; }
        public int YogiyoSum { get; set; }

        public int AdminCount { get; set; }
        public int AdminSum { get; set; }

        public int ShopCount { get; set; }
        public int ShopSum { get; set; }

        /// <summary>
        /// Other combines the admin and shop channels; for example, AdminSum 5000 and ShopSum 2000
        /// give OtherSum 7000.
        /// </summary>
        public int OtherCount { get { return AdminCount + ShopCount; } }
        public int OtherSum { get { return AdminSum + ShopSum; } }

        /// <summary>
        /// Totals only the delivery, takeout and self groups; payment and channel groups are left
        /// out, so 3 delivery, 2 takeout and 1 self orders give SumCount 6.
        /// </summary>
        public int SumCount { get { return DeliveryCount + TakeoutCount + SelfCount; } }
        public int Sum { get { return DeliverySum + TakeoutSum + SelfSum; } }
    }
}
