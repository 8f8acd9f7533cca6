using System.ComponentModel;
using QualaTix.Assist;
using QualaTix.Models.Assist;

namespace QualaTix.Common
{
    /// <summary>
    /// 오더 리스트에서 표시될 수 있는 컬럼 리스트입니다.
    /// 컬럼 추가 시 IDataColumn 인터페이스를 구현하여 정의해주어야 합니다.
    /// </summary>
    [TypeConverter(typeof(EnumToDescriptionConverter<OrderListColumn>))]
    public enum OrderListColumn
    {
        /// <summary>
        /// 없음
        /// </summary>
        [Description("없음")]
        None,

        /// <summary>
        /// 오더 등록 일시
        /// </summary>
        [Description("등록일시")]
        OrderRegDatetime,

        /// <summary>
        /// 오더 상태
        /// </summary>
        [Description("상태")]
        OrderState,

        /// <summary>
        /// 오더 상태 변경
        /// </summary>
        [Description("상태변경")]
        OrderStateChange,

        /// <summary>
        /// 매장명(=출발지명)
        /// </summary>
        [Description("출발지명")]
        ShopDepartureName,

        /// <summary>
        /// 매장명 주소(=출발지명)
        /// </summary>
        [Description("출발지 주소")]
        ShowShopAddress, 

        /// <summary>
        /// 매장 연락처
        /// </summary>
        [Description("출발지 연락처")]
        ShopTelNo,

        /// <summary>
        /// 주소(=도착지명)
        /// </summary>
        [Description("주소")]
        ShowAddress, // Destination

        /// <summary>
        /// 도착지명
        /// </summary>
        [Description("도착지명")]
        OrderDestinationName,

        /// <summary>
        /// 도착지 주소 (Order.cs)
        /// </summary>
        [Description("도착지 주소")]
        ShowDestinationAddress,

        /// <summary>
        /// 결제 수단
        /// </summary>
        [Description("결제 수단")]
        OrderFoodPaymentType,

        /// <summary>
        /// 음식 비용
        /// </summary>
        [Description("상품 금액")]
        OrderFoodCost,

        /// <summary>
        /// 영수증 여부
        /// </summary>
        [Description("영수증")]
        ReceiptPrint,

        /// <summary>
        /// 배달료
        /// </summary>
        [Description("배달료")]
        OrderDeliveryCharge,

        /// <summary>
        /// 부가세
        /// </summary>
        [Description("부가세")]
        OrderVat,

        /// <summary>
        /// 배달 기사명
        /// </summary>
        [Description("기사 명")]
        RiderName,

        /// <summary>
        /// 배달 기사 연락처
        /// </summary>
        [Description("기사 연락처")]
        RiderTelNo,

        /// <summary>
        /// 픽업 요청 시간
        /// </summary>
        [Description("픽업 요청 시간")]
        OrderDeliveryTime,

        /// <summary>
        /// 경과/남은 시간
        /// </summary>
        [Description("경과/남은 시간")]
        PickupDelayTime,

        /// <summary>
        /// 픽업 예정 시간
        /// </summary>
        [Description("픽업 예정 시간")]
        PickupScheduleTime,

        /// <summary>
        /// 고객연락처
        /// </summary>
        [Description("고객연락처")]
        OrderDestinationTelNo,

        /// <summary>
        /// 배달 메모
        /// </summary>
        [Description("배달 메모")]
        OrderDeliveryMemo,

        /// <summary>
        /// 배달 거리
        /// </summary>
        [Description("배달거리")]
        OrderDestinationChangeDistance,

        /// <summary>
        /// 주문 메뉴 내용
        /// </summary>
        [Description("상품명")]
        OrderMenuContent,

        /// <summary>
        /// 주문 방식 (홈페이지 주문, 전화 주문 등)
        /// </summary>
        [Description("주문 방식")]
        OrderRoute,

        /// <summary>
        /// The Description text is the column header shown in the order list through
        /// EnumToDescriptionConverter.
        /// </summary>
        [Description("카드 승인 번호")]
        PaymentApproveNumber,

        /// <summary>
        /// Member names may be matched by name elsewhere, so renaming one can change which column
        /// it maps to.
        /// </summary>
        [Description("VAN구분")]
        CardPaymentCompanyType,

        /// <summary>
        /// Its header reads 변경 시간. The header 상태 is used twice, by OrderState and by 상태, so a
        /// header text does not pick one column. Member names are distinct, and they are what
        /// SearchEnum matches.
        /// </summary>
        [Description("변경 시간")]
        ChangedTime,

        /// <summary>
        /// Members have implicit values by position, so inserting a member in the middle renumbers
        /// every later one, including any saved as numbers.
        /// </summary>
        [Description("오더 번호")]
        OrderIdx,

        /// <summary>
        /// Renaming a label changes only the header text and not the member's value.
        /// </summary>
        [Description("묶음배송")]
        GroupName,

        /// <summary>
        /// A new member needs a Description, or its header falls back to whatever the converter
        /// shows without one.
        /// </summary>
        [Description("외부 주문 번호")]
        ExternalOrderIdx,

        /// <summary>
        /// 건당 관리비
        /// </summary>
        [Description("건당 관리비")]
        ManageCostPerCost,

        /// <summary>
        /// 순번 (행 번호)
        /// </summary>
        [Description("순번")]
        순번,

        /// <summary>
        /// 수정
        /// </summary>
        [Description("수정")]
        Modify,

        /// <summary>
        /// 구분
        /// </summary>
        [Description("구분")]
        구분,

        /// <summary>
        /// 공통코드
        /// </summary>
        [Description("공통코드")]
        공통코드,

        /// <summary>
        /// 직납코드
        /// </summary>
        [Description("직납코드")]
        직납코드,

        /// <summary>
        /// 퀵
        /// </summary>
        [Description("QUICK")]
        QUICK,

        /// <summary>
        /// 제품코드
        /// </summary>
        [Description("제품코드")]
        제품코드,

        /// <summary>
        /// 상태 (퀵 사용 시)
        /// </summary>
        [Description("상태")]
        상태,

        /// <summary>
        /// 접수 시분초
        /// </summary>
        [Description("접수시분초")]
        접수시분초,

        /// <summary>
        /// 접수 정렬 순번
        /// </summary>
        [Description("접수정렬순번")]
        접수정렬순번
    }
}
