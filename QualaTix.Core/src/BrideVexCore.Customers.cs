/*
 * Wraps the shop server's customer, update-history, shop-setting and chat-room endpoints. Each
 * public method builds a JObject of fields and sends it through the shared Get, Put or Delete
 * helper with ApiAddress prefixed. Each element of the response's data array is turned into a
 * model with JTokenConverter. Both customer-list overloads store their result in the CustomersInfo
 * property as well as returning it. The paged overload reuses the PerPage and
 * CustomerSearchKeyType of the object it is given. Chat rooms are reordered locally so the
 * company's own room comes first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using QualaTix.Common;
using QualaTix.Interwork;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        #region ========== 고객 목록 정보 ==========

        /// <summary>
        /// 고객 목록 서버에서 호출
        /// </summary>
        /// <param name="perPage">페이지당 보여줄 항목 수</param>
        public CustomersInfo GetCustomer(int perPage = 0)
        {
            ObservableCollection<Customer> listCustomer = null;
            JObject parameter = null;
            CustomersInfo customersInfo = new CustomersInfo();
            customersInfo.PerPage = perPage;

            parameter = new JObject();
            // With perPage zero or negative no paging fields are sent. Otherwise curPage is read
            // from the freshly created CustomersInfo, so its initial value is what gets requested.
            if (0 < perPage)
            {
                parameter.Add("perPage", customersInfo.PerPage);
                parameter.Add("curPage", customersInfo.CurPage);
            }

            JObject response = Get(ApiAddress + "/pc/customer", parameter);

            JToken meta = response["meta"];
            // TotalCount is set only when totalCount is present and parses as an int: "42" gives
            // 42, while a missing or non-numeric value leaves the default untouched.
            if (meta["totalCount"] != null && int.TryParse(meta["totalCount"].ToString(), out int totalCount))
            {
                customersInfo.TotalCount = totalCount;
            }

            listCustomer = new ObservableCollection<Customer>();
            foreach (var jTokenSource in response["data"])
            {
                listCustomer.Add(JTokenConverter<Customer>.Convert(jTokenSource));
            }
            customersInfo.CustomerList = listCustomer;
            // Assigns the shared CustomersInfo property and returns that same new object.
            return CustomersInfo = customersInfo;
        }

        /// <summary>
        /// 고객 목록 특정 페이지 조회
        /// </summary>
        /// <param name="searchPage">페이지 번호</param>
        public CustomersInfo GetCustomer(CustomersInfo customersInfo, string searchValue, int searchPage)
        {
            // PerPage comes from the caller's object, not from a parameter.
            JObject parameter = new JObject();
            parameter.Add("perPage", customersInfo.PerPage);
            // The search pair is sent only for a non-empty searchValue, so an empty search fetches
            // the unfiltered page.
            if (!string.IsNullOrEmpty(searchValue))
            {
                // The key is the converted enum name, lower-cased.
                parameter.Add("searchKey", ConvertEnum(customersInfo.CustomerSearchKeyType).ToLower());
                parameter.Add("searchValue", searchValue);
            }
            parameter.Add("curPage", searchPage);

            JObject response = Get(ApiAddress + "/pc/customer", parameter);

            JToken meta = response["meta"];
            if (meta["totalCount"] != null && int.TryParse(meta["totalCount"].ToString(), out int totalCount))
            {
                customersInfo.TotalCount = totalCount;
            }

            // CurPage is updated only after the request returns, so an exception from Get leaves
            // the caller's object on its previous page.
            customersInfo.CurPage = searchPage;

            ObservableCollection<Customer> listCustomer = new ObservableCollection<Customer>();
            foreach (var jTokenSource in response["data"])
            {
                listCustomer.Add(JTokenConverter<Customer>.Convert(jTokenSource));
            }
            customersInfo.CustomerList = listCustomer;
            // Mutates and returns the caller's instance and also stores it in CustomersInfo,
            // replacing whatever was stored there before.
            return CustomersInfo = customersInfo;
        }

        /// <summary>
        /// 고객목록에서 고객정보 찾기
        /// </summary>
        /// <param name="telno"></param>
        public Customer GetCustomerForTelNo(string telno)
        {
            // A null or empty number returns null without any server call.
            if (string.IsNullOrEmpty(telno))
            {
                return null;
            }

            JObject parameter = new JObject();
            // Asks for a one-row first page filtered on the telephone-number key, so only the
            // server's first match is ever considered.
            parameter.Add("perPage", 1);
            parameter.Add("curPage", 1);
            parameter.Add("searchKey", ConvertEnum(CustomerSearchKeyType.CustomerTelNo).ToLower());
            parameter.Add("searchValue", telno);

            JObject response = Get(ApiAddress + "/pc/customer", parameter);

            ObservableCollection<Customer> listCustomer = new ObservableCollection<Customer>();
            foreach (var jTokenSource in response["data"])
            {
                listCustomer.Add(JTokenConverter<Customer>.Convert(jTokenSource));
            }

            // No match yields null rather than an exception.
            if (0 < listCustomer.Count)
            {
                return listCustomer[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 고객 삭제
        /// </summary>
        /// <param name="customer"></param>
        public void DeleteCustomer(Customer customer)
        {
            JObject parameter = new JObject();
            // Only the telephone number identifies the customer to delete; no other field of
            // customer is sent.
            parameter.Add("customerTelNo", customer.CustomerTelNo);

            Delete(ApiAddress + "/pc/customer", parameter);
        }
        #endregion

        #region 업데이트 히스토리
        /// <summary>
        /// 업데이트 히스토리 목록
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<UpdateHistoryData> GetUpdateHistoryList()
        {
            ObservableCollection<UpdateHistoryData> listUpdateHistoryData = null;
            JObject parameter = null;

            listUpdateHistoryData = new ObservableCollection<UpdateHistoryData>();
            parameter = new JObject();

            // Restricts the version settings to the PC shop client type and to entries whose state
            // is RUN.
            parameter.Add("clientVersionType", "PC-SHOP");
            parameter.Add("searchKey", "client_version_state");
            parameter.Add("searchValue", "RUN");

            foreach (var jTokenSource in Get(ApiAddress + "/pc/common/client/versionSetting", parameter)["data"])
                listUpdateHistoryData.Add(JTokenConverter<UpdateHistoryData>.Convert(jTokenSource));

            // An empty result is replaced by one placeholder row holding a no-history message and
            // an empty version, so callers always get at least one row to display.
            if (listUpdateHistoryData.Count == 0)
            {
                listUpdateHistoryData.Add(new UpdateHistoryData() { ClientVersionMemo = "업데이트 내역이 없습니다.", ClientVersion = "" });
            }

            return listUpdateHistoryData;
        }
        #endregion

        #region 가게 환경설정
        /// <summary>
        /// 인터워크 신규주문 환경설정
        /// </summary>
        public void SetInterworkOrderState(ExternalOrderDefaultState externalOrderDefaultState)
        {
            JObject parameter = new JObject();
            // The converted enum name is sent as-is, unlike the search keys elsewhere, which are
            // lower-cased.
            parameter.Add("externalOrderDefaultState", ConvertEnum(externalOrderDefaultState));

            Put(ApiAddress + "/pc/shop/manage-setting", parameter);
        }
        #endregion

        #region ========== wayt에서 참조해오 ==========
        /// <summary>
        /// MenuOptionGroup Json 객체 생성 (옵션그룹: 여러 개의 옵션을 포함하고 있는 묶음)
        /// </summary>
        /// <param name="menuOptionGroup"></param>
        /// <returns></returns>
        JObject CreateOptionGroupJson(MenuOptionGroup menuOptionGroup)
        {
            JObject jsonMenuOption = null;
            JArray jsonArrayMenuOption = new JArray();
            // Options with a null or empty name are dropped. The group object is still built even
            // if its menuOption array ends up empty.
            foreach (MenuOption menuOption in menuOptionGroup.MenuOption)
            {
                if (string.IsNullOrEmpty(menuOption.MenuOptionName))
                {
                    continue;
                }

                jsonMenuOption = new JObject();
                jsonMenuOption.Add("menuOptionName", menuOption.MenuOptionName);
                jsonMenuOption.Add("menuOptionPrice", menuOption.MenuOptionPrice);
                jsonArrayMenuOption.Add(jsonMenuOption);
            }

            JObject jsonOptionGroup = new JObject();
            // The seq and the min and max counts are written with their own values.
            jsonOptionGroup.Add("menuOptionGroupSeq", menuOptionGroup.MenuOptionGroupSeq);
            jsonOptionGroup.Add("menuOptionGroupName", menuOptionGroup.MenuOptionGroupName);
            jsonOptionGroup.Add("menuOptionGroupMinCount", menuOptionGroup.MenuOptionGroupMinCount);
            // Each boolean flag is sent as the string "Y" or "N", not as a JSON boolean.
            jsonOptionGroup.Add("menuOptionGroupMinYn", menuOptionGroup.MenuOptionGroupMinYn ? "Y" : "N");
            jsonOptionGroup.Add("menuOptionGroupMaxCount", menuOptionGroup.MenuOptionGroupMaxCount);
            jsonOptionGroup.Add("menuOptionGroupMaxYn", menuOptionGroup.MenuOptionGroupMaxYn ? "Y" : "N");
            jsonOptionGroup.Add("menuOptionGroupSelectOneYn", menuOptionGroup.MenuOptionGroupSelectOneYn ? "Y" : "N");
            jsonOptionGroup.Add("menuOptionGroupRequireYn", menuOptionGroup.MenuOptionGroupRequireYn ? "Y" : "N");
            jsonOptionGroup.Add("menuOption", jsonArrayMenuOption);
            return jsonOptionGroup;
        }
        #endregion

        #region ========== 채팅주문 ==========
        /// <summary>
        /// 고객 채팅방 목록 검색
        /// </summary>
        /// <param name="perPage">페이지에 보여줄 고객수</param>
        /// <param name="curPage">현재 페이지 번호</param>
        /// <param name="searchKey">검색키</param>
        /// <param name="searchValue">검색텍스트</param>
        /// <returns></returns>
        public ObservableCollection<ChattingRoom> GetChttingRoomList(int perPage = 0, int curPage = 0, string searchKey = null, string searchValue = null)
        {
            JObject parameter = new JObject();
            // Each filter is added only when it is positive or non-empty, so a call with all
            // defaults sends an empty object and leaves paging and search to the server.
            if (0 < perPage)
            {
                parameter.Add("perPage", perPage);
            }
            if (0 < curPage)
            {
                parameter.Add("curPage", curPage);
            }
            if (!string.IsNullOrEmpty(searchKey))
            {
                parameter.Add("searchKey", searchKey);
            }
            if (!string.IsNullOrEmpty(searchValue))
            {
                parameter.Add("searchValue", searchValue);
            }

            ObservableCollection<ChattingRoom> listChattingRoom = new ObservableCollection<ChattingRoom>();
            foreach (var jTokenSource in Get(ApiAddress + "/pc/common/chatting/room", parameter)["data"])
            {
                listChattingRoom.Add(JTokenConverter<ChattingRoom>.Convert(jTokenSource));
            }

            //배차프로가 검색될 수 있도록 하기 위한 네이밍 작업
            foreach (var item in listChattingRoom)
            {
                if (item.ChattingRoomMessage != null)
                {
                    // Only CRLF pairs are flattened to spaces; a lone line feed is kept.
                    item.ChattingRoomMessage = item.ChattingRoomMessage.Replace("\r\n", " ");
                }
                // The room whose user index equals ShopInfo.CompanyIdx gets a suffix marking it as
                // the affiliated company. The suffix is added once per call because the list is
                // freshly built each time.
                if (item.ChattingRoomUserIdx == ShopInfo.CompanyIdx)
                {
                    item.ChattingRoomUserName += " (소속 회사)";
                }
                // The company room gets the sort key 0 and every other room gets 1.
                item.OrderByNumbering = item.ChattingRoomUserIdx == ShopInfo.CompanyIdx ? 0 : 1;
            }

            //회사정보를 최상단에 가져오기 : local orderby 사용
            return new ObservableCollection<ChattingRoom>(from x in listChattingRoom orderby x.OrderByNumbering select x);
        }
        #endregion
    }
}
