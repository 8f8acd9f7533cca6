using System.Collections.Generic;
using QualaTix.Models;

namespace QualaTix.Interwork.Models
{
    /// <summary>
    /// 서버로 주문이 수신되었을 때 발생되는 InterworkOrderCallback 이벤트에 정의될 델리게이트 형식입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="orderInfo">주문정보</param>
    public delegate bool InterworkOrderCallbackEventHandler(object sender, OrderInfo orderInfo);

    /// <summary>
    /// 서버로 주문이 수신되었을 때 발생되는 InterworkOrderReceive 이벤트에 정의될 델리게이트 형식입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="orderInfo">주문정보</param>
    public delegate void InterworkOrderEventHandler(object sender, OrderInfo orderInfo);

    /// <summary>
    /// 주문의 상태가 변경되는 경우 발생되는 InterworkOrderStateChanged 이벤트에 정의될 델리게이트 형식입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="orderInfo">주문정보</param>
    /// <param name="orderState">주문상태</param>
    public delegate void InterworkOrderStateChangeEventHandler(object sender, OrderInfo orderInfo, OrderState orderState);

    /// <summary>
    /// 연동 시스템의 로그가 발생되는 경우 발생되는 InterworkMessage 이벤트에 정의될 델리게이트 형식입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="logLevel">로그 레벨</param>
    /// <param name="message">로그 메세지</param>
    public delegate void InterworkMessageEventHandler(object sender, LogLevel logLevel, string message);

    /// <summary>
    /// 연동 시스템과의 연결상태가 변경되는 경우 발생되는 ConnectionChanged 이벤트에 정의될 델리게이트 형식입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="isConnection">연결여부</param>
    public delegate void ConnectionChangeEventHandler(object sender, bool isConnection);

    /// <summary>
    /// 프린터로 테이터가 수신될 경우 발생되는 프린터 수신 값을 전달하는 함수.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="receiptString">옵션정보가 모두 짤린 프린터 수신 문자열</param>
    /// <param name="serialData">프린터 Raw Data</param>
    public delegate void InterworkReceiptOrderEventHandler(object sender, List<CommonCode> OrderAccessPathList, string receiptString, byte[] serialData);
    
    /// <summary>
    /// 요기요오더 수신 시 해당 데이터를 전달하는 함수 
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="order">요기요오더</param>
    public delegate void InterworkYogiyoGetOrderEventHandler(object sender, object order);
}
