using System;

namespace QualaTix.Models
{
    /// <summary>
    /// 배달 통계 데이터.
    /// </summary>
    public class DeliveryStatData
    {
        /// <summary>
        /// 통계일.
        /// </summary>
        public DateTime StatDate { get; set; }

        /// <summary>
        /// 배민건수.
        /// </summary>
        public int BaeminCount { get; set; }

        /// <summary>
        /// 배민수수료.
        /// </summary>
        public int BaeminSum { get; set; }

        /// <summary>
        /// 요기요건수.
        /// </summary>
        public int YogiyoCount { get; set; }

        /// <summary>
        /// 요기요수수료.
        /// </summary>
        public int YogiyoSum { get; set; }

        /// <summary>
        /// 운영사건수.
        /// </summary>
        public int AdminCount { get; set; }

        /// <summary>
        /// 운영사수수료.
        /// </summary>
        public int AdminSum { get; set; }

        /// <summary>
        /// 일반상점건수.
        /// </summary>
        public int ShopCount { get; set; }

        /// <summary>
        /// 일반상점수수료.
        /// </summary>
        public int ShopSum { get; set; }

        /// <summary>
        /// 기타건수.
        /// </summary>
        public int OtherCount
        {
            get
            {
                // Other means everything except Baemin and Yogiyo: the admin and general shop
                // counts together.
                return AdminCount + ShopCount;
            }
        }

        /// <summary>
        /// 기타수수료.
        /// </summary>
        public int OtherSum
        {
            get
            {
                // Sums the admin and shop fees, in parallel with OtherCount.
                return AdminSum + ShopSum;
            }
        }

        /// <summary>
        /// 총건수.
        /// </summary>
        public int TotalCount
        {
            get
            {
                // Equals BaeminCount + YogiyoCount + OtherCount; for example, 3 + 2 + 5 = 10. Sums
                // are int and are not checked for overflow.
                return BaeminCount + YogiyoCount + AdminCount + ShopCount;
            }
        }

        /// <summary>
        /// 총수수료.
        /// </summary>
        public int TotalSum
        {
            get
            {
                // Equals BaeminSum + YogiyoSum + OtherSum.
                return BaeminSum + YogiyoSum + AdminSum + ShopSum;
            }
        }
    }
}
