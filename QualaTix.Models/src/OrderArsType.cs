/*
 * Declares the enumerations shared across the models, with no methods or state. Most members carry
 * a Description attribute holding their display text. Most enums also name
 * EnumToDescriptionConverter, closed over that same enum, as their TypeConverter, which ties each
 * enum to the labels on its members. ShopInfoShowType, ShopLevel, SoundVolumeType and
 * ToastPopupType carry neither attribute. PrintReceiptType has labels but no converter. Every enum
 * uses implicit values that count up from 0 in declaration order, so the zero member is also each
 * enum's default value.
 */
namespace QualaTix.Models
{
  /// <summary>
  /// Members carry Description labels, but unlike most enums here no TypeConverter attribute links
  /// this type to EnumToDescriptionConverter.
  /// </summary>
  public enum PrintReceiptType
  {
    [System.ComponentModel.Description("주문서")]
    Order,

    [System.ComponentModel.Description("주방")]
    Kitchen
  }

  /// <summary>
  /// The converter's type argument must be this same enum; a copied attribute left naming another
  /// enum would attach the wrong type. None is 0, so an unset field reads as None.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<OrderModifyType>))]
  public enum OrderModifyType
  {
    [System.ComponentModel.Description("없음")]
    None,

    [System.ComponentModel.Description("배차후 조리")]
    OrderCookAfterCallUseYn,

    [System.ComponentModel.Description("주문접수\r\n요청시간")]
    OrderDeliveryTime,

    [System.ComponentModel.Description("음식값")]
    OrderFoodCost,

    [System.ComponentModel.Description("부가세")]
    OrderVat,

    [System.ComponentModel.Description("배달료")]
    OrderDeliveryCharge,

    [System.ComponentModel.Description("도착지 연락처")]
    OrderDestinationTelNo,

    [System.ComponentModel.Description("결제수단")]
    OrderFoodPaymentType,

    [System.ComponentModel.Description("배달메모")]
    OrderDeliveryMemo,

    [System.ComponentModel.Description("도착지명")]
    OrderDestinationName,

    [System.ComponentModel.Description("도착지 주소")]
    ShowAddress,

    [System.ComponentModel.Description("도착\r\n세부주소")]
    OrderDestinationJibunAddressSub,

    [System.ComponentModel.Description("출발지명")]
    ShopDepartureName,

    [System.ComponentModel.Description("출발지 연락처")]
    ShopTelNo,

    [System.ComponentModel.Description("출발지 주소")]
    ShowShopAddress,

    [System.ComponentModel.Description("출발지\r\n세부주소")]
    ShopAddressSub
  }

  /// <summary>
  /// Shop is 0, so a default-initialised OrderRoute reads as Shop rather than as any separate unset
  /// value.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<OrderRoute>))]
  public enum OrderRoute
  {
    [System.ComponentModel.Description("상점")]
    Shop,

    [System.ComponentModel.Description("관리자")]
    Admin,

    [System.ComponentModel.Description("배달의 민족")]
    Baemin,

    [System.ComponentModel.Description("요기요")]
    Yogiyo,
  }

  /// <summary>
  /// Values run from 0 (None) to 19 (OrderCancel) in declaration order; inserting a member before
  /// Wait would move Wait from 17 to 18 and renumber every later member.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<OrderState>))]
  public enum OrderState
  {
    [System.ComponentModel.Description("없음")]
    None,

    [System.ComponentModel.Description("배차")]
    Call,

    [System.ComponentModel.Description("취소")]
    Cancel,

    [System.ComponentModel.Description("완료")]
    Complete,

    /// <summary>
    /// FakeCall, FakeCallReserve, FakeCallRider, Hold and Receive all share this one label, so the
    /// displayed text alone cannot tell these five states apart.
    /// </summary>
    [System.ComponentModel.Description("접수")]
    FakeCall,

    [System.ComponentModel.Description("접수")]
    FakeCallReserve,

    [System.ComponentModel.Description("접수")]
    FakeCallRider,

    [System.ComponentModel.Description("접수")]
    Hold,

    [System.ComponentModel.Description("픽업")]
    PickUp,

    [System.ComponentModel.Description("접수")]
    Receive,

    [System.ComponentModel.Description("예약")]
    Reserve,

    [System.ComponentModel.Description("자체")]
    Self,

    [System.ComponentModel.Description("자체취소")]
    SelfCancel,

    [System.ComponentModel.Description("자체완료")]
    SelfComplete,

    [System.ComponentModel.Description("포장")]
    Takeout,

    [System.ComponentModel.Description("포장취소")]
    TakeoutCancel,

    [System.ComponentModel.Description("포장완료")]
    TakeoutComplete,

    [System.ComponentModel.Description("대기")]
    Wait,

    [System.ComponentModel.Description("접수로 변경")]
    ChangeToReceive,

