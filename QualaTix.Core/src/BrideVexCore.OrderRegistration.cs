/*
 * Builds JSON request bodies from order, address and delivery-zone models, sends them to the shop
 * API under ApiAddress through the shared Post and Get helpers, and reads each response through
 * its "data" member with JTokenConverter. Order registration, delivery-charge lookup and the first
 * GetAddressCode pass the input object to the converter as the target to fill. The delivery-allow
 * lookups, the address search and the second GetAddressCode build fresh objects. Optional fields
 * are left out of the body when empty, and some are sent or skipped by work type, order state or
 * the shop's authority flags in ShopInfo.
 */
using Newtonsoft.Json.Linq;
using QualaTix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QualaTix.Core
{
  public partial class BrideVexCore : NotifyPropertyChanged
  {
    /// <summary>
    /// Returns the result of converting the response onto orderInfo, or null when the unpaid-cash
    /// check refuses the order. Most enums go out as their upper-cased member names; OrderState
    /// alone goes through ConvertEnum.
    /// </summary>
    public OrderInfo RegisterOrder(OrderInfo orderInfo)
    {
      switch (orderInfo.OrderState)
      {
        case OrderState.Receive:
        case OrderState.Reserve:
          // A Receive or Reserve order is refused, with null returned, while an unpaid cash charge
          // exists. Callers must treat null as "not registered". Other states skip this check.
          if (this.CheckExistUnpayCash())
            return null;
          break;
      }
      JObject body = new JObject();
      // ToString().ToUpper() turns the enum member name into the wire value, so a member named
      // Delivery is sent as "DELIVERY".
      body.Add("orderWorkType", orderInfo.OrderWorkType.ToString().ToUpper());
      body.Add("orderState", ConvertEnum(orderInfo.OrderState));
      body.Add("orderRoute", orderInfo.OrderRoute.ToString().ToUpper());
      if (!string.IsNullOrEmpty(orderInfo.ExternalOrderIdx))
        body.Add("externalOrderIdx", orderInfo.ExternalOrderIdx);
      body.Add("orderDestinationJibunAddress", orderInfo.OrderDestinationJibunAddress);
      body.Add("orderDestinationJibunAddressSub", orderInfo.OrderDestinationJibunAddressSub);
      // The road address pair is sent only when a road address is present; otherwise the body
      // carries only the jibun address fields.
      if (!string.IsNullOrEmpty(orderInfo.OrderDestinationRoadAddress))
      {
        body.Add("orderDestinationRoadAddress", orderInfo.OrderDestinationRoadAddress);
        body.Add("orderDestinationRoadAddressSub", orderInfo.OrderDestinationJibunAddressSub);
      }
      body.Add("orderDestinationLat", orderInfo.OrderDestinationLat);
      body.Add("orderDestinationLng", orderInfo.OrderDestinationLng);
      body.Add("orderDestinationAddressCode", orderInfo.OrderDestinationAddressCode);
      body.Add("orderDestinationAddressType", orderInfo.OrderDestinationAddressType);
      body.Add("orderDestinationTelNo", orderInfo.OrderDestinationTelNo);
      body.Add("orderShopSupportFund", orderInfo.OrderShopSupportFund);
      body.Add("orderFoodCost", orderInfo.OrderFoodCost);
      body.Add("orderFoodPaymentType", orderInfo.OrderFoodPaymentType.ToString().ToUpper());
      if (!string.IsNullOrEmpty(orderInfo.OrderDeliveryMemo))
        body.Add("orderDeliveryMemo", orderInfo.OrderDeliveryMemo);
      // The delivery time sent here is taken from TotalDeliveryTime.
      body.Add("orderDeliveryTime", orderInfo.TotalDeliveryTime);
      // The cook-after-call flag is sent as "Y" or "N" only when the shop holds this authority;
      // without it, the key is absent from the body.
      if (this.ShopInfo.Authorities.ManageCookAfterCallUseYn)
        body.Add("orderCookAfterCallUseYn", orderInfo.OrderCookAfterCallUseYn ? "Y" : "N");
      body.Add("orderDelayTime", orderInfo.OrderDelayTime);
      // The reservation time is sent only for Reserve orders, formatted to the second on a 24-hour
      // clock, so 2:05 PM is written with "14:05:00".
      if (orderInfo.OrderState == OrderState.Reserve)
        body.Add("orderReserveDatetime", orderInfo.OrderReserveDatetime.ToString("yyyy-MM-dd HH:mm:ss"));
      // Work types other than Delivery carry menu data through AddMenuInfoJson, while Delivery
      // orders carry the shop's departure details and the destination name instead.
      if (orderInfo.OrderWorkType != OrderWorkType.Delivery)
      {
        this.AddMenuInfoJson(orderInfo, body);
      }
      else
      {
        body.Add("shopDepartureName", orderInfo.ShopDepartureName);
        body.Add("shopTelNo", orderInfo.ShopTelNo);
        body.Add("shopAddress", orderInfo.ShopAddress);
        body.Add("shopAddressSub", orderInfo.ShopAddressSub);
        body.Add("shopAddressCode", orderInfo.ShopAddressCode);
        body.Add("shopAddressType", orderInfo.ShopAddressType);
        body.Add("orderDestinationName", orderInfo.OrderDestinationName);
        body.Add("shopAddressLng", orderInfo.ShopAddressLng);
        body.Add("shopAddressLat", orderInfo.ShopAddressLat);
      }
      return JTokenConverter<OrderInfo>.Convert(this.Post(string.Format("{0}/pc/order", this.ApiAddress), body)["data"], orderInfo);
    }

    /// <summary>
    /// Sends the group index and delivery time of mainGroupOrder plus the OrderIdx of each listed
    /// order, in list order. The response is discarded, and an empty list still posts an empty
    /// groupedOrderList array.
    /// </summary>
    public void RegisterGroupOrder(OrderInfo mainGroupOrder, List<OrderInfo> orderInfoList)
    {
      JObject body = new JObject();
      body.Add("orderGroupIdx", mainGroupOrder.OrderGroupIdx);
      body.Add("orderDeliveryTime", mainGroupOrder.OrderDeliveryTime);
      if (this.ShopInfo.Authorities.ManageCookAfterCallUseYn)
        body.Add("orderCookAfterCallUseYn", mainGroupOrder.OrderCookAfterCallUseYn ? "Y" : "N");
      JArray groupedOrderList = new JArray();
      foreach (string orderIdx in orderInfoList.Select(item => item.OrderIdx))
        groupedOrderList.Add(orderIdx);
      body.Add("groupedOrderList", groupedOrderList);
      this.Post(string.Format("{0}/pc/order/group", this.ApiAddress), body);
    }

    /// <summary>
    /// Fetches the delivery charge for the order's destination, converts it onto orderInfo, then
    /// appends detail rows built locally from the input rather than from the response.
    /// </summary>
    public OrderInfo GetDeliveryCharge(OrderInfo orderInfo)
    {
      JObject body = new JObject();
      if (!string.IsNullOrEmpty(orderInfo.OrderIdx))
        body.Add("orderIdx", orderInfo.OrderIdx);
      body.Add("orderDestinationLat", orderInfo.OrderDestinationLat);
      body.Add("orderDestinationLng", orderInfo.OrderDestinationLng);
      body.Add("orderDestinationAddressCode", orderInfo.OrderDestinationAddressCode);
      body.Add("orderDestinationAddressType", orderInfo.OrderDestinationAddressType);
      body.Add("orderFoodCost", orderInfo.OrderFoodCost);
      // The support fund is sent only when it is positive. The same test at the end of the method
      // decides whether it is added as a detail row, so zero leaves both out.
      if (0 < orderInfo.OrderShopSupportFund)
        body.Add("orderShopSupportFund", orderInfo.OrderShopSupportFund);
      if (orderInfo.OrderWorkType == OrderWorkType.Delivery)
      {
        body.Add("shopAddressLng", orderInfo.ShopAddressLng);
        body.Add("shopAddressLat", orderInfo.ShopAddressLat);
      }
      OrderInfo result = JTokenConverter<OrderInfo>.Convert(this.Get(string.Format("{0}/pc/order/deliveryCharge", this.ApiAddress), body)["data"], orderInfo);
      if (0 < orderInfo.OrderShopSupportFund)
        result.OrderDeliveryChargeDetail.Add(new OrderDeliveryChargeDetail()
        {
          DeliveryFieldName = "배달 지원금",
          DeliveryCharge = orderInfo.OrderShopSupportFund
        });
      // The VAT row is appended only when the shop does not display VAT separately and
      // orderInfo.OrderVat is above zero.
      if (!this.ShopInfo.Authorities.ManageVatSeparateDisplayYn && 0 < orderInfo.OrderVat)
        result.OrderDeliveryChargeDetail.Add(new OrderDeliveryChargeDetail()
        {
          DeliveryFieldName = "부가세",
          DeliveryCharge = orderInfo.OrderVat
        });
      return result;
    }

    /// <summary>
    /// Returns one DeliveryAllowData per element of the "data" array; an empty array yields an
    /// empty collection.
    /// </summary>
    public ObservableCollection<DeliveryAllowData> GetDeliveryAllowData()
    {
      ObservableCollection<DeliveryAllowData> list = new ObservableCollection<DeliveryAllowData>();
      foreach (JToken token in this.Get(string.Format("{0}/pc/shop/deliveryAllowSetting", this.ApiAddress))["data"])
        list.Add(JTokenConverter<DeliveryAllowData>.Convert(token));
      return list;
    }

    /// <summary>
    /// Fetches the entries under one setting, addressed in the path by its DeliveryAllowSeq.
    /// </summary>
    public ObservableCollection<DeliveryAllowData> GetDeliveryAllowDetailData(DeliveryAllowData deliveryAllowData)
    {
      ObservableCollection<DeliveryAllowData> list = new ObservableCollection<DeliveryAllowData>();
      foreach (JToken token in this.Get(string.Format("{0}/pc/shop/deliveryAllowSetting/{1}", this.ApiAddress, deliveryAllowData.DeliveryAllowSeq))["data"])
        list.Add(JTokenConverter<DeliveryAllowData>.Convert(token));
      return list;
    }

    /// <summary>
    /// Merges two sources into one list: building matches first, tagged Local, then up to three
    /// pages of address-search results, tagged Kakao, in page order.
    /// </summary>
    public ObservableCollection<AddressInfo> GetAddressList(string searchQuery)
    {
      ObservableCollection<AddressInfo> list = new ObservableCollection<AddressInfo>();
      JObject queryObject = new JObject();
      queryObject.Add("query", searchQuery);
      JObject response = this.Get(string.Format("{0}/pc/shop/address-building", this.ApiAddress), queryObject);
      foreach (JToken token in response["data"])
      {
        AddressInfo addressInfo = JTokenConverter<AddressInfo>.Convert(token);
        addressInfo.SearchType = AddressInfoType.Local;
        list.Add(addressInfo);
      }
      // Pages are numbered from 1. The loop stops once meta.end reads "true" in any letter case,
      // so if page 2 reports the end, page 3 is never requested.
      for (int index = 0; index < 3; ++index)
      {
        queryObject = new JObject();
        queryObject.Add("query", searchQuery);
        queryObject.Add("page", index + 1);
        response = this.Get(string.Format("{0}/pc/shop/address-search", this.ApiAddress), queryObject);
        foreach (JToken token in response["data"])
        {
          AddressInfo addressInfo = JTokenConverter<AddressInfo>.Convert(token);
          addressInfo.SearchType = AddressInfoType.Kakao;
          list.Add(addressInfo);
        }
        if (response["meta"]["end"].ToString().ToUpper() == "TRUE")
          break;
      }
      return list;
    }

    /// <summary>
    /// Sends the coordinates to coords2region and fills the given AddressInfo from the response.
    /// </summary>
    public AddressInfo GetAddressCode(AddressInfo addressInfo)
    {
      JObject body = new JObject();
      body.Add("addressLat", addressInfo.AddressLat);
      body.Add("addressLng", addressInfo.AddressLng);
      return JTokenConverter<AddressInfo>.Convert(this.Get(string.Format("{0}/pc/shop/coords2region", this.ApiAddress), body)["data"], addressInfo);
    }

    /// <summary>
    /// This overload takes the coordinates from a delivery-allow location and returns a newly
    /// converted AddressInfo instead of filling an existing one.
    /// </summary>
    public AddressInfo GetAddressCode(DeliveryAllowData deliveryAllowData)
    {
      JObject body = new JObject();
      body.Add("addressLat", deliveryAllowData.DeliveryLocLat);
      body.Add("addressLng", deliveryAllowData.DeliveryLocLng);
      return JTokenConverter<AddressInfo>.Convert(this.Get(string.Format("{0}/pc/shop/coords2region", this.ApiAddress), body)["data"]);
    }
  }
}
