// ApiServer (stand-in for the shop REST API): sign-in, shop profile and settings, delivery areas, address
// search and region lookup, log upload, advertisement clicks.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QualaTix.Stubs
{
    public partial class ApiServer
    {
        void MapRoutes()
        {
            MapShopRoutes();
            MapOrderRoutes();
            MapOtherRoutes();
        }

        void MapShopRoutes()
        {
            On("POST", "/pc/v2/login", req =>
            {
                var account = Store["account"];
                if (req.B("userId") != Str(account["userId"]) || req.B("userPassword") != Str(account["userPassword"]))
                    throw Bad("LOGIN_FAILED", "아이디 또는 비밀번호가 일치하지 않습니다.");
                var login = Pick(req.Body, "userIp", "userMacAddress", "userHostName", "userOs", "userOsVersion", "userClientVersion");
                login["loginDatetime"] = Now();
                Arr("logins").Add(login);
                var data = ShopData(req);
                data["token"] = NewToken();
                return data;
            }, auth: false);

            On("POST", "/pc/logout", req => { _tokens.Remove(req.Token); return null; });

            On("PUT", "/pc/changePassword", req =>
            {
                var account = Store["account"];
                string origin = req.B("originLoginPassword"), next = req.B("newLoginPassword");
                // The old password may be left out only while the shop still has its initial password.
                if (origin == null ? Norm(Store["shop"]["shopInitialPasswordYn"]) != "Y" : origin != Str(account["userPassword"]))
                    throw Bad("PASSWORD_MISMATCH", "현재 비밀번호가 일치하지 않습니다.");
                if (string.IsNullOrEmpty(next) || next.Length < 4)
                    throw Bad("INVALID_PASSWORD", "새 비밀번호는 4자 이상이어야 합니다.");
                account["userPassword"] = next;
                Store["shop"]["shopInitialPasswordYn"] = "N";
                return null;
            });

            On("GET", "/common/commonCode", req =>
            {
                string group = req.Q("codeGroup");
                if (string.IsNullOrEmpty(group)) throw Bad("INVALID_PARAMETER", "codeGroup이 필요합니다.");
                return Store["commonCodes"][group]?.DeepClone() ?? new JArray();
            });

            On("GET", "/pc/shop/my-info", ShopData);

            On("GET", "/pc/shop/info", req =>
            {
                var today = TodayOrders().ToList();
                var shop = ShopData(req);
                return new JObject
                {
                    ["shopInfo"] = shop,
                    ["companyInfo"] = Store["company"].DeepClone(),
                    ["companyOrder"] = new JObject
                    {
                        ["receiveCount"] = today.Count(o => new[] { "RECEIVE", "WAIT", "RESERVE", "REQUEST" }.Contains(Norm(o["order_state"]))),
                        ["callCount"] = today.Count(o => Norm(o["order_state"]) == "CALL"),
                        ["pickupCount"] = today.Count(o => Norm(o["order_state"]) == "PICKUP"),
                        ["progressCount"] = today.Count(o => !IsFinal(o)),
                    },
                    ["deliveryCallTraffic"] = Store["deliveryCallTraffic"].DeepClone(),
                    ["companyExtra"] = Store["companyExtra"].DeepClone(),
                    ["externalOrderDefaultState"] = shop["externalOrderDefaultState"],
                };
            });

            On("PUT", "/pc/shop/manage-setting", req =>
            {
                string state = Norm(req.B("externalOrderDefaultState"));
                var states = new[] { "WAIT", "RECEIVE", "SHOW_RECEIVE_MAIN" };
                string known = states.FirstOrDefault(s => s.Replace("_", "") == state);
                if (known == null) throw Bad("INVALID_PARAMETER", "외부 오더 기본 상태가 올바르지 않습니다.");
                Store["shop"]["externalOrderDefaultState"] = known;
                return null;
            });

            On("GET", "/pc/shop/deliveryAllowSetting", req =>
                new JArray(Arr("deliveryAllow").Select(a => { var c = (JObject)a.DeepClone(); c.Remove("locations"); return c; })));

            On("GET", "/pc/shop/deliveryAllowSetting/{}", req =>
            {
                var area = Arr("deliveryAllow").FirstOrDefault(a => Str(a["deliveryAllowSeq"]) == req.Seg[3]) ?? throw NotFound("배달 가능 지역");
                return new JArray(area["locations"].Select(l =>
                {
                    var row = (JObject)area.DeepClone();
                    row.Remove("locations");
                    row.Merge(l);
                    return row;
                }));
            });

            On("GET", "/pc/shop/address-building", req =>
            {
                string query = Query(req);
                return new JArray(Arr("addresses").Where(a => Contains(a["buildingName"], query) || Contains(a["placeName"], query)).Select(a => a.DeepClone()));
            });

            On("GET", "/pc/shop/address-search", req =>
            {
                string query = Query(req);
                var found = Arr("addresses").Where(a => Contains(a["addressName"], query) || Contains(a["roadAddressName"], query)).ToList();
                int size = (int?)Store["addressPageSize"] ?? 10, page = Math.Max(1, Int(req.Q("page")));
                req.Meta["totalCount"] = found.Count;
                req.Meta["end"] = page * size >= found.Count;
                return new JArray(found.Skip((page - 1) * size).Take(size).Select(a => a.DeepClone()));
            });

            On("GET", "/pc/shop/coords2region", req =>
            {
                var region = Region(Dbl(req.Q("addressLat")), Dbl(req.Q("addressLng"))) ?? throw new ApiError(404, "NO_REGION", "해당 좌표의 지역을 찾을 수 없습니다.");
                return Pick(region, "addressName", "addressCode", "addressType", "addressBCode", "addressHCode", "addressBName", "addressHName");
            });

            On("POST", "/pc/shop/log", req =>
            {
                if (req.Form == null || !(req.Form.TryGetValue("file", out var file) && file is Tuple<string, byte[]> f))
                    throw Bad("INVALID_PARAMETER", "로그 파일이 없습니다.");
                Arr("uploadedLogs").Add(new JObject
                {
                    ["fileName"] = f.Item1,
                    ["date"] = req.Form.TryGetValue("date", out var d) ? d as string : null,
                    ["macAddress"] = req.Form.TryGetValue("macAddress", out var m) ? m as string : null,
                    ["size"] = f.Item2.Length,
                    ["content"] = Encoding.UTF8.GetString(f.Item2),
                    ["uploadDatetime"] = Now(),
                });
                return null;
            });

            On("POST", "/pc/common/advertise/{}/click", req =>
            {
                Arr("advertiseClicks").Add(new JObject { ["advertiseSeq"] = req.Seg[3], ["clickDatetime"] = Now() });
                return null;
            });
        }

        /// <summary>The shop as login and my-info give it: the stored profile with its balance, unpaid cash,
        /// the newest running client version and logo URLs on this server.</summary>
        JObject ShopData(Req req)
        {
            var shop = (JObject)Store["shop"].DeepClone();
            int balance = Balance();
            shop["shopAccountBalance"] = Math.Max(0, balance);
            shop["unpayCash"] = Math.Max(0, -balance);
            foreach (var p in ((JObject)shop["logoImgUrls"]).Properties().Where(p => p.Name.StartsWith("logo")))
                p.Value = "http://" + req.Host + p.Value;
            var latest = Arr("updateHistory").Where(u => Str(u["clientVersionType"]) == "PC-SHOP" && Str(u["clientVersionState"]) == "RUN")
                .OrderByDescending(u => Date(u["clientVersionRegDatetime"])).FirstOrDefault();
            if (latest != null)
                shop["clientVersion"] = Pick(latest, "clientVersion", "clientVersionMemo", "clientVersionUpdateUrl");
            return shop;
        }

        /// <summary>The cash balance: deposits less withdrawals. Below zero it is unpaid cash.</summary>
        int Balance() => Arr("cashMoves").Sum(m => Str(m["cashGubun"]) == "D" ? Int(m["cashTotalCost"]) : -Int(m["cashTotalCost"]));

        static string Query(Req req)
        {
            string query = req.Q("query");
            if (string.IsNullOrWhiteSpace(query)) throw Bad("INVALID_PARAMETER", "검색어를 입력해 주세요.");
            return query.Trim();
        }

        static bool Contains(JToken field, string query) => Str(field)?.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>The stored address nearest to a point, if one lies within the data file's regionRadius (degrees).</summary>
        JToken Region(double lat, double lng)
        {
            double radius = (double?)Store["regionRadius"] ?? 0.02;
            return Arr("addresses")
                .Select(a => new { a, d = Math.Sqrt(Math.Pow(Dbl(a["addressLat"]) - lat, 2) + Math.Pow(Dbl(a["addressLng"]) - lng, 2)) })
                .Where(x => x.d <= radius).OrderBy(x => x.d).Select(x => x.a).FirstOrDefault();
        }
    }
}
