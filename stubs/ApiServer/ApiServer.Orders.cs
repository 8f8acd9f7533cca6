// ApiServer (stand-in for the shop REST API): orders. Orders are kept with OrderInfo's snake_case keys;
// what Core sends in camelCase is stored under the snake_case name of each key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace QualaTix.Stubs
{
    public partial class ApiServer
    {
        static readonly string[] States = { "REQUEST", "RECEIVE", "WAIT", "RESERVE", "HOLD", "CALL", "FAKE_CALL", "FAKE_CALL_RESERVE", "FAKE_CALL_RIDER",
            "PICK_UP", "DELIVERY_FINISH", "COMPLETE", "CANCEL", "SELF", "SELF_CANCEL", "SELF_COMPLETE", "TAKEOUT", "TAKEOUT_CANCEL", "TAKEOUT_COMPLETE",
            "CHANGE_TO_RECEIVE", "ORDER_CANCEL" };
        static readonly string[] FinalStates = { "DELIVERYFINISH", "COMPLETE", "CANCEL", "SELFCANCEL", "SELFCOMPLETE", "TAKEOUTCANCEL", "TAKEOUTCOMPLETE", "ORDERCANCEL" };
        static readonly Dictionary<string, string> StateTimes = new Dictionary<string, string>
        {
            ["RECEIVE"] = "order_receive_datetime", ["WAIT"] = "order_wait_datetime", ["CALL"] = "order_call_datetime", ["PICKUP"] = "order_pickup_datetime",
            ["FAKECALL"] = "order_fake_call_datetime", ["FAKECALLRESERVE"] = "order_fake_call_reserve_datetime", ["FAKECALLRIDER"] = "order_fake_call_rider_datetime",
            ["SELF"] = "order_self_datetime", ["DELIVERYFINISH"] = "order_complete_datetime", ["COMPLETE"] = "order_complete_datetime",
            ["SELFCOMPLETE"] = "order_complete_datetime", ["TAKEOUTCOMPLETE"] = "order_complete_datetime", ["CANCEL"] = "order_cancel_datetime",
            ["SELFCANCEL"] = "order_cancel_datetime", ["TAKEOUTCANCEL"] = "order_cancel_datetime", ["ORDERCANCEL"] = "order_cancel_datetime",
        };
        static readonly Dictionary<string, string> Modifications = new Dictionary<string, string>
        {
            ["order_food_cost"] = "ORDER_FOOD_COST", ["order_delivery_time"] = "ORDER_DELIVERY_TIME", ["order_destination_tel_no"] = "ORDER_DESTINATION_TEL_NO",
            ["order_food_payment_type"] = "ORDER_FOOD_PAYMENT_TYPE", ["order_delivery_memo"] = "ORDER_DELIVERY_MEMO", ["order_cook_after_call_use_yn"] = "ORDER_COOK_AFTER_CALL_USE_YN",
            ["order_destination_jibun_address_sub"] = "ORDER_DESTINATION_JIBUN_ADDRESS_SUB", ["order_destination_jibun_address"] = "SHOW_ADDRESS",
            ["order_destination_name"] = "ORDER_DESTINATION_NAME", ["shop_departure_name"] = "SHOP_DEPARTURE_NAME", ["shop_tel_no"] = "SHOP_TEL_NO",
        };

        void MapOrderRoutes()
        {
            On("POST", "/pc/order", req => NewOrder((JObject)req.Body, false).DeepClone());

            On("GET", "/pc/order/list", req => new JArray(TodayOrders().Select(o => o.DeepClone())));

            On("GET", "/pc/order/past", req =>
            {
                DateRange(req, out var start, out var end);
                return new JArray(Arr("orders").Where(o => Date(o["order_reg_datetime"]).Date >= start && Date(o["order_reg_datetime"]).Date <= end).Select(o => o.DeepClone()));
            });

            On("GET", "/pc/order/deliveryCharge", req =>
            {
                if (req.Q("orderIdx") != null) FindOrder(req.Q("orderIdx"));
                // An order with no destination (takeout, self) has no delivery charge.
                var charge = string.IsNullOrEmpty(req.Q("orderDestinationAddressCode"))
                    ? new JObject { ["order_delivery_charge"] = 0, ["order_delivery_extra_charge"] = 0, ["order_vat"] = 0, ["order_delivery_charge_detail"] = new JArray() }
                    : Charge(req.Q("orderDestinationAddressCode"));
                charge["order_food_cost"] = Int(req.Q("orderFoodCost"));
                return charge;
            });

            On("GET", "/pc/order/{}", req => FindOrder(req.Seg[2]).DeepClone());

            On("PUT", "/pc/order", req =>
            {
                var order = FindOrder(req.B("orderIdx"));
                if (IsFinal(order)) throw Bad("ORDER_NOT_EDITABLE", "완료되거나 취소된 오더는 수정할 수 없습니다.");
                var before = (JObject)order.DeepClone();
                CopyOrderFields((JObject)req.Body, order);
                if (Norm(order["order_work_type"]) == "DELIVERY" && Str(before["order_destination_address_code"]) != Str(order["order_destination_address_code"]))
                    order.Merge(Charge(Str(order["order_destination_address_code"])));
                var modifications = (JArray)order["order_modify_info_list"];
                foreach (var m in Modifications.Where(m => !JToken.DeepEquals(before[m.Key], order[m.Key])))
                    modifications.Add(new JObject { ["modifyTime"] = Now(), ["modifyType"] = m.Value, ["content"] = Str(before[m.Key]) + " → " + Str(order[m.Key]), ["modifier"] = Store["shop"]["shopName"] });
                return null;
            });

            On("PUT", "/pc/order/{}/orderState", req =>
            {
                var order = FindOrder(req.Seg[2]);
                string state = State(req.B("orderState"));
                // A completed takeout or self order can still be cancelled as such (포장취소, 매장취소); cancelled ones stay final.
                bool cancelsCompleted = Norm(order["order_state"]) == "TAKEOUTCOMPLETE" && state == "TAKEOUT_CANCEL" || Norm(order["order_state"]) == "SELFCOMPLETE" && state == "SELF_CANCEL";
                if (IsFinal(order) && !cancelsCompleted) throw Bad("ORDER_STATE_FINISHED", "이미 완료되거나 취소된 오더입니다.");
                if (req.B("orderDeliveryTime") != null) order["order_delivery_time"] = Int(req.B("orderDeliveryTime"));
                if (req.B("orderCookAfterCallUseYn") != null) order["order_cook_after_call_use_yn"] = req.B("orderCookAfterCallUseYn");
                if (req.B("orderReserveDatetime") != null) order["order_reserve_datetime"] = req.B("orderReserveDatetime");
                if (req.B("orderCancelReason") != null) order["order_cancel_reason"] = req.B("orderCancelReason");
                SetState(order, state);
                return null;
            });

            On("PUT", "/pc/order/{}/ready", req =>
            {
                var order = FindOrder(req.Seg[2]);
                if (IsFinal(order)) throw Bad("ORDER_STATE_FINISHED", "이미 완료되거나 취소된 오더입니다.");
                if (Norm(order["order_manage_complete_cook_use_yn"]) == "Y") throw Bad("ALREADY_READY", "이미 음식이 나온 오더입니다.");
                order["order_manage_complete_cook_use_yn"] = "Y";
                order["order_manage_complete_cook_datetime"] = Now();
                return null;
            });

            On("PUT", "/pc/order/{}/ready-cancel", req =>
            {
                var order = FindOrder(req.Seg[2]);
                if (Norm(order["order_manage_complete_cook_use_yn"]) != "Y") throw Bad("NOT_READY", "음식 나옴 처리되지 않은 오더입니다.");
                order["order_manage_complete_cook_use_yn"] = "N";
                order["order_manage_complete_cook_datetime"] = null;
                return null;
            });

            // A group is the orders sharing one order_group_idx; each order starts in a group of its own.
            Func<Req, JToken> groupAble = req =>
            {
                string group = req.Seg.Length > 4 ? req.Seg[4] : null;
                var today = TodayOrders().Where(o => !IsFinal(o) && Norm(o["order_work_type"]) == "DELIVERY").ToList();
                return new JArray(today.Where(o => Str(o["order_group_idx"]) == group || today.Count(x => Str(x["order_group_idx"]) == Str(o["order_group_idx"])) == 1).Select(o => o.DeepClone()));
            };
            On("GET", "/pc/order/group/able-list", groupAble);
            On("GET", "/pc/order/group/able-list/{}", groupAble);

            On("POST", "/pc/order/group", req =>
            {
                var orders = (req.Body["groupedOrderList"] as JArray ?? new JArray()).Select(i => FindOrder(Str(i))).ToList();
                if (orders.Count < 2) throw Bad("GROUP_TOO_SMALL", "묶음배송은 두 개 이상의 오더가 필요합니다.");
                if (orders.Any(IsFinal)) throw Bad("ORDER_STATE_FINISHED", "완료되거나 취소된 오더는 묶을 수 없습니다.");
                string group = req.B("orderGroupIdx") ?? "G" + orders[0]["order_idx"];
                // Orders that were in this group and are no longer listed go back to groups of their own.
                foreach (var left in Arr("orders").Where(o => Str(o["order_group_idx"]) == group && !orders.Contains(o)))
                {
                    left["order_group_idx"] = "G" + left["order_idx"];
                    left["group_main_order_idx"] = null;
                }
                foreach (var o in orders)
                {
                    o["order_group_idx"] = group;
                    o["group_main_order_idx"] = orders[0]["order_idx"];
                    o["grouping_auto_yn"] = "N";
                    if (req.B("orderDeliveryTime") != null) o["order_delivery_time"] = Int(req.B("orderDeliveryTime"));
                    if (req.B("orderCookAfterCallUseYn") != null) o["order_cook_after_call_use_yn"] = req.B("orderCookAfterCallUseYn");
                }
                return null;
            });

            On("POST", "/pc/order/extern", req =>
            {
                var body = (JObject)req.Body;
                string externalIdx = req.B("externalOrderIdx");
                if (!string.IsNullOrEmpty(externalIdx) && Arr("orders").Any(o => Str(o["external_order_idx"]) == externalIdx))
                    throw Bad("DUPLICATE_ORDER", "이미 등록된 외부 오더입니다.");
                var region = Dbl(body["orderDestinationLat"]) > 0 ? Region(Dbl(body["orderDestinationLat"]), Dbl(body["orderDestinationLng"]))
                    : AddressIn(req.B("orderDestinationRoadAddress") ?? req.B("orderDestinationJibunAddress"));
                var order = (JObject)body.DeepClone();
                order["orderWorkType"] = "DELIVERY";
                order["orderRoute"] = order["orderRoute"] ?? "SHOP";
                Locate(order, region);
                var accessPath = (Store["commonCodes"]["ORDER_ACCESS_PATH"] ?? new JArray()).FirstOrDefault(c => Str(c["code"]) == req.B("orderAccessPath"));
                order.Remove("orderAccessPath");
                var stored = NewOrder(order, true);
                if (accessPath != null) stored["order_access_path"] = accessPath.DeepClone();
                return null;
            });

            On("POST", "/pc/order/receipt", req =>
            {
                var bytes = (req.B("serialData") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(b => byte.Parse(b)).ToArray();
                string text = new string(Encoding.GetEncoding(949).GetString(bytes).Select(c => c < ' ' && c != '\n' ? ' ' : c).ToArray());
                var tel = Regex.Match(text, @"0\d{1,2}-?\d{3,4}-?\d{4}");
                var total = Regex.Match(text, @"합\s*계\D*([\d,]+)");
                var order = new JObject
                {
                    ["orderWorkType"] = "DELIVERY", ["orderRoute"] = "SHOP", ["orderLinkMethod"] = "RECEIPT", ["orderFoodPaymentType"] = "CASH",
                    ["orderState"] = Norm(Store["shop"]["externalOrderDefaultState"]) == "RECEIVE" ? "RECEIVE" : "WAIT",
                    ["orderDestinationTelNo"] = tel.Success ? tel.Value : null,
                    ["orderFoodCost"] = total.Success ? Int(total.Groups[1].Value.Replace(",", "")) : 0,
                    ["accessType"] = req.B("accessType"), ["portName"] = req.B("portName"), ["programName"] = req.B("programName"),
                };
                var region = AddressIn(text);
                Locate(order, region);
                if (region != null)
                {
                    order["orderDestinationJibunAddress"] = region["addressName"];
                    order["orderDestinationRoadAddress"] = region["roadAddressName"];
                }
                NewOrder(order, true);
                return null;
            });

            On("POST", "/pc/order/yogiyo", req =>
            {
                if (!(req.Body is JArray list)) throw Bad("INVALID_PARAMETER", "요기요 주문 목록이 아닙니다.");
                foreach (var item in list) Arr("yogiyoOrders").Add(item.DeepClone());
                return list.Count;
            });
        }

        IEnumerable<JToken> TodayOrders() => Arr("orders").Where(o => Date(o["order_reg_datetime"]).Date == DateTime.Today);

        JObject FindOrder(string idx) => (JObject)Arr("orders").FirstOrDefault(o => Str(o["order_idx"]) == idx) ?? throw NotFound("오더");

        static bool IsFinal(JToken order) => FinalStates.Contains(Norm(order["order_state"]));

        static bool IsCancelled(JToken order) => Norm(order["order_state"]).EndsWith("CANCEL");

        static string State(string value)
        {
            string norm = Norm(value);
            return States.FirstOrDefault(s => s.Replace("_", "") == norm) ?? throw Bad("INVALID_ORDER_STATE", "알 수 없는 오더 상태입니다: " + value);
        }

        /// <summary>camelCase request keys stored under OrderInfo's snake_case names (orderMenu is ordered_menu); nulls leave a value as it is.</summary>
        static void CopyOrderFields(JObject body, JObject order)
        {
            foreach (var p in body.Properties().Where(p => p.Name != "orderIdx" && p.Name != "orderState" && p.Value.Type != JTokenType.Null))
                order[p.Name == "orderMenu" ? "ordered_menu" : Snake(p.Name)] = p.Value.DeepClone();
        }

        /// <summary>Registers an order. External ones (extern, receipt) outside every delivery area are NON_TARGET.</summary>
        JObject NewOrder(JObject body, bool external)
        {
            if (body == null) throw Bad("INVALID_PARAMETER", "오더 정보가 없습니다.");
            string workType = Norm(body["orderWorkType"]);
            if (!new[] { "DELIVERY", "SELF", "TAKEOUT", "QUICK" }.Contains(workType)) throw Bad("INVALID_PARAMETER", "알 수 없는 업무 유형입니다.");
            string state = State(Str(body["orderState"]) ?? "RECEIVE");
            if (state == "RESERVE" && body["orderReserveDatetime"] == null) throw Bad("INVALID_PARAMETER", "예약 시간이 없습니다.");
            var shop = Store["shop"];
            string idx = NextSeq("order").ToString();
            var order = new JObject
            {
                ["order_idx"] = idx, ["order_reg_datetime"] = Now(), ["order_group_idx"] = "G" + idx, ["order_link_method"] = "DIRECT",
                ["shop_departure_name"] = shop["shopDepartureName"], ["shop_tel_no"] = shop["shopTelNo"], ["shop_address"] = shop["shopAddress"],
                ["shop_address_sub"] = shop["shopAddressSub"], ["shop_address_lat"] = shop["shopAddressLat"], ["shop_address_lng"] = shop["shopAddressLng"],
                ["shop_address_code"] = shop["shopAddressCode"], ["shop_address_type"] = shop["addressType"],
                ["order_delivery_charge"] = 0, ["order_delivery_extra_charge"] = 0, ["order_vat"] = 0, ["order_delivery_charge_detail"] = new JArray(),
                ["ordered_menu"] = new JArray(), ["order_modify_info_list"] = new JArray(), ["orderHistoryDetailList"] = new JArray(), ["paymentHistoryList"] = new JArray(),
                ["order_manage_complete_cook_use_yn"] = "N", ["is_external_order_info"] = external ? "Y" : "N",
            };
            CopyOrderFields(body, order);
            order["order_work_type"] = workType;
            order["order_route"] = Norm(order["order_route"]) == "" ? "SHOP" : Norm(order["order_route"]);
            if (workType == "DELIVERY")
            {
                string code = Str(order["order_destination_address_code"]);
                if (external && (string.IsNullOrEmpty(code) || !Arr("deliveryAllow").Any(a => Str(a["deliveryAllowAddressCode"]) == code)))
                    throw Bad("NON_TARGET", "상점의 배달 가능 지역이 아닌 오더입니다.");
                order.Merge(Charge(code));
            }
            SetState(order, state);
            Arr("orders").Add(order);
            return order;
        }

        /// <summary>Sets a state, its time and history. A delivery order that finishes pays its charge from the cash balance.</summary>
        void SetState(JObject order, string state)
        {
            string before = Str(order["order_state"]);
            order["order_state"] = state;
            if (StateTimes.TryGetValue(Norm(state), out var field)) order[field] = Now();
            if (before != null)
                ((JArray)order["orderHistoryDetailList"]).Add(new JObject
                {
                    ["tableName"] = "order_info", ["columnName"] = "order_state", ["columnBeforeValue"] = before, ["columnAfterValue"] = state,
                    ["orderInfoRegDatetime"] = Now(), ["lastModifierName"] = Store["shop"]["shopName"],
                });
            if ((state == "COMPLETE" || state == "DELIVERY_FINISH") && Norm(order["order_work_type"]) == "DELIVERY")
            {
                int supply = Int(order["order_delivery_charge"]) + Int(order["order_delivery_extra_charge"]), vat = Int(order["order_vat"]);
                CashMove("W", "ORDER_DELIVERY_CHARGE", supply, vat, "오더 " + order["order_idx"]);
            }
        }

        /// <summary>Records a cash move. A withdrawal that takes the balance below zero leaves the shortfall as unpaid cash.</summary>
        void CashMove(string gubun, string type, int supply, int vat, string memo)
        {
            int before = Balance(), total = supply + vat;
            int after = before + (gubun == "D" ? total : -total);
            Arr("cashMoves").Add(new JObject
            {
                ["cashSeq"] = NextSeq("cash"), ["mainIdx"] = Store["shop"]["shopIdx"], ["mainName"] = Store["shop"]["shopName"],
                ["targetIdx"] = Store["company"]["companyIdx"], ["targetName"] = Store["company"]["companyName"],
                ["cashGubun"] = gubun, ["cashMoveType"] = type, ["cashMoveTypeName"] = NameOf(type), ["cashTotalCost"] = total, ["cashSupplyCost"] = supply,
                ["cashVatCost"] = vat, ["cashUserBalanceCost"] = after, ["cashUserMemo"] = memo, ["cashRegDatetime"] = Now(),
            });
            if (after < 0 && after < before)
                Arr("unpayHistory").Add(new JObject
                {
                    ["unpayCashSeq"] = NextSeq("unpay"), ["unpayCashCollectIdx"] = Store["company"]["companyIdx"], ["unpayCashCollectName"] = Store["company"]["companyName"],
                    ["unpayCashTotalCost"] = Math.Min(total, -after), ["unpayCashCostTaxYn"] = vat > 0 ? "Y" : "N", ["cashMoveType"] = type,
                    ["cashMoveTypeName"] = NameOf(type), ["unpayCashMemo"] = memo, ["unpayCashRegDatetime"] = Now(),
                });
        }

        /// <summary>The charge for a destination area: the area's basic and extra charges (or the shop's default when
        /// the area has none of its own), with VAT at the data file's rate.</summary>
        JObject Charge(string addressCode)
        {
            var area = Arr("deliveryAllow").FirstOrDefault(a => Str(a["deliveryAllowAddressCode"]) == addressCode)
                ?? throw Bad("NOT_DELIVERY_AREA", "배달 가능 지역이 아닙니다.");
            bool own = Norm(area["deliveryAllowAddressChargeUseYn"]) == "Y";
            int basic = own ? Int(area["deliveryAllowAddressBasicCharge"]) : Int(Store["defaultDeliveryCharge"]);
            int extra = own ? Int(area["deliveryAllowAddressExtraCharge"]) : 0;
            var detail = new JArray { new JObject { ["deliveryType"] = "BASIC", ["deliveryFieldName"] = "기본 배달료", ["deliveryCharge"] = basic, ["deliveryExtraCharge"] = 0 } };
            if (extra > 0)
                detail.Add(new JObject { ["deliveryType"] = "EXTRA", ["deliveryFieldName"] = "지역 할증 (" + area["deliveryAllowAddressEupmyeondong"] + ")", ["deliveryCharge"] = 0, ["deliveryExtraCharge"] = extra, ["deliveryExtraChargeType"] = "AREA" });
            return new JObject
            {
                ["order_delivery_charge"] = basic, ["order_delivery_extra_charge"] = extra,
                ["order_vat"] = (int)Math.Round((basic + extra) * ((double?)Store["vatRate"] ?? 0.1)), ["order_delivery_charge_detail"] = detail,
            };
        }

        /// <summary>The stored address whose name or road name appears in a free text, if any.</summary>
        JToken AddressIn(string text) => string.IsNullOrEmpty(text) ? null
            : Arr("addresses").FirstOrDefault(a => new[] { Str(a["addressName"]), Str(a["roadAddressName"]) }.Any(n => !string.IsNullOrEmpty(n) && text.Contains(n)));

        static void Locate(JObject order, JToken region)
        {
            if (region == null) return;
            order["orderDestinationAddressCode"] = region["addressCode"];
            order["orderDestinationAddressType"] = region["addressType"];
            if (Dbl(order["orderDestinationLat"]) <= 0)
            {
                order["orderDestinationLat"] = region["addressLat"];
                order["orderDestinationLng"] = region["addressLng"];
            }
        }
    }
}
