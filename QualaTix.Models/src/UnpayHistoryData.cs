/*
 * Data for one unpaid-cash entry. CashMoveType is held as a string, with its name kept alongside,
 * not as the enum.
 */
using System;
using QualaTix.Models;

namespace QualaTix.Models
{
    public class UnpayHistoryData
    {
        public Int64 UnpayCashSeq { get; set; }
        public String UnpayCashCollectIdx { get; set; }
        public String UnpayCashCollectName { get; set; }
        public int UnpayCashTotalCost { get; set; }
        public Boolean UnpayCashCostTaxYn { get; set; }
        public String CashMoveType { get; set; }
        public String CashMoveTypeName { get; set; }
        public String UnpayCashMemo { get; set; }
        public DateTime UnpayCashRegDatetime { get; set; }
        /// <summary>
        /// Read-only text form of the tax flag: false gives "N" and true gives "Y".
        /// </summary>
        public String UnpayCashCostTaxYnString { get { return this.UnpayCashCostTaxYn == false ? "N" : "Y"; } }
    }
}
