using System;

namespace QualaTix.Models
{
    /// <summary>
    /// 계산서 발행을 위한 매출정산 데이터.
    /// </summary>
    public class IssueVatData
    {
        /// <summary>
        /// 계산서발행 목록데이터의 한 일자를 나타냄
        /// </summary>
        public DateTime IssueVatDate { get; set; }

        /// <summary>
        /// 해당내용이 부가세를 포함한 금액인지를 나타내는 타입.
        /// </summary>
        public string IssueVatType { get; set; }

        /// <summary>
        /// 건수식별자.
        /// </summary>
        public string IssueInvoicerIdx { get; set; }

        /// <summary>
        /// 공급받는자.
        /// </summary>
        public string IssueInvoicerCompanyName { get; set; }

        /// <summary>
        /// 이메일.
        /// </summary>
        public string IssueInvoicerUserEmail { get; set; }

        /// <summary>
        /// 사업자등록번호.
        /// </summary>
        public string IssueInvoicerBizNo { get; set; }

        /// <summary>
        /// 법인명.
        /// </summary>
        public string IssueInvoicerUserCorporationName { get; set; }

        /// <summary>
        /// 대표자명.
        /// </summary>
        public string IssueInvoicerUserPresidentName { get; set; }

        /// <summary>
        /// 상점사업장주소.
        /// </summary>
        public string IssueInvoicerUserBizAddress { get; set; }

        /// <summary>
        /// 업태.
        /// </summary>
        public string IssueInvoicerUserBizUpjoing { get; set; }

        /// <summary>
        /// 종목.
        /// </summary>
        public string IssueInvoicerUserBizUptae { get; set; }

        /// <summary>
        /// 계좌충전금 공급 수량.
        /// </summary>
        public int TotalCashSupplyCost { get; set; }

        /// <summary>
        /// 계좌충전금 부가세 수량.
        /// </summary>
        public int TotalCashVatCost { get; set; }

        /// <summary>
        /// 콜당정산금 공급 수량.
        /// </summary>
        public int CallAmountSupplyCost { get; set; }

        /// <summary>
        /// 콜당정산금 부가세 수량.
        /// </summary>
        public int CallAmountVatCost { get; set; }

        /// <summary>
        /// 정산금 공급 수량.
        /// </summary>
        public int ChargeAdjustSupplyCost { get; set; }

        /// <summary>
        /// 정산금 부가세 수량.
        /// </summary>
        public int ChargeAdjustVatCost { get; set; }

        /// <summary>
        /// 차감금 공급 수량.
        /// </summary>
        public int DeductSupplyCost { get; set; }

        /// <summary>
        /// 차감금 부가세 수량.
        /// </summary>
        public int DeductVatCost { get; set; }

        /// <summary>
        /// 월결제금공급 수량.
        /// </summary>
        public int ManageCostMonthlySupplyCost { get; set; }

        /// <summary>
        /// 월결제금 부가세 수량.
        /// </summary>
        public int ManageCostMonthlyVatCost { get; set; }

        /// <summary>
        /// 콜당결제금 공급 수량.
        /// </summary>
        public int ManageCostPerCallSupplyCost { get; set; }

        /// <summary>
        /// 콜당결제금 부가세 수량.
        /// </summary>
        public int ManageCostPerCallVatCost { get; set; }

        /// <summary>
        /// 오토바이임대료 공급 수량.
        /// </summary>
        public int MotorLeaseSupplyCost { get; set; }

        /// <summary>
        /// 오토바이임대료 부가세 수량.
        /// </summary>
        public int MotorLeaseVatCost { get; set; }

        /// <summary>
        /// 배송장비 대여요금 공급 수량.
        /// </summary>
        public int OrderDeliveryChargeSupplyCost { get; set; }

        /// <summary>
        /// 배송장비 대여요금 부가세 수량.
        /// </summary>
        public int OrderDeliveryChargeVatCost { get; set; }

        /// <summary>
        /// 프로그램사용료 공급 수량.
        /// </summary>
        public int ProgramUseChargeSupplyCost { get; set; }

        /// <summary>
        /// 프로그램사용료 부가세 수량.
        /// </summary>
        public int ProgramUseChargeVatCost { get; set; }

        /// <summary>
        /// 담배달정산금 공급 수량.
        /// </summary>
        public int ShareCallAmountSupplyCost { get; set; }

        /// <summary>
        /// 담배달정산금 부가세 수량.
        /// </summary>
        public int ShareCallAmountVatCost { get; set; }

        /// <summary>
        /// 가맹점지원금 공급 수량.
        /// </summary>
        public int ShopSupportFundSupplyCost { get; set; }

        /// <summary>
        /// 가맹점지원금 부가세 수량.
        /// </summary>
        public int ShopSupportFundVatCost { get; set; }
    }
}
