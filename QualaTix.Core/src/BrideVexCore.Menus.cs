/*
 * Keeps track of which notices were read by writing their read times to a comma-separated file
 * next to the executable, then loading them back into NoticeList. It also orders the visible
 * notices for display and builds the JSON requests for menu categories, menus, option groups and
 * customers. Those requests go through Get, Post, Put and Delete to URLs under ApiAddress.
 * GetMenuList and GetMenuOptionGroupList set back-references from each menu to its category and
 * from each option group to its menu. The later menu and option calls read those references to
 * build their URL paths, so those objects must come from these getters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        /// <summary>
        /// 공지사항 리스트 읽은 시간을 저장
        /// 프로그램 종료 시 호출
        /// </summary>
        /// <param name="noticeReadInfoFileName"></param>
        public void SaveNoticeListReadTime(string noticeReadInfoFileName)
        {
            // If NoticeList is null, nothing is written and any existing file stays as it was.
            if (NoticeList == null) return;

            // This is the same path that SetNoticeListReadTime reads. This StreamWriter
            // constructor overwrites the file instead of appending to it.
            using (var streamWriter = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, noticeReadInfoFileName)))
            {
                // The reader recognises this header row by its column names and skips it.
                streamWriter.WriteLine("NoticeSeq,ReadDateTime");

                foreach (var item in NoticeList)
                {
                    // Year 1 means ReadDateTime still holds the DateTime default, so the notice
                    // was never read and gets no row.
                    if (item.ReadDateTime.Year != 1)
                    {
                        // Each row is the sequence number followed by the read time to the second,
                        // so fractions of a second are lost when the file is read back.
                        streamWriter.WriteLine("{0},{1:yyyy-MM-dd HH:mm:ss}", item.NoticeSeq, item.ReadDateTime);
                    }                    
                }
            }

            // Reads back the file just written and reapplies the times to the same list, then
            // assigns it to NoticeList again.
            SetNoticeListReadTime(noticeReadInfoFileName, NoticeList);
        }

        /// <summary>
        /// 공지사항 리스트 읽은 시간을 셋한다
        /// </summary>
        /// <param name="noticeReadInfoFileName">공지사항 읽은 시간 저장한 파일명</param>
        /// <param name="noticeList">공지사공 리스트</param>
        private void SetNoticeListReadTime(string noticeReadInfoFileName, ObservableCollection<Notice> noticeList)
        {
            var wholePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, noticeReadInfoFileName);

            // With no file, the list is assigned unchanged and every notice keeps its current
            // ReadDateTime.
            if (!File.Exists(wholePath))
            {
                NoticeList = noticeList;
                return;
            }

            using (var streamReader = new StreamReader(wholePath))
            {
                while (!streamReader.EndOfStream)
                {
                    // ReadLine cannot return null here because EndOfStream was checked first. A
                    // blank line splits into one element and is skipped by the length check.
                    var row = streamReader.ReadLine().Split(',');
                    if (row.Length < 2) continue;

                    // Skips the header row that SaveNoticeListReadTime writes first.
                    if (row[0] == "NoticeSeq") continue;
                    if (row[1] == "ReadDateTime") continue;

                    long noticeSeq;
                    // Rows whose first field is not a number are ignored.
                    if (!long.TryParse(row[0], out noticeSeq)) continue;

                    // Rows for notices that are no longer in the list are dropped. If a sequence
                    // number appears twice, the later row overwrites the earlier one.
                    var notice = noticeList.FirstOrDefault(item => item.NoticeSeq == noticeSeq);
                    if (notice == null) continue;

                    DateTime readDateTime;
                    // Parsing uses the current culture. A time that cannot be parsed leaves the
                    // notice's existing value in place.
                    if (!DateTime.TryParse(row[1], out readDateTime)) continue;

                    notice.ReadDateTime = readDateTime;
                }
            }

            NoticeList = noticeList;
        }

        /// <summary>
        /// UI에 보여주는 공지사항 가져옴
        /// </summary>
        /// <returns>공지사항 리스트</returns>
        public ObservableCollection<Notice> GetShowNoticeList()
        {
            // Pinned notices come first, then the rest, each group newest first by registration
            // time. For example, pinned A (older) and pinned B (newer) plus unpinned C (newest)
            // give B, A, C. Notices with IsShow false are left out. NoticeList must not be null
            // here, because LINQ's Where throws on a null source.
            var tempNotices = new List<Notice>();

            tempNotices.AddRange(NoticeList.Where(item => item.IsShow && item.NoticeTopFixedYn).OrderByDescending(item => item.NoticeRegDatetime));
            tempNotices.AddRange(NoticeList.Where(item => item.IsShow && !item.NoticeTopFixedYn).OrderByDescending(item => item.NoticeRegDatetime));

            // The collection is new, but it holds the same Notice objects as NoticeList, so
            // changes made through it are what SaveNoticeListReadTime writes.
            return new ObservableCollection<Notice>(tempNotices);
        }

        #region Menu Category
        /// <summary>
        /// 메뉴 카테고리를 추가한다.
        /// </summary>
        /// <param name="categoryName">카테고리 명</param>
        public void AddMenuCategory(string categoryName)
        {
            // Only the name is sent; the body carries no sequence number.
            var jObj = new JObject();
            jObj.Add("menuCategoryName", categoryName);
            Post(ApiAddress + "/pc/menu/cate", jObj);
        }

        /// <summary>
        /// 메뉴 카테고리를 수정한다.
        /// </summary>
        /// <param name="menuCategory"></param>
        /// <param name="editCategoryName"></param>
        public void EditMenuCategory(MenuCategory menuCategory, string editCategoryName)
        {
            // Uses the same URL as AddMenuCategory; the PUT verb and menuCategorySeq in the body
            // mark this as an edit.
            var jObj = new JObject();
            jObj.Add("menuCategorySeq", menuCategory.MenuCategorySeq);
            jObj.Add("menuCategoryName", editCategoryName);
            Put(ApiAddress + "/pc/menu/cate", jObj);
        }

        /// <summary>
        /// 메뉴 카테고리 리스트를 가져온다.
        /// </summary>
        public ObservableCollection<MenuCategory> GetMenuCategory()
        {
            var menuCategoryList = new ObservableCollection<MenuCategory>();

            // Each element of the response's "data" array becomes one MenuCategory.
            foreach (var jToken in Get(ApiAddress + "/pc/menu/cate")["data"])
            {
                menuCategoryList.Add(JTokenConverter<MenuCategory>.Convert(jToken));
            }

            // The result also replaces the stored MenuCategoryList.
            MenuCategoryList = menuCategoryList;
            return menuCategoryList;
        }

        /// <summary>
        /// 메뉴 리스트를 가져온다.
        /// </summary>
        /// <param name="menuCategory"></param>
        public ObservableCollection<MenuInfo> GetMenuList(MenuCategory menuCategory)
        { 
            var menuList = new ObservableCollection<MenuInfo>();
            foreach (var item in Get(ApiAddress + "/pc/menu/cate/" + menuCategory.MenuCategorySeq)["data"])
            {
                var menu = JTokenConverter<MenuInfo>.Convert(item);
                // AddMenu, EditMenu, GetMenuOptionGroupList and DeleteMenu build their URLs from
                // this reference.
                menu.MenuCategory = menuCategory;

                // The option-group add, edit and delete calls build their URLs through
                // optionGroup.MenuInfo.MenuCategory, so every group needs this link.
                foreach (var optionGroup in menu.ShopMenuOptionGroup)
                {
                    optionGroup.MenuInfo = menu;
                }

                menuList.Add(menu);
            }

            // The result also replaces the stored MenuInfoList.
            MenuInfoList = menuList;
            return menuList;
        }

        /// <summary>
        /// 메뉴 카테고리를 삭제한다.
        /// </summary>
        /// <param name="menuCategory"></param>
        public void DeleteMenuCategory(MenuCategory menuCategory)
        {
            var jObject = new JObject();
            jObject.Add("menuCategorySeq", menuCategory.MenuCategorySeq);
            Delete(ApiAddress + "/pc/menu/cate", jObject);
        }

        /// <summary>
        /// 메뉴를 추가한다.
        /// </summary>
        /// <param name="menuInfo"></param>
        public void AddMenu(MenuInfo menuInfo)
        {
            var json = new JObject();
            json.Add("menuName", menuInfo.MenuName);
            json.Add("menuPrice", menuInfo.MenuPrice);
            // For category 3 the URL is ApiAddress + "/pc/menu/cate/3/menu". menuInfo.MenuCategory
            // must be set.
            Post(string.Format("{0}/pc/menu/cate/{1}/menu", ApiAddress, menuInfo.MenuCategory.MenuCategorySeq), json);
        }

        /// <summary>
        /// 메뉴를 수정한다.
        /// </summary>
        /// <param name="menuInfo"></param>
        public void EditMenu(MenuInfo menuInfo)
        {
            var json = new JObject();
            json.Add("menuSeq", menuInfo.MenuSeq);
            json.Add("menuName", menuInfo.MenuName);
            json.Add("menuPrice", menuInfo.MenuPrice);
            // Uses the same URL as AddMenu; menuSeq in the body identifies the menu being changed.
            Put(string.Format("{0}/pc/menu/cate/{1}/menu", ApiAddress, menuInfo.MenuCategory.MenuCategorySeq), json);
        }

        /// <summary>
        /// 메뉴의 옵션 리스트를 가져온다.
        /// </summary>
        /// <param name="menuInfo"></param>
        /// <returns></returns>
        public MenuInfo GetMenuOptionGroupList(MenuInfo menuInfo)
        {
            // For category 3 and menu 17 the URL ends in "/pc/menu/cate/3/menu/17", and only the
            // "data" part of the response is used.
            var jToken = Get(string.Format("{0}/pc/menu/cate/{1}/menu/{2}", ApiAddress, menuInfo.MenuCategory.MenuCategorySeq, menuInfo.MenuSeq))["data"];

            // The existing menuInfo is passed to the converter along with the data, and that same
            // instance is returned below.
            JTokenConverter<MenuInfo>.Convert(jToken, menuInfo);

            // Sets the back-references again so the groups that the option calls use point to this
            // menu.
            foreach (var optionGroup in menuInfo.ShopMenuOptionGroup)
            {
                optionGroup.MenuInfo = menuInfo;
            }

            return menuInfo;
        }

        /// <summary>
        /// 메뉴를 삭제한다.
        /// </summary>
        /// <param name="menuInfo"></param>
        public void DeleteMenu(MenuInfo menuInfo)
        {
            var jObject = new JObject();
            jObject.Add("menuSeq", menuInfo.MenuSeq);
            // Uses the same URL as AddMenu and EditMenu; menuSeq in the body identifies the menu
            // to remove.
            Delete(string.Format("{0}/pc/menu/cate/{1}/menu", ApiAddress, menuInfo.MenuCategory.MenuCategorySeq), jObject);
        }

        /// <summary>
        /// 메뉴 옵션을 추가한다.
        /// </summary>
        /// <param name="menuOptionGroup"></param>
        public void AddMenuOption(MenuOptionGroup menuOptionGroup)
        {
            // Add and edit share the same body builder and differ only in the HTTP verb. For
            // category 3 and menu 17 the path ends in "/pc/menu/cate/3/menu/17/option".
            var json = CreateOptionGroupJson(menuOptionGroup);
            Post(string.Format("{0}/pc/menu/cate/{1}/menu/{2}/option", ApiAddress, menuOptionGroup.MenuInfo.MenuCategory.MenuCategorySeq, menuOptionGroup.MenuInfo.MenuSeq), json);
        }

        /// <summary>
        /// 메뉴 옵션을 수정한다.
        /// </summary>
        /// <param name="menuOptionGroup"></param>
        public void EditMenuOption(MenuOptionGroup menuOptionGroup)
        {
            var json = CreateOptionGroupJson(menuOptionGroup);
            Put(string.Format("{0}/pc/menu/cate/{1}/menu/{2}/option", ApiAddress, menuOptionGroup.MenuInfo.MenuCategory.MenuCategorySeq, menuOptionGroup.MenuInfo.MenuSeq), json);
        }

        /// <summary>
        /// 그룹 옵션을 가져온다.
        /// </summary>
        /// <param name="menuOptionGroup"></param>
        /// <returns></returns>
        public ObservableCollection<MenuOption> GetMenuOptionGroupOptionList(MenuOptionGroup menuOptionGroup)
        {
            var optionList = new ObservableCollection<MenuOption>();
            // This endpoint is keyed only by the group sequence, so it does not need the menu
            // back-reference. Unlike the other getters, it does not store its result.
            var jToken = Get(string.Format("{0}/pc/common/menu/option/{1}", ApiAddress, menuOptionGroup.MenuOptionGroupSeq));
            foreach (var item in jToken["data"]["menuOption"])
            {
                optionList.Add(JTokenConverter<MenuOption>.Convert(item));    
            }

            return optionList;
        }

        /// <summary>
        /// 메뉴 옵션을 삭제한다.
        /// </summary>
        /// <param name="menuOptionGroup"></param>
        public void DeleteMenuOption(MenuOptionGroup menuOptionGroup)
        {
            var json = new JObject();
            // The group to delete is identified only by menuOptionGroupSeq in the body, while the
            // URL names its menu.
            json.Add("menuOptionGroupSeq", menuOptionGroup.MenuOptionGroupSeq);
            Delete(string.Format("{0}/pc/menu/cate/{1}/menu/{2}/option", ApiAddress, menuOptionGroup.MenuInfo.MenuCategory.MenuCategorySeq, menuOptionGroup.MenuInfo.MenuSeq), json);
        }
        #endregion

        #region 고객 관리
        /// <summary>
        /// Sends every customer field in a single POST. Coordinates, the use count and the memo go
        /// as they are. The two use dates are cut to the day, so a DateTime left at its default
        /// becomes "0001-01-01".
        /// </summary>
        public void AddOrEditCustomer(Customer customer)
        {
            var json = new JObject();
            json.Add("customerName", customer.CustomerName);
            json.Add("customerTelNo", customer.CustomerTelNo);
            json.Add("customerRoadAddress", customer.CustomerRoadAddress);
            json.Add("customerRoadAddressSub", customer.CustomerRoadAddressSub);
            json.Add("customerJibunAddress", customer.CustomerJibunAddress);
            json.Add("customerJibunAddressSub", customer.CustomerJibunAddressSub);
            json.Add("customerLat", customer.CustomerLat);
            json.Add("customerLng", customer.CustomerLng);
            json.Add("customerAddressCode", customer.CustomerAddressCode);
            json.Add("customerAddressType", customer.CustomerAddressType);
            json.Add("customerMemo", customer.CustomerMemo);
            json.Add("customerUseCount", customer.CustomerUseCount);
            json.Add("customerFirstUseDate", customer.CustomerFirstUseDate.ToString("yyyy-MM-dd"));
            json.Add("customerLastUseDate", customer.CustomerLastUseDate.ToString("yyyy-MM-dd"));
            Post(ApiAddress + "/pc/customer", json);
        } 
        #endregion
    }
}
