/*
 * Holds one row of an order's combined history (a recorded column change, a payment transaction or
 * a penalty) and derives display values from it. The OrderHistoryType field decides which group of
 * stored properties the computed getters read, so the field must be set along with the matching
 * group before those getters are used. Payment rows are further shaped by the PaymentTranType
 * code, and order-change values pass through ConvertColumnValue to become Korean labels.
 */
using System;

namespace QualaTix.Models
{
    public class OrderHistoryAndPaymentHistory
    {
        /// <summary>
        /// A public field rather than a property; every computed getter below switches on it.
        /// </summary>
        public OrderHistoryType OrderHistoryType;

        //기본
        public string OrderInfoGroupSeq { get; set; }
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public string ColumnBeforeValue { get; set; }
        public string ColumnAfterValue { get; set; }
        public string ActionType { get; set; }
        public string ClientVersionType { get; set; }
        public DateTime OrderInfoRegDatetime { get; set; }
        public string LastModifier { get; set; }
        public string LastModifierName { get; set; }
        public string LastDeviceIp { get; set; }
        public string LastDeviceModel { get; set; }

        //배차기사정보
        public string RiderIdx { get; set; }
        public string RiderTelNo { get; set; }

        //결제정보
        public OrderFoodPaymentType PaymentType { get; set; }
        public int PaymentCost { get; set; }
        public string PaymentState { get; set; }
        public string CardPaymentCompanyType { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string CardNumber { get; set; }
        public string PaymentTranType { get; set; }
        public string PaymentResultCode { get; set; }
        public string PaymentApproveNumber { get; set; }
        public DateTime PaymentApproveDatetime { get; set; }
        public DateTime PaymentCancelDatetime { get; set; }

        //페널티정보
        public int PenaltyCost { get; set; }
        public string ToUserName { get; set; }
        public string TelNo { get; set; }
        public DateTime PenaltyDatetime { get; set; }
        

        //기본
        public int No { get; set; }
        public DateTime HistoryDate
        {
            get
            {
                // PaymentTranType is checked before OrderHistoryType, so any row carrying one of
                // these four codes takes its date from the payment fields whatever its history
                // type. These comparisons use the stored case as is, unlike Type and Content,
                // which uppercase first. CASH and ADVANCE are not listed here, so they fall
                // through to the switch.
                if (PaymentTranType == "CREDIT")
                    return PaymentApproveDatetime;
                else if (PaymentTranType == "CREDIT_CANCEL")
                    return PaymentCancelDatetime;
                else if (PaymentTranType == "ADVANCE_CANCEL")
                    return PaymentCancelDatetime;
                else if (PaymentTranType == "CASH_CANCEL")
                    return PaymentCancelDatetime;

                switch (OrderHistoryType)
                {
                    case OrderHistoryType.OrderHistoryDetail:
                        return OrderInfoRegDatetime;
                    case OrderHistoryType.PaymentHistory:
                        return PaymentApproveDatetime;
                    case OrderHistoryType.Penalty:
                        return PenaltyDatetime;
                    default:
                        break;
                }

                // Reached for any other history type; returns the DateTime default, which is
                // midnight on 1 January of year 1.
                return new DateTime();
            }
        }
        public string Type
        {
            get
            {
                var historyType = OrderHistoryType;
                var historyName = string.Empty;

                switch (historyType)
                {
                    case OrderHistoryType.OrderHistoryDetail:
                        historyName = ColumnName;
                        break;
                    case OrderHistoryType.PaymentHistory:
                        // For payment rows this requires PaymentTranType to be non-null, since
                        // ToUpper is called on it directly; the uppercasing lets lowercase codes
                        // match the labels below.
                        var tranTypeName = PaymentTranType.ToUpper();
                        if (tranTypeName == "CREDIT")
                            historyName = "신용 승인";
                        else if (tranTypeName == "CREDIT_CANCEL")
                            historyName = "신용 취소";
                        else if (tranTypeName == "CASH")
                            historyName = "현금결제";
                        else if (tranTypeName == "CASH_CANCEL")
                            historyName = "현금결제 취소";
                        else if (tranTypeName == "ADVANCE")
                            historyName = "선결제";
                        else if (tranTypeName == "ADVANCE_CANCEL")
                            historyName = "선결제 취소";
                        else
                            historyName = EnumHelper.Description(PaymentType);
                        break;
                    case OrderHistoryType.Penalty:
                        historyName = "누적 패널티 지급";
                        break;
                    default:
                        break;
                }

                return historyName;
            }
        }
        public string Content
        {
            get
            {
                var historyType = OrderHistoryType;
                var historyName = string.Empty;

                switch (historyType)
                {
                    case OrderHistoryType.OrderHistoryDetail:
                        // A change with no earlier value is shown as the new value alone.
                        // Otherwise both values are mapped and joined with an arrow, so a change
                        // from WAIT to CALL shows the two mapped labels separated by "->".
                        if (!string.IsNullOrEmpty(ColumnBeforeValue))
                            historyName = string.Format("{0} -> {1}", ConvertColumnValue(ColumnBeforeValue), ConvertColumnValue(ColumnAfterValue));
                        else
                            historyName = string.Format("{0}", ConvertColumnValue(ColumnAfterValue));
                        break;
                    case OrderHistoryType.PaymentHistory:
                        var tranTypeName = PaymentTranType.ToUpper();
                        // Only card approvals and card cancels add a second line with the card
                        // name and the approval number in brackets. N0 groups thousands with no
                        // decimals, so 15000 gives "15,000" (the separator follows the current
                        // culture) followed by the won sign.
                        if (tranTypeName == "CREDIT" || tranTypeName == "CREDIT_CANCEL")
                            historyName = string.Format("{0:N0}원\r\n[{1}({2})]", PaymentCost, CardName, PaymentApproveNumber);
                        else
                            historyName = string.Format("{0:N0}원", PaymentCost);
                        break;
                    case OrderHistoryType.Penalty:
                        var penaltyCost = PenaltyCost;
                        // The three sections of the custom format cover positive, negative and
                        // zero. The zero section is needed because "#" digits print nothing for 0.
                        // So 3000 gives "3,000원", -3000 gives "-3,000원" and 0 gives "0원".
                        historyName = string.Format("{0}", penaltyCost.ToString("###,###원;-###,###원;0원"));
                        break;
                    default:
                        break;
                }

                return historyName;
            }
        }
        public string Modifier
        {
            get
            {
                return LastModifierName;
            }
        }
        public string ShowTelNo
        {
            get
            {
                string result = "";

                // Penalty rows show the recipient's number from TelNo; every other type shows the
                // rider's number.
                if (OrderHistoryType == OrderHistoryType.Penalty)
                    result = TelNo;
                else
                    result = RiderTelNo;

                return result;
            }
        }

        /// <summary>
        /// Maps stored order-state and payment codes to Korean display labels, matching the exact
        /// case. An unmatched code is returned unchanged, and a null value matches no case, so it
        /// comes back as null, which string.Format then renders as empty text.
        /// </summary>
        private string ConvertColumnValue(string columnValue)
        {
            string historyColumnName = columnValue;

            switch (columnValue)
            {
                case "TAKEOUT": historyColumnName = "포장"; break;
                case "CASH": historyColumnName = "현금"; break;
                case "CARD": historyColumnName = "카드"; break;
                case "RESERVE": historyColumnName = "예약"; break;
                case "FAKE_CALL_RESERVE": historyColumnName = "가배차(선점)"; break;
                case "PICKUP": historyColumnName = "픽업"; break;
                case "VARIETY": historyColumnName = "분할결제"; break;
                case "COMPLETE": historyColumnName = "완료"; break;
                case "SELF_COMPLETE": historyColumnName = "자체완료"; break;
                case "TAKEOUT_COMPLETE": historyColumnName = "포장완료"; break;
                case "WAIT": historyColumnName = "대기"; break;
                case "RECEIVE": historyColumnName = "접수"; break;
                case "CALL": historyColumnName = "배차"; break;
                case "FAKE_CALL": historyColumnName = "가배차(요청)"; break;
                case "FAKE_CALL_RIDER": historyColumnName = "가배차(기사)"; break;
                case "CANCEL": historyColumnName = "취소"; break;
                case "SELF_CANCEL": historyColumnName = "자체취소"; break;
                case "TAKEOUT_CANCEL": historyColumnName = "포장취소"; break;
                case "SELF": historyColumnName = "자체"; break;
                case "HOLD": historyColumnName = "보류"; break;
                case "ADVANCE": historyColumnName = "선결제"; break;
            }

            return historyColumnName;
        }
    }
}
