// ApiServer (stand-in for the shop REST API): menus, customers, statistics computed from the stored orders
// and cash moves, card deposit (billing: unpaid unless switched on in-process), notices, chat, update history.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace QualaTix.Stubs
{
    public partial class ApiServer
    {
        static readonly string[] VatTypes = { "CALL_AMOUNT", "CHARGE_ADJUST", "DEDUCT", "MANAGE_COST_MONTHLY", "MANAGE_COST_PER_CALL", "MOTOR_LEASE",
            "ORDER_DELIVERY_CHARGE", "PROGRAM_USE_CHARGE", "SHARE_CALL_AMOUNT", "SHOP_SUPPORT_FUND" };

        void MapOtherRoutes()
        {
            #region Menus
            On("GET", "/pc/menu/cate", req => Arr("menuCategories").DeepClone());
            On("POST", "/pc/menu/cate", req =>
            {
                string name = CategoryName(req, null);
                Arr("menuCategories").Add(new JObject { ["menuCategorySeq"] = NextSeq("menuCategory").ToString(), ["shopIdx"] = Store["shop"]["shopIdx"], ["menuCategoryName"] = name });
                return null;
            });
            On("PUT", "/pc/menu/cate", req =>
            {
                var category = Category(req.B("menuCategorySeq"));
                category["menuCategoryName"] = CategoryName(req, category);
                return null;
            });
            On("DELETE", "/pc/menu/cate", req =>
            {
                var category = Category(req.B("menuCategorySeq"));
                foreach (var menu in Arr("menus").Where(m => Str(m["menuCategorySeq"]) == Str(category["menuCategorySeq"])).ToList()) RemoveMenu(menu);
                category.Remove();
                return null;
            });
            On("GET", "/pc/menu/cate/{}", req =>
            {
                Category(req.Seg[3]);
                return new JArray(Arr("menus").Where(m => Str(m["menuCategorySeq"]) == req.Seg[3]).Select(MenuView));
            });
            On("POST", "/pc/menu/cate/{}/menu", req =>
            {
                Category(req.Seg[3]);
                var menu = new JObject { ["menuSeq"] = NextSeq("menu").ToString(), ["menuCategorySeq"] = req.Seg[3] };
                SetMenu(req, menu);
                Arr("menus").Add(menu);
                return null;
            });
            On("PUT", "/pc/menu/cate/{}/menu", req => { SetMenu(req, Menu(req.Seg[3], req.B("menuSeq"))); return null; });
            On("DELETE", "/pc/menu/cate/{}/menu", req => { RemoveMenu(Menu(req.Seg[3], req.B("menuSeq"))); return null; });
            On("GET", "/pc/menu/cate/{}/menu/{}", req => MenuView(Menu(req.Seg[3], req.Seg[5])));
            On("POST", "/pc/menu/cate/{}/menu/{}/option", req =>
            {
                var menu = Menu(req.Seg[3], req.Seg[5]);
                var group = new JObject { ["menuOptionGroupSeq"] = NextSeq("optionGroup").ToString(), ["menuSeq"] = menu["menuSeq"] };
                SetOptionGroup(req, group);
                Arr("optionGroups").Add(group);
                return null;
            });
            On("PUT", "/pc/menu/cate/{}/menu/{}/option", req =>
            {
                Menu(req.Seg[3], req.Seg[5]);
                SetOptionGroup(req, OptionGroup(req.B("menuOptionGroupSeq"), req.Seg[5]));
                return null;
            });
            On("DELETE", "/pc/menu/cate/{}/menu/{}/option", req =>
            {
                Menu(req.Seg[3], req.Seg[5]);
                OptionGroup(req.B("menuOptionGroupSeq"), req.Seg[5]).Remove();
                return null;
            });
            On("GET", "/pc/common/menu/option/{}", req => OptionGroup(req.Seg[4], null).DeepClone());
            #endregion

            #region Customers
            On("POST", "/pc/customer", req =>
            {
                string tel = Digits(req.B("customerTelNo"));
                if (tel.Length < 8) throw Bad("INVALID_PARAMETER", "고객 연락처가 올바르지 않습니다.");
                var customer = Arr("customers").FirstOrDefault(c => Digits(Str(c["customerTelNo"])) == tel);
                if (customer == null) Arr("customers").Add(customer = new JObject());
                customer.Replace(req.Body.DeepClone());
                return null;
            });
            On("GET", "/pc/customer", req =>
            {
                string key = req.Q("searchKey"), value = req.Q("searchValue");
                var found = Arr("customers").Where(c => string.IsNullOrEmpty(value) || CustomerMatches(c, key, value))
                    .OrderByDescending(c => Date(c["customerLastUseDate"]));
                return Page(req, found.Select(c => c.DeepClone()));
            });
            On("DELETE", "/pc/customer", req =>
            {
                string tel = Digits(req.B("customerTelNo"));
                (Arr("customers").FirstOrDefault(c => Digits(Str(c["customerTelNo"])) == tel) ?? throw NotFound("고객")).Remove();
                return null;
            });
            #endregion

            #region Statistics
            On("GET", "/pc/order/incomeGraph", req =>
            {
                var orders = OrdersIn(req).ToList();
                return new JObject
                {
                    ["orderWorkType"] = Graph(orders, "order_work_type", "DELIVERY", "TAKEOUT", "SELF"),
                    ["orderDelivery"] = Graph(orders.Where(o => Norm(o["order_work_type"]) == "DELIVERY"), "order_route", Routes),
                    ["orderFoodPaymentType"] = Graph(orders, "order_food_payment_type", "CASH", "CARD", "ADVANCE"), ["orderRoute"] = Graph(orders, "order_route", Routes),
                };
            });
            On("GET", "/pc/order/incomeGraph/today", req =>
            {
                string type = req.Q("aggregateTimeType");
                var orders = Arr("orders").Where(o => !IsCancelled(o) && DayOf(o, type) == DayOf(DateTime.Now, type)).ToList();
                return new JObject { ["totalOrderFoodCost"] = orders.Sum(o => Int(o["order_food_cost"])), ["totalCallCount"] = orders.Count, ["totalDeliveryCost"] = orders.Sum(DeliveryCost) };
            });
            On("GET", "/pc/stat/salesStat", req => new JArray(OrdersIn(req).GroupBy(o => DayOf(o, req.Q("aggregateTimeType"))).OrderBy(g => g.Key).Select(g =>
            {
                var row = new JObject { ["statDate"] = g.Key.ToString("yyyy-MM-dd") };
                Count(row, g, "order_work_type", "DELIVERY", "delivery", o => Int(o["order_food_cost"]));
                Count(row, g, "order_work_type", "TAKEOUT", "takeout", o => Int(o["order_food_cost"]));
                Count(row, g, "order_work_type", "SELF", "self", o => Int(o["order_food_cost"]));
                Count(row, g, "order_food_payment_type", "CARD", "card", o => Int(o["order_food_cost"]));
                Count(row, g, "order_food_payment_type", "CASH", "cash", o => Int(o["order_food_cost"]));
                Count(row, g, "order_food_payment_type", "ADVANCE", "advance", o => Int(o["order_food_cost"]));
                foreach (var route in new[] { "BAEMIN", "YOGIYO", "ADMIN", "SHOP" }) Count(row, g, "order_route", route, route.ToLowerInvariant(), o => Int(o["order_food_cost"]));
                return row;
            })));
            On("GET", "/pc/stat/deliveryStat", req => new JArray(OrdersIn(req).Where(o => Norm(o["order_work_type"]) == "DELIVERY")
                .GroupBy(o => DayOf(o, req.Q("aggregateTimeType"))).OrderBy(g => g.Key).Select(g =>
            {
                var row = new JObject { ["statDate"] = g.Key.ToString("yyyy-MM-dd") };
                foreach (var route in new[] { "BAEMIN", "YOGIYO", "ADMIN", "SHOP" }) Count(row, g, "order_route", route, route.ToLowerInvariant(), DeliveryCost);
                return row;
            })));
            On("GET", "/pc/stat/cashHistory", req =>
            {
                DateRange(req, out var start, out var end);
                string gubun = req.Q("cashGubun");
                var moves = Arr("cashMoves").Where(m => Date(m["cashRegDatetime"]).Date >= start && Date(m["cashRegDatetime"]).Date <= end).ToList();
                var deposits = moves.Where(m => Str(m["cashGubun"]) == "D").ToList();
                var withdraws = moves.Where(m => Str(m["cashGubun"]) == "W").ToList();
                return new JObject
                {
                    ["depositInfo"] = new JObject
                    {
                        ["depositTotalCount"] = deposits.Count, ["depositTotalAmount"] = deposits.Sum(m => Int(m["cashTotalCost"])),
                        ["withdrawTotalCount"] = withdraws.Count, ["withdrawTotalAmount"] = withdraws.Sum(m => Int(m["cashTotalCost"])),
                    },
                    ["cashHistory"] = new JArray(moves.Where(m => string.IsNullOrEmpty(gubun) || Str(m["cashGubun"]) == gubun).Select(m => m.DeepClone())),
                };
            });
            On("GET", "/pc/stat/unpayHistory", req => new JArray(Arr("unpayHistory").OrderByDescending(u => Int(u["unpayCashSeq"])).Select(u => u.DeepClone())));
            On("GET", "/pc/stat/issueVatHistory", req =>
            {
                var month = Month(req);
                var moves = Arr("cashMoves").Where(m => Str(m["cashGubun"]) == "W" && VatTypes.Contains(Str(m["cashMoveType"]))
                    && Date(m["cashRegDatetime"]).Year == month.Year && Date(m["cashRegDatetime"]).Month == month.Month).ToList();
                if (moves.Count == 0) return new JArray();
                var company = Store["company"];
                var row = new JObject
                {
                    ["issueVatDate"] = month.ToString("yyyy-MM-dd"), ["issueVatType"] = "TAX", ["issueInvoicerIdx"] = company["companyIdx"],
                    ["issueInvoicerCompanyName"] = company["companyName"], ["issueInvoicerBizNo"] = company["companyBizNo"], ["issueInvoicerUserEmail"] = company["companyEmail"],
                    ["issueInvoicerUserPresidentName"] = company["companyPresidentName"], ["issueInvoicerUserBizAddress"] = company["companyAddress"],
                    ["totalCashSupplyCost"] = moves.Sum(m => Int(m["cashSupplyCost"])), ["totalCashVatCost"] = moves.Sum(m => Int(m["cashVatCost"])),
                };
                foreach (var type in VatTypes)
                {
                    row[Camel(type) + "SupplyCost"] = moves.Where(m => Str(m["cashMoveType"]) == type).Sum(m => Int(m["cashSupplyCost"]));
                    row[Camel(type) + "VatCost"] = moves.Where(m => Str(m["cashMoveType"]) == type).Sum(m => Int(m["cashVatCost"]));
                }
                return new JArray(row);
            });
            On("GET", "/pc/stat/card-deposit-history", req =>
            {
                var month = Month(req);
                return new JArray(Arr("cardDeposits").Where(d => Date(d["approveDatetime"]).Year == month.Year && Date(d["approveDatetime"]).Month == month.Month).Select(d => d.DeepClone()));
            });
            #endregion

            #region Card deposit
            On("GET", "/pc/deposit/card/check", req => DepositState(0, 0));
            On("POST", "/pc/deposit/card", req =>
            {
                int amount = Int(req.B("amount"));
                string card = Digits(req.B("cardNo"));
                if (card.Length < 14 || card.Length > 16) throw Bad("INVALID_CARD", "카드 번호가 올바르지 않습니다.");
                if (amount <= 0 || amount > Available()) throw Bad("DEPOSIT_LIMIT", "충전 가능한 금액을 넘었습니다.");
                if (!CardDepositApproval) throw new ApiError(402, "PAYMENT_NOT_APPROVED", "카드 결제가 승인되지 않았습니다.");
                int commission = (int)Math.Round(amount * ((double?)Store["cardCommissionRate"] ?? 0));
                CashMove("D", "PAY_CREDIT_CARD", amount, 0, "카드 충전");
                if (commission > 0) CashMove("W", "CREDIT_CARD_FEE", commission, 0, "카드 충전 수수료");
                Arr("cardDeposits").Add(new JObject
                {
                    ["approveDatetime"] = Now(), ["cancelDatetime"] = null, ["totalCost"] = amount, ["commissionCost"] = commission, ["supplyCost"] = amount - commission,
                    ["accountBankName"] = Store["shop"]["shopVirtualBankName"], ["requestInstallmentPeriod"] = Int(req.B("quota")),
                    ["approveNumber"] = NextSeq("approve").ToString("D8"), ["depositCancelType"] = "N",
                });
                return DepositState(amount, commission);
            });
            #endregion

            #region Notices
            On("GET", "/pc/common/notice", req => Page(req, Arr("notices").Where(n => Norm(n["noticeState"]) == "Y" && Norm(n["noticeTypeShopUseYn"]) == "Y")
                .OrderByDescending(n => Norm(n["noticeTopFixedYn"]) == "Y").ThenByDescending(n => Date(n["noticeRegDatetime"])).Select(n => n.DeepClone())));
            On("GET", "/pc/common/notice/{}", req => (Arr("notices").FirstOrDefault(n => Str(n["noticeSeq"]) == req.Seg[3]) ?? throw NotFound("공지사항")).DeepClone());
            #endregion

            #region Chat
            On("GET", "/pc/common/chatting/room", req =>
            {
                string value = req.Q("searchValue");
                return Page(req, Arr("chattingRooms").Where(r => string.IsNullOrEmpty(value) || Contains(r["chattingRoomUserName"], value)).Select(RoomView)
                    .OrderByDescending(r => Date(r["chattingRoomMessageRegDatetime"])));
            });
            On("GET", "/pc/common/chatting/room/{}", req =>
            {
                var room = Room(req.Seg[4]);
                return Page(req, Messages(room).OrderByDescending(m => Int(m["chattingRoomMessageSeq"])).Select(m => m.DeepClone()));
            });
            On("POST", "/pc/common/chatting/room/{}", req =>
            {
                var room = Room(req.Seg[4]);
                var form = req.Form ?? new Dictionary<string, object>();
                form.TryGetValue("chattingRoomMessage", out var text);
                form.TryGetValue("chattingRoomMessageFile", out var file);
                if (string.IsNullOrEmpty(text as string) && !(file is Tuple<string, byte[]>)) throw Bad("INVALID_PARAMETER", "보낼 메시지가 없습니다.");
                if (!string.IsNullOrEmpty(text as string)) AddMessage(room, "M", (string)text, null);
                if (file is Tuple<string, byte[]> f) AddMessage(room, "F", f.Item1, f.Item2);
                return null;
            });
            On("PUT", "/pc/common/chatting/room/{}/read/{}", req =>
            {
                var room = Room(req.Seg[4]);
                if (req.Seg[6] != Str(Store["shop"]["shopIdx"])) throw Bad("INVALID_PARAMETER", "다른 상점의 대화방 읽음 처리입니다.");
                MarkRead(room);
                return null;
            });
            On("PUT", "/pc/common/chatting/read-all", req => { foreach (var room in Arr("chattingRooms")) MarkRead(room); return null; });
            On("POST", "/pc/common/chatting/room", req =>
            {
                string to = req.B("chattingRoomToIdx");
                var user = Arr("chatUsers").FirstOrDefault(u => Str(u["chattingRoomUserIdx"]) == to) ?? throw NotFound("대화 상대");
                if (Arr("chattingRooms").Any(r => Str(r["chattingRoomUserIdx"]) == to)) throw Bad("DUPLICATE_ROOM", "이미 대화방이 있습니다.");
                var room = (JObject)user.DeepClone();
                room["chattingRoomSeq"] = NextSeq("chattingRoom");
                room["lastReadSeq"] = 0;
                Arr("chattingRooms").Add(room);
                return null;
            });
            #endregion

            On("GET", "/pc/common/client/versionSetting", req =>
            {
                string type = req.Q("clientVersionType"), key = req.Q("searchKey"), value = req.Q("searchValue");
                return new JArray(Arr("updateHistory").Where(u => (type == null || Str(u["clientVersionType"]) == type)
                        && (string.IsNullOrEmpty(key) || Str(u[Camel(key)]) == value))
                    .OrderByDescending(u => Date(u["clientVersionRegDatetime"])).Select(u => u.DeepClone()));
            });
        }

        #region Menu helpers
        JToken Category(string seq) => Arr("menuCategories").FirstOrDefault(c => Str(c["menuCategorySeq"]) == seq) ?? throw NotFound("메뉴 분류");

        string CategoryName(Req req, JToken self)
        {
            string name = req.B("menuCategoryName")?.Trim();
            if (string.IsNullOrEmpty(name)) throw Bad("INVALID_PARAMETER", "분류 이름을 입력해 주세요.");
            if (Arr("menuCategories").Any(c => c != self && Str(c["menuCategoryName"]) == name)) throw Bad("DUPLICATE_NAME", "같은 이름의 분류가 있습니다.");
            return name;
        }

        JToken Menu(string category, string seq) => Arr("menus").FirstOrDefault(m => Str(m["menuSeq"]) == seq && Str(m["menuCategorySeq"]) == category) ?? throw NotFound("메뉴");

        static void SetMenu(Req req, JToken menu)
        {
            string name = req.B("menuName")?.Trim();
            if (string.IsNullOrEmpty(name)) throw Bad("INVALID_PARAMETER", "메뉴 이름을 입력해 주세요.");
            if (Int(req.B("menuPrice")) < 0) throw Bad("INVALID_PARAMETER", "메뉴 가격이 올바르지 않습니다.");
            menu["menuName"] = name;
            menu["menuPrice"] = Int(req.B("menuPrice"));
        }

        void RemoveMenu(JToken menu)
        {
            foreach (var group in Arr("optionGroups").Where(g => Str(g["menuSeq"]) == Str(menu["menuSeq"])).ToList()) group.Remove();
            menu.Remove();
        }

        JToken MenuView(JToken menu)
        {
            var view = (JObject)menu.DeepClone();
            view["shopMenuOptionGroup"] = new JArray(Arr("optionGroups").Where(g => Str(g["menuSeq"]) == Str(menu["menuSeq"])).Select(g => g.DeepClone()));
            return view;
        }

        JToken OptionGroup(string seq, string menuSeq) => Arr("optionGroups").FirstOrDefault(g => Str(g["menuOptionGroupSeq"]) == seq && (menuSeq == null || Str(g["menuSeq"]) == menuSeq))
            ?? throw NotFound("옵션 그룹");

        void SetOptionGroup(Req req, JToken group)
        {
            var body = (JObject)req.Body;
            if (string.IsNullOrWhiteSpace(req.B("menuOptionGroupName"))) throw Bad("INVALID_PARAMETER", "옵션 그룹 이름을 입력해 주세요.");
            if (Norm(body["menuOptionGroupMinYn"]) == "Y" && Norm(body["menuOptionGroupMaxYn"]) == "Y" && Int(body["menuOptionGroupMinCount"]) > Int(body["menuOptionGroupMaxCount"]))
                throw Bad("INVALID_PARAMETER", "최소 선택 수가 최대 선택 수보다 큽니다.");
            foreach (var key in new[] { "menuOptionGroupName", "menuOptionGroupMinCount", "menuOptionGroupMinYn", "menuOptionGroupMaxCount", "menuOptionGroupMaxYn", "menuOptionGroupSelectOneYn", "menuOptionGroupRequireYn" })
                group[key] = body[key]?.DeepClone();
            group["menuOption"] = new JArray((body["menuOption"] ?? new JArray()).Select(o => new JObject
            {
                ["menuOptionSeq"] = NextSeq("menuOption").ToString(), ["menuOptionName"] = o["menuOptionName"], ["menuOptionPrice"] = Int(o["menuOptionPrice"]),
            }));
        }
        #endregion

        static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        static bool CustomerMatches(JToken c, string key, string value)
        {
            bool tel = Digits(value).Length > 0 && Digits(Str(c["customerTelNo"])).Contains(Digits(value));
            bool name = Contains(c["customerName"], value);
            bool address = Contains(c["customerRoadAddress"], value) || Contains(c["customerJibunAddress"], value) || Contains(c["customerRoadAddressSub"], value) || Contains(c["customerJibunAddressSub"], value);
            bool memo = Contains(c["customerMemo"], value);
            switch (key)
            {
                case "customer_tel_no": case "telno": return tel;
                case "customer_name": return name;
                case "address": return address;
                case "customer_memo": return memo;
                case "all": case null: case "": return tel || name || address || memo;
                default: throw Bad("INVALID_PARAMETER", "알 수 없는 검색 항목입니다: " + key);
            }
        }

        #region Statistics helpers
        /// <summary>The day an order or time counts for: "tax" days start at the data file's taxDayStartHour, "iso" days at midnight.</summary>
        DateTime DayOf(JToken order, string type) => DayOf(Date(order["order_reg_datetime"]), type);
        DateTime DayOf(DateTime time, string type) => type == "tax" ? time.AddHours(-((int?)Store["taxDayStartHour"] ?? 0)).Date : time.Date;

        static void DateRange(Req req, out DateTime start, out DateTime end)
        {
            start = QDate(req, "searchStartDate", DateTime.Today);
            end = QDate(req, "searchEndDate", DateTime.Today);
            if (start > end) throw Bad("INVALID_DATE_RANGE", "조회 시작일이 종료일보다 늦습니다.");
        }

        IEnumerable<JToken> OrdersIn(Req req)
        {
            DateRange(req, out var start, out var end);
            string type = req.Q("aggregateTimeType");
            return Arr("orders").Where(o => !IsCancelled(o) && DayOf(o, type) >= start && DayOf(o, type) <= end);
        }

        static int DeliveryCost(JToken o) => Int(o["order_delivery_charge"]) + Int(o["order_delivery_extra_charge"]);

        static readonly string[] Routes = { "SHOP", "ADMIN", "BAEMIN", "YOGIYO" };

        /// <summary>One entry per criterion the sales-graph window reads (zeros where no order has it), then any other found.</summary>
        JArray Graph(IEnumerable<JToken> orders, string key, params string[] criteria) => new JArray(criteria.Union(orders.Select(o => Norm(o[key])).OrderBy(k => k))
            .GroupJoin(orders, c => c, o => Norm(o[key]), (c, g) => new JObject
        {
            ["criteriaType"] = c, ["criteriaTypeName"] = NameOf(c), ["totalOrderFoodCost"] = g.Sum(o => Int(o["order_food_cost"])),
            ["totalCallCount"] = g.Count(), ["totalDeliveryCost"] = g.Sum(DeliveryCost),
        }));

        static void Count(JObject row, IEnumerable<JToken> orders, string key, string value, string name, Func<JToken, int> amount)
        {
            var match = orders.Where(o => Norm(o[key]) == value).ToList();
            row[name + "Count"] = match.Count;
            row[name + "Sum"] = match.Sum(amount);
        }

        static DateTime Month(Req req)
        {
            int year = Int(req.Q("searchYear")), month = Int(req.Q("searchMonth"));
            if (year < 2000 || month < 1 || month > 12) throw Bad("INVALID_PARAMETER", "조회 연월이 올바르지 않습니다.");
            return new DateTime(year, month, 1);
        }

        /// <summary>Today's approved deposits.</summary>
        int DepositedToday() => Arr("cardDeposits").Where(d => Date(d["approveDatetime"]).Date == DateTime.Today).Sum(d => Int(d["totalCost"]));

        /// <summary>What may still be charged today: the daily limit less today's approved deposits.</summary>
        int Available() => Int(Store["cardDepositDailyLimit"]) - DepositedToday();

        JObject DepositState(int amount, int commission) => new JObject
        {
            ["totalDepositAmount"] = DepositedToday(),
            ["availableAmount"] = Available(), ["depositAmount"] = amount - commission, ["commissionAmount"] = commission, ["shopAccountBalance"] = Math.Max(0, Balance()),
        };
        #endregion

        #region Chat helpers
        JToken Room(string seq) => Arr("chattingRooms").FirstOrDefault(r => Str(r["chattingRoomSeq"]) == seq) ?? throw NotFound("대화방");

        IEnumerable<JToken> Messages(JToken room) => Arr("chattingMessages").Where(m => Str(m["chattingRoomSeq"]) == Str(room["chattingRoomSeq"]));

        /// <summary>A room with its last message and the count of messages from the other side after the shop's last read.</summary>
        JToken RoomView(JToken room)
        {
            var view = (JObject)room.DeepClone();
            view.Remove("lastReadSeq");
            var last = Messages(room).OrderByDescending(m => Int(m["chattingRoomMessageSeq"])).FirstOrDefault();
            int unread = Messages(room).Count(m => Int(m["chattingRoomMessageSeq"]) > Int(room["lastReadSeq"]) && Str(m["chattingRoomFromIdx"]) != Str(Store["shop"]["shopIdx"]));
            view["chattingRoomUserReadCount"] = unread;
            view["chattingRoomUserLastReadYn"] = unread == 0 ? "Y" : "N";
            if (last != null)
                foreach (var key in new[] { "chattingRoomMessage", "chattingRoomMessageType", "chattingRoomMessageRegDatetime", "chattingRoomFromIdx", "chattingRoomFromName", "chattingRoomFromUserType", "chattingRoomFromUserCompanyIdx", "chattingRoomFromUserCompanyName" })
                    view[key] = last[key];
            return view;
        }

        void AddMessage(JToken room, string type, string text, byte[] file)
        {
            var shop = Store["shop"];
            var message = new JObject
            {
                ["chattingRoomMessageSeq"] = NextSeq("chattingMessage"), ["chattingRoomSeq"] = room["chattingRoomSeq"], ["chattingRoomFromIdx"] = shop["shopIdx"],
                ["chattingRoomFromName"] = shop["shopName"], ["chattingRoomFromUserType"] = "SHOP", ["chattingRoomFromUserCompanyIdx"] = Store["company"]["companyIdx"],
                ["chattingRoomFromUserCompanyName"] = Store["company"]["companyName"], ["chattingRoomMessage"] = text, ["chattingRoomMessageType"] = type,
                ["chattingRoomMessageRegDatetime"] = Now(),
            };
            if (file != null) message["fileSize"] = file.Length;
            Arr("chattingMessages").Add(message);
        }

        void MarkRead(JToken room) => room["lastReadSeq"] = Messages(room).Select(m => Int(m["chattingRoomMessageSeq"])).DefaultIfEmpty(0).Max();
        #endregion
    }
}
