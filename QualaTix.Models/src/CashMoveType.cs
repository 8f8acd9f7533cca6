/*
 * Kinds of cash movement, each with an explicit number and a Description label that the converter
 * shows.
 */
using System.ComponentModel;
using QualaTix.Models.Assist;

namespace QualaTix.Models
{
	[TypeConverter(typeof(EnumToDescriptionConverter<CashMoveType>))]
    public enum CashMoveType
    {
        [Description("기사 일반배차 취소 패널티 벌금")]
        AllocateCallPenaltyLimitCharge = 2,
        [Description("캐쉬 이동")]
        CashRequest = 4,
        [Description("상점 조정금액")]
        ChargeAdjust = 5,
        [Description("회사 지원금")]
        CompanySupportFund = 6,
        [Description("카드수수료")]
        CreditCardFee = 7,
        [Description("차감설정")]
        Deduct = 8,
        [Description("기타")]
        Etc = 9,
        [Description("기사 가배차 취소 패널티 벌금")]
        FakeCallPenaltyLimitCharge = 10,
        [Description("상점 월 관리비")]
        ManageCostMonthly = 11,
        [Description("상점 건당 관리비")]
        ManageCostPerCall = 12,
        [Description("오토바이 리스료")]
        MotorLease = 13,
        [Description("배달료")]
        OrderDeliveryCharge = 14,
        [Description("미수금")]
        OutstandingBalance = 15,
        [Description("현금결제한 음식값")]
        PayCashFoodCost = 16,
        [Description("카드 결제")]
        PayCreditCard = 17,
        [Description("부가세 신고")]
        PayVatTax = 18,
        [Description("원천세 신고")]
        PayWithholdingTax = 19,
        [Description("현금결제건 캐시 송금")]
        PaymentCashCall = 20,
        [Description("프로그램 사용료")]
        ProgramUseCharge = 21,
        /// <summary>
        /// The numbers, not the declaration order, fix each value. The members cover 0 to 26 once
        /// each, so default(CashMoveType) is AccountWithdraw, and Enum.GetValues lists the members
        /// sorted by number, not in this order.
        /// </summary>
        [Description("계좌 출금")]
        AccountWithdraw = 0,
        [Description("계좌 출금 수수료")]
        AccountWithdrawFee = 1,
        [Description("가상계좌 입금")]
        VirtualAccountDeposit = 25,
        [Description("가상계좌 수수료")]
        VirtualAccountFee = 26,
        [Description("카드 환불")]
        RefundCreditCard = 22,
        [Description("기사 오더 수수료")]
        CallAmount = 3,
        [Description("오더 공유 수수료")]
        ShareCallAmount = 23,
        /// <summary>
        /// A new member needs an unused number, 27 or above. Reusing a number makes two names share
        /// one value, and the converter then shows only one Description for it.
        /// </summary>
        [Description("상점 지원금")]
        ShopSupportFund = 24,
    }
}
