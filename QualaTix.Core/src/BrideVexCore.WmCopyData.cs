/*
 * Turns JSON text received through WM_COPYDATA into orders, and provides a GET helper for the REST
 * API. RegisterWmCopyData parses the text and recognises two payload shapes. A delivery-shop order
 * is built into an external OrderInfo with menu lines and passed to InterworkOrderAction. A call
 * notification only adds a phone-number entry to OrderReceiveList. InterworkOrderAction follows
 * the shop's ExternalOrderDefaultState to either list the order locally or register it with the
 * server, reporting failures through the status and message events, while Get turns a JObject into
 * a query string, sends it through RequestRestApi and parses the reply as a JObject.
 */
using DocumentFormat.OpenXml.Bibliography;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using QualaTix.Common;
using QualaTix.Models;
using QualaTix.Mqtt;
using QualaTix.Core.Properties;
using static System.Windows.Forms.LinkLabel;

namespace QualaTix.Core
{
    /// <summary>
    /// BrideVexCore
    /// </summary>
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        /// <summary>
        /// Payloads matching neither recognised shape fall through both checks and the method
        /// returns without logging or raising any event.
        /// </summary>
        public void RegisterWmCopyData(string data, bool isUseSncDeliveryShop)
        {
            OrderInfo newExternalOrder = new OrderInfo { IsExternalOrderInfo = true };

            if (string.IsNullOrEmpty(data))
            {
                // Empty input raises the SyntaxError status, but input that fails JSON parsing
                // below is only logged, with no status event.
                OnRequestShowInterworkReceiveStatus?.Invoke(this, InterworkReceiveStatus.SyntaxError);
                Common.Logger.Warning("WM_COPYDATA 수신 데이터가 없습니다.");
                return;
            }

            JToken jToken;
            try
            {
                jToken = JToken.Parse(data);
            }
            catch (Exception ex)
            {
                Logger.Warning("WM_COPYDATA 수신 데이터를 Json 형식으로 변환할 수 없습니다.\r\n{0}", ex.ToString());
                return;
            }

            // Both conditions must hold. A matching comp_name with isUseSncDeliveryShop false is
            // not treated as a shop order and falls through to the call-notification check.
            if (jToken["comp_name"] != null && jToken["comp_name"].ToString() == "엔젤소프트_매장천사" && isUseSncDeliveryShop)
            {
                // 매장천사에서 수집한 경우
                if (OrderList.FirstOrDefault(t => t.ExternalOrderIdx == jToken["order_number"].ToString()) != null)
                {
                    // Reaching here means OrderList already holds an order with the same
                    // ExternalOrderIdx, so a repeated message is dropped without a status event.
                    Logger.Warning("[매장천사] 오더 {0}는 이미 등록된 오더 입니다.", jToken["order_number"]);
                    return;
                }

                newExternalOrder.OrderAccessPath = new CommonCode("ANGELSOFT", "매장천사");
                newExternalOrder.OrderLinkMethod = OrderLinkMethod.Pos;

                // target_phone, target_addr, target_detail_addr, order_number, order_amt,
                // order_memo, order_payment and order_data are read without a presence check,
                // unlike target_doro_addr and the GPS fields. Exceptions from these reads are not
                // caught in this method.
                newExternalOrder.OrderDestinationTelNo = jToken["target_phone"].ToString();
                newExternalOrder.OrderDestinationJibunAddress = jToken["target_addr"].ToString();
                if (jToken["target_doro_addr"] != null)
                    newExternalOrder.OrderDestinationRoadAddress = jToken["target_doro_addr"].ToString();
                newExternalOrder.OrderDestinationJibunAddressSub = jToken["target_detail_addr"].ToString();
                // The single detail-address value fills both the jibun and road sub-address
                // fields.
                newExternalOrder.OrderDestinationRoadAddressSub = jToken["target_detail_addr"].ToString();

                // target_gps_x is stored as longitude and target_gps_y as latitude. A value that
                // Double.TryParse rejects under the current culture leaves the property unchanged
                // rather than failing the order.
                if (jToken["target_gps_x"] != null && Double.TryParse(jToken["target_gps_x"].ToString(), out Double orderDestinationLng))
                    newExternalOrder.OrderDestinationLng = orderDestinationLng;

                if (jToken["target_gps_y"] != null && Double.TryParse(jToken["target_gps_y"].ToString(), out Double orderDestinationLat))
                    newExternalOrder.OrderDestinationLat = orderDestinationLat;

                newExternalOrder.ExternalOrderIdx = jToken["order_number"].ToString();
                newExternalOrder.OrderFoodCost = Convert.ToInt32(jToken["order_amt"]);
                newExternalOrder.OrderDeliveryMemo = jToken["order_memo"].ToString();

                // Shop is the default route, so an absent or unrecognised app_class keeps it; only
                // the two listed values change it.
                newExternalOrder.OrderRoute = OrderRoute.Shop;
                if (jToken["app_class"] != null)
                {
                    switch (jToken["app_class"].ToString())
                    {
                        case "배민":
                            newExternalOrder.OrderRoute = OrderRoute.Baemin;
                            break;
                        case "요기요":
                            newExternalOrder.OrderRoute = OrderRoute.Yogiyo;
                            break;
                    }
                }

                // A payment name other than the three cases leaves OrderFoodPaymentType at
                // whatever value OrderInfo gives it by default.
                string orderPaymentName = jToken["order_payment"].ToString();

                switch (orderPaymentName)
                {
                    case "선결제":
                        newExternalOrder.OrderFoodPaymentType = OrderFoodPaymentType.Advance;
                        break;

                    case "현금":
                        newExternalOrder.OrderFoodPaymentType = OrderFoodPaymentType.Cash;
                        break;

                    case "카드":
                        newExternalOrder.OrderFoodPaymentType = OrderFoodPaymentType.Card;
                        break;
                }

                // order_data holds items separated by '/' with fields name#price#count. For
                // example "A#5000#2/B#3000#1" yields two MenuInfo entries, and a trailing '/'
                // yields an empty item that has one field and is skipped with a warning.
                string[] orderMenuArr = jToken["order_data"].ToString().Split('/');
                for (int idx = 0; idx < orderMenuArr.Length; idx++)
                {
                    string[] orderMenu = orderMenuArr[idx].Split('#');
                    if (orderMenu.Length != 3)
                    {
                        Logger.Warning("매장천사 메뉴 데이터가 손상됨! Value : {0}", orderMenuArr[idx]);
                        continue;
                    }

                    // Convert.ToInt32 throws on non-numeric price or count text, which is not
                    // caught here, unlike a wrong field count.
                    MenuInfo menuInfo = new MenuInfo
                    {
                        MenuName = orderMenu[0],
                        MenuPrice = Convert.ToInt32(orderMenu[1]),
                        MenuCount = Convert.ToInt32(orderMenu[2])
                    };

                    newExternalOrder.OrderMenu.Add(menuInfo);
                }

                // The bool result is not used. Failure feedback is already raised by
                // InterworkOrderAction through its events.
                InterworkOrderAction(newExternalOrder);
                return;
            }

            // Only callNumber is taken from this payload. The order is not flagged as external and
            // skips InterworkOrderAction, going straight into OrderReceiveList before the refresh
            // event.
            if (jToken["wmCopydataType"] != null && jToken["wmCopydataType"].ToString() == "KT_CALL_MANAGER")
            {
                Models.OrderInfo ktCallOrderInfo;
                ktCallOrderInfo = new Models.OrderInfo();
                ktCallOrderInfo.OrderDestinationTelNo = jToken["callNumber"].ToString();

                OrderReceiveList.Add(ktCallOrderInfo);
                OnRequestRefresh?.Invoke(this, null);
                return;
            }
        }

