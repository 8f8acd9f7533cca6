using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core.Properties;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        /// <summary>
        /// Builds one JSON body carrying the order's index, destination, cost, payment and timing
        /// fields and sends it with a single PUT to the order endpoint; the order is identified by
        /// orderIdx in the body rather than in the URL, and errors from Put reach the caller
        /// because nothing here catches them.
        /// </summary>
        public void EditOrder(OrderInfo orderInfo)
        {
            JObject jObject = new JObject();

            jObject.Add("orderIdx", orderInfo.OrderIdx);
            jObject.Add("orderDestinationJibunAddress", orderInfo.OrderDestinationJibunAddress);
            jObject.Add("orderDestinationJibunAddressSub", orderInfo.OrderDestinationJibunAddressSub);
            // The road-address pair is added only when a road address is present, so an order
            // without one omits both keys instead of sending empty values.
            if (!string.IsNullOrEmpty(orderInfo.OrderDestinationRoadAddress))
            {
                jObject.Add("orderDestinationRoadAddress", orderInfo.OrderDestinationRoadAddress);
                jObject.Add("orderDestinationRoadAddressSub", orderInfo.OrderDestinationJibunAddressSub);
            }
            jObject.Add("orderDestinationTelNo", orderInfo.OrderDestinationTelNo);
            jObject.Add("orderDestinationLat", orderInfo.OrderDestinationLat);
            jObject.Add("orderDestinationLng", orderInfo.OrderDestinationLng);
            jObject.Add("orderDestinationAddressCode", orderInfo.OrderDestinationAddressCode);
            jObject.Add("orderDestinationAddressType", orderInfo.OrderDestinationAddressType);
            jObject.Add("orderShopSupportFund", orderInfo.OrderShopSupportFund);
            jObject.Add("orderFoodCost", orderInfo.OrderFoodCost);
            // The payment type is sent as the enum member's name in upper case, not as its numeric
            // value.
            jObject.Add("orderFoodPaymentType", orderInfo.OrderFoodPaymentType.ToString().ToUpper());
            // The flag is sent as "Y" or "N" only when the shop holds the ManageCookAfterCallUseYn
            // authority; otherwise the key is left out entirely.
            if (ShopInfo.Authorities.ManageCookAfterCallUseYn) jObject.Add("orderCookAfterCallUseYn", orderInfo.OrderCookAfterCallUseYn ? "Y" : "N");
            if (!string.IsNullOrEmpty(orderInfo.OrderDeliveryMemo)) jObject.Add("orderDeliveryMemo", orderInfo.OrderDeliveryMemo);
            jObject.Add("orderDeliveryTime", orderInfo.OrderDeliveryTime);
            jObject.Add("orderDelayTime", orderInfo.OrderDelayTime);

            // Shop and destination-name fields are sent only for OrderWorkType.Delivery; other work
            // types leave those values as they are.
            if (orderInfo.OrderWorkType == OrderWorkType.Delivery)
            {
                jObject.Add("shopDepartureName", orderInfo.ShopDepartureName);
                jObject.Add("shopTelNo", orderInfo.ShopTelNo);
                jObject.Add("shopAddress", orderInfo.ShopAddress);
                jObject.Add("shopAddressSub", orderInfo.ShopAddressSub);
                jObject.Add("shopAddressCode", orderInfo.ShopAddressCode);
                jObject.Add("shopAddressType", orderInfo.ShopAddressType);
                jObject.Add("shopAddressLng", orderInfo.ShopAddressLng);
                jObject.Add("shopAddressLat", orderInfo.ShopAddressLat);
                jObject.Add("orderDestinationName", orderInfo.OrderDestinationName);
            }

            // Menu data is appended to the same jObject, so this call has to come before Put or
            // the menu would be missing from the request.
            AddMenuInfoJson(orderInfo, jObject);

            Put(string.Format("{0}/pc/order", ApiAddress), jObject);
        }

        /// <summary>
        /// Returns true only after Put completes without throwing; it returns false when the
        /// unpaid-cash check blocks completion or when any exception is caught, and in every caught
        /// case the error is logged and raised through OnRequestShowMessage instead of being
        /// rethrown.
        /// </summary>
        public bool EditOrderState(OrderInfo orderInfo, OrderState changeOrderState)
        {
            JObject jObject = null;

            try
            {
                // Moving to SelfComplete or Complete is refused before any request is built
                // whenever CheckExistUnpayCash reports true; other target states skip that check.
                if ((changeOrderState == OrderState.SelfComplete || changeOrderState == OrderState.Complete) && CheckExistUnpayCash()) return false;

                jObject = new JObject();

                // ConvertEnum turns the target state into the value the API expects; the order
                // index goes in the URL, not in the body.
                jObject.Add("orderState", ConvertEnum(changeOrderState));
                jObject.Add("orderDeliveryTime", orderInfo.OrderDeliveryTime);
                if (ShopInfo.Authorities.ManageCookAfterCallUseYn) jObject.Add("orderCookAfterCallUseYn", orderInfo.OrderCookAfterCallUseYn ? "Y" : "N");
                // An unset DateTime defaults to year 1 (0001-01-01), so Year > 1 sends the
                // reservation time only when one was actually assigned, formatted like "yyyy-MM-dd
                // HH:mm:ss".
                if (orderInfo.OrderReserveDatetime.Year > 1) jObject.Add("orderReserveDatetime", orderInfo.OrderReserveDatetime.ToString("yyyy-MM-dd HH:mm:ss"));
                // A cancel reason is attached only when the target state is Cancel.
                if (changeOrderState == OrderState.Cancel) jObject.Add("orderCancelReason", orderInfo.OrderCancelReason);

                Put(string.Format("{0}/pc/order/{1}/orderState", ApiAddress, orderInfo.OrderIdx), jObject);
                return true;
            }
            catch (RestApiRefreshException ex)
            {
                Logger.Error("오더 상태 변경 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                OnRequestShowMessage?.Invoke(this, ex.Message, "오더 상태 변경 오류");
                // RequestRestApi has already raised OnAuthenticationExpired for this refused token.
            }
            catch (RestApiException ex)
            {
                Logger.Error("오더 상태 변경 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                OnRequestShowMessage?.Invoke(this, ex.Message, "오더 상태 변경 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("오더 상태 변경 오류 Message : {0}", ex.ToString());
                // For unexpected exceptions the user sees the generic SystemErrorMessage, while
                // the full exception text, including the stack trace, goes only to the log.
                OnRequestShowMessage?.Invoke(this, Resources.SystemErrorMessage, "오더 상태 변경 오류");
            }
            return false;
        }

        public void OderFoodOut(OrderInfo orderInfo)
        {
            // Sends no body; the endpoint path together with the order index carries the whole
            // request, and OderFoodOutCancel below uses the matching ready-cancel path.
            Put(string.Format("{0}/pc/order/{1}/ready", ApiAddress, orderInfo.OrderIdx), null);
        }

        public void OderFoodOutCancel(OrderInfo orderInfo)
        {
            Put(string.Format("{0}/pc/order/{1}/ready-cancel", ApiAddress, orderInfo.OrderIdx), null);
        }

        public void GetShopMyInfo()
        {
            JObject jObject = Get(string.Format("{0}/pc/shop/my-info", ApiAddress), null);
            // Only the "data" section of the response is passed to the converter together with the
            // existing ShopInfo object.
            JTokenConverter<ShopInfo>.Convert(jObject["data"], ShopInfo);
        }

        public bool GetTotalShopInfo()
        {
            JObject jsonObject = Get(ApiAddress + "/pc/shop/info", null);

            // A response without "data" returns false before ShopInfo, DeliveryCallTrafficData or
            // ExtraCharge are touched.
            if (jsonObject["data"] == null) return false;

            // The top-level data and its shopInfo, companyInfo and companyOrder sections are each
            // passed in turn with the same ShopInfo object.
            JTokenConverter<ShopInfo>.Convert(jsonObject["data"], ShopInfo);
            JTokenConverter<ShopInfo>.Convert(jsonObject["data"]["shopInfo"], ShopInfo);
            JTokenConverter<ShopInfo>.Convert(jsonObject["data"]["companyInfo"], ShopInfo);
            JTokenConverter<ShopInfo>.Convert(jsonObject["data"]["companyOrder"], ShopInfo);

            // When the response has no unpayCash value, UnpayCash is set to 0 explicitly instead
            // of being left to the conversion above.
            if (jsonObject["data"]["shopInfo"]["unpayCash"] == null)
            {
                ShopInfo.UnpayCash = 0;
            }

            DeliveryCallTrafficData = JTokenConverter<DeliveryCallTrafficData>.Convert(jsonObject["data"]["deliveryCallTraffic"]);

            // A missing traffic section yields a default instance, so DeliveryCallTrafficData is
            // not null once this method returns true.
            if (DeliveryCallTrafficData == null)
            {
                DeliveryCallTrafficData = new DeliveryCallTrafficData();
            }

            ObservableCollection<ExtraChargeInfo> extracharge = new ObservableCollection<ExtraChargeInfo>();
            foreach (JToken item in jsonObject["data"]["companyExtra"])
            {
                extracharge.Add(JTokenConverter<ExtraChargeInfo>.Convert(item));
            }

            // Without the ManageExtraFoodPriceShowYn authority, ExtraFoodPrice extras are dropped and only
            // the other extra types are exposed.
            if (!ShopInfo.Authorities.ManageExtraFoodPriceShowYn)
            {
                // A new collection is built from the filtered items; for example, three extras
                // with one of type ExtraFoodPrice leave two in ExtraCharge.
                ExtraCharge = new ObservableCollection<ExtraChargeInfo>(extracharge.Where(x => !(x.ExtraType == ExtraType.ExtraFoodPrice)));
            }
            else
            {
                ExtraCharge = extracharge;
            }

            return true;
        }

        public ObservableCollection<OrderInfo> GetGroupAbleOrderList(string orderGroupIdx)
        {
            JObject response = Get(string.Format("{0}/pc/order/group/able-list/{1}", ApiAddress, orderGroupIdx), null);
            ObservableCollection<OrderInfo> list = new ObservableCollection<OrderInfo>();

            foreach (JToken item in response["data"])
            {
                list.Add(JTokenConverter<OrderInfo>.Convert(item));
            }

            return list;
        }

        public ObservableCollection<OrderInfo> GetOrderHistoryList(DateTime startDate, DateTime endDate)
        {
            JObject query = new JObject();
            // Only the date part is sent, so two DateTime values on the same day give the same
            // query.
            query.Add("searchStartDate", startDate.ToString("yyyy-MM-dd"));
            query.Add("searchEndDate", endDate.ToString("yyyy-MM-dd"));

            JObject response = Get(string.Format("{0}/pc/order/past", ApiAddress), query);
            ObservableCollection<OrderInfo> list = new ObservableCollection<OrderInfo>();

            foreach (JToken item in response["data"])
            {
                list.Add(JTokenConverter<OrderInfo>.Convert(item));
            }

            // Results are returned newest first by OrderRegDatetime; an order registered at 11:00
            // comes before one registered at 09:00 on the same day.
            return new ObservableCollection<OrderInfo>((from item in list orderby item.OrderRegDatetime descending select item).ToList());
        }
    }
}