    /// <summary>
    /// OrderCancel (19) is a different member from Cancel (2) with a different label, so a
    /// comparison against one value never matches the other.
    /// </summary>
    [System.ComponentModel.Description("오더취소")]
    OrderCancel
  }

  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<OrderWorkType>))]
  public enum OrderWorkType
  {
    /// <summary>
    /// Delivery is 0 and therefore the default work type.
    /// </summary>
    [System.ComponentModel.Description("배달")]
    Delivery,

    [System.ComponentModel.Description("자체")]
    Self,

    [System.ComponentModel.Description("포장")]
    Takeout,

    [System.ComponentModel.Description("퀵")]
    Quick,
  }

  /// <summary>
  /// NotUse is 0, so a default value means no printer model is chosen; the printer models follow at
  /// values 1 through 9.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<PrinterModelType>))]
  public enum PrinterModelType
  {

    [System.ComponentModel.Description("사용 안 함")]
    NotUse,

    [System.ComponentModel.Description("SAM4S 35S")]
    Sam4s35S,

    [System.ComponentModel.Description("BIXOLON SRP-350Plus")]
    BixolonSrp350Plus,

    [System.ComponentModel.Description("BIXOLON SRP-352Plus")]
    BixolonSrp352Plus,

    [System.ComponentModel.Description("SEWOO SLK-TS100")]
    SewooSlkTs100,

    [System.ComponentModel.Description("OKPOS OK-60")]
    OkposOk60,

    [System.ComponentModel.Description("EasyCheck 프린터")]
    EasyCheckPrinter,

    [System.ComponentModel.Description("기타 표준프린트")]
    Other,

    [System.ComponentModel.Description("원격주문")]
    RemoteOrder,

    [System.ComponentModel.Description("QB-80")]
    EscposQb80,
  }

  /// <summary>
  /// This enum has no Description or TypeConverter attribute, so no display text is attached to its
  /// members; ShopLevel, SoundVolumeType and ToastPopupType are the same.
  /// </summary>
  public enum ShopInfoShowType
  {
    Left,
    Bottom,
  }

  public enum ShopLevel
  {
    General,
    Vip,
    Vvip,
  }

  /// <summary>
  /// Values follow declaration order: Smooth is 0, Delay is 1 and Stagnant is 2.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<ShopCallStatus>))]
  public enum ShopCallStatus
  {
    [System.ComponentModel.Description("원활")]
    Smooth,

    [System.ComponentModel.Description("지체")]
    Delay,

    [System.ComponentModel.Description("정체")]
    Stagnant,
  }

  [System.ComponentModel.TypeConverter(typeof(QualaTix.Models.Assist.EnumToDescriptionConverter<SoundType>))]
  public enum SoundType
  {
    /// <summary>
    /// None is the only SoundType member without a Description, so it has no label attached even
    /// though the enum names a description converter.
    /// </summary>
    None,

    [System.ComponentModel.Description("주문 접수")]
    OrderReceive,

    [System.ComponentModel.Description("배차 완료")]
    CallComplete,

    [System.ComponentModel.Description("픽업 완료")]
    PickupComplete,

    [System.ComponentModel.Description("오더 취소")]
    OrderCancel,

    [System.ComponentModel.Description("배달 완료")]
    DeliveryComplete,

    [System.ComponentModel.Description("오더 정보 수정")]
    OrderEdit,

    [System.ComponentModel.Description("새로운 메시지")]
    NewMessage,

    [System.ComponentModel.Description("새로운 공지 등록")]
    NewNotice,

    [System.ComponentModel.Description("접수 금지")]
    ReceiveForbid,

    [System.ComponentModel.Description("배달 지연")]
    DeliveryDelay,

    [System.ComponentModel.Description("배달 지연 시간 변경")]
    DelayTimeChange,

    [System.ComponentModel.Description("픽업 요청 시간 변경")]
    PickupTimeChange,

    [System.ComponentModel.Description("배달료 할증 적용")]
    ExtraChargeChange,

    [System.ComponentModel.Description("대기 등록")]
    WaitRegister,

    [System.ComponentModel.Description("포장 오더 등록")]
    TakeoutRegister,

    [System.ComponentModel.Description("예약 오더 등록")]
    ReserveRegister,

    [System.ComponentModel.Description("자체 오더 등록")]
    SelfRegister,

    [System.ComponentModel.Description("배차 취소")]
    CallCancel,

    [System.ComponentModel.Description("배차 변경")]
    CallChange,

    [System.ComponentModel.Description("음식나옴")]
    FoodOut,

    /// <summary>
    /// NotEnoughCash holds value 21; adding members after it keeps every existing number, while
    /// inserting one earlier renumbers each member after the insertion point.
    /// </summary>
    [System.ComponentModel.Description("캐시부족")]
    NotEnoughCash
  }

  public enum SoundVolumeType
  {
    /// <summary>
    /// SelfVolumeNoneTts is 0 and so the default, with SystemVolume at 1 and SelfVolume at 2.
    /// </summary>
    SelfVolumeNoneTts,
    SystemVolume,
    SelfVolume,
  }

  public enum ToastPopupType
  {
    /// <summary>
    /// None is 0, so a default ToastPopupType selects neither Complete nor Warning.
    /// </summary>
    None,
    Complete,
    Warning,
  }
}