        /// <summary>
        /// 외부 오더 수집 기본 모드 실행
        /// </summary>
        /// <param name="orderInfo">외부에서 수집된 오더 정보</param>
        /// <returns></returns>
        private bool InterworkOrderAction(OrderInfo orderInfo)
        {
            // The store setting decides the outcome. ShowReceiveMain keeps the order local, marked
            // checked, in the receive list. Receive registers it with the server as Receive, and Wait
            // registers it as Wait. Any other value returns true without doing anything.
            ExternalOrderDefaultState externalOrderDefaultState = ShopInfo.ExternalOrderDefaultState;

            if (externalOrderDefaultState == ExternalOrderDefaultState.ShowReceiveMain)
            {
                orderInfo.IsChecked = true;
                // Dispatcher.Invoke runs the add synchronously on the thread that owns the WPF
                // application's dispatcher and blocks the caller until it finishes.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    OrderReceiveList.Add(orderInfo);
                });
                return true;
            }

            if (externalOrderDefaultState is ExternalOrderDefaultState.Receive or ExternalOrderDefaultState.Wait)
            {
                if (ShopInfo.ExternalOrderDefaultState == ExternalOrderDefaultState.Wait)
                {
                    /* 외부 오더 수신 시 접수 여부를 물어보는 방식일 경우 */

                    /* 외부 오더 수신을 대기 타입으로 변경한다. */
                    orderInfo.OrderState = OrderState.Wait;
                }
                else if (ShopInfo.ExternalOrderDefaultState == ExternalOrderDefaultState.Receive)
                {
                    // The state must be set before RegisterExternalOrder, because that call sends
                    // this order object with its state.
                    orderInfo.OrderState = OrderState.Receive;
                }

                /* 매장 설정 값이 [외부 오더 사용] 또는 [외부오더 체크 후 수락 or 취소] 일 경우 */
                try
                {
                    RegisterExternalOrder(orderInfo);
                }
                catch (RestApiException ex)
                {
                    Logger.Error("외부 오더 등록 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                    // The NON_TARGET code maps to the non-target status. Every other API error
                    // code maps to rejected.
                    if (ex.Code == "NON_TARGET")
                    {
                        OnRequestShowInterworkReceiveStatus?.Invoke(this, InterworkReceiveStatus.NonTarget);
                    }
                    else
                    {
                        OnRequestShowInterworkReceiveStatus?.Invoke(this, InterworkReceiveStatus.RejectRegister);
                    }
                    // The API's own message text is shown to the user, while the generic handler
                    // below shows only a fixed resource message and keeps the exception details in
                    // the log.
                    OnRequestShowMessage?.Invoke(this,ex.Message, "외부 오더 등록 오류");
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Error("외부 오더 등록 오류 Message : {0}", ex.ToString());
                    OnRequestShowInterworkReceiveStatus?.Invoke(this, InterworkReceiveStatus.RejectRegister);
                    OnRequestShowMessage?.Invoke(this, Properties.Resources.SystemErrorMessage, "외부 오더 등록 오류");
                    return false;

                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// BrideVexApi 주소
        /// </summary>
        public string ApiAddress { get; private set; }

        /// <summary>
        /// 인증 만료 시 이벤트 델리게이트
        /// </summary>
        public event EventHandler OnAuthenticationExpired;

        /// <summary>
        /// GET 방식으로 BrideVexApi 호출
        /// </summary>
        /// <param name="url">상세 Url</param>
        /// <param name="requestJson">요청 데이터</param>
        private JObject Get(string url, JObject requestJson = null)
        {
            // Each top-level property is appended as key=value& using JToken.ToString. For example
            // {"a":1,"b":"x"} gives "?a=1&b=x&", and an empty JObject gives just "?".
            StringBuilder stringBuilder = new StringBuilder();
            if (requestJson != null)
            {
                stringBuilder.Append("?");
                using (IEnumerator<KeyValuePair<string, JToken>> jEnum = requestJson.GetEnumerator())
                {
                    while (jEnum.MoveNext())
                    {
                        KeyValuePair<string, JToken> keyValuePair = jEnum.Current;
                        stringBuilder.Append(string.Format("{0}={1}&", keyValuePair.Key, keyValuePair.Value));
                    }
                }
            }

            // The query string is appended directly to url, so url must not already contain a
            // query part.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + stringBuilder.ToString());
            request.Method = "GET";
            Logger.Debug("GET Url : {0}", url + stringBuilder?.ToString());
            request.ContentType = "application/json";

            // The raw response is logged in full, and JObject.Parse throws if the body is not a
            // JSON object.
            string response = RequestRestApi(request);
            Logger.Debug("GET Response Json :\r\n{0}", response);
            return JObject.Parse(response);
        }
    }
}
