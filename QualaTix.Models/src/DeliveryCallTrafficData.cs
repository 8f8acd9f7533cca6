/*
 * Holds one company's call-traffic settings, plus read-only properties that turn them into display
 * values. Two properties build labels that summarize the forbidden and delayed area lists,
 * IsShopReceiveCallForbid checks whether the receive-forbid setting has taken effect, and a
 * selectable list is built from the pickup-request times. ForbiddenDongri and DelayedDongri each
 * describe one area and compare equal by their Eupmyeondong and Dongri names, so collection
 * lookups such as Contains or Remove match areas by name. IsShopReceiveCallForbid and
 * ForbidTimeString read DateTime.Now, so the same object can give a different answer on each read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QualaTix.Models
{
    /// <summary>
    /// 배달 타임트래픽 데이터.
    /// </summary>
    public class DeliveryCallTrafficData
    {
        /// <summary>
        /// 업체식별자.
        /// </summary>
        public string CompanyIdx { get; set; }

        /// <summary>
        /// 타임트래픽보여질지여부.
        /// </summary>
        public bool CallTrafficShowYn { get; set; }

        /// <summary>
        /// 상점접수대기시간사용여부.
        /// </summary>
        public bool ShopCallDelayTimeUseYn { get; set; }

        /// <summary>
        /// 팩스OFF대상여부.
        /// </summary>
        public bool ShopReceiveCallForbid { get; set; }

        /// <summary>
        /// 상점접수대기시간.
        /// </summary>
        public int ShopCallDelayTime { get; set; }

        /// <summary>
        /// 팩스OFF동작시간.
        /// </summary>
        public int ShopReceiveCallForbidApplyTime { get; set; }

        /// <summary>
        /// 수동교통량레벨.
        /// </summary>
        public string CallTrafficManualTrafficLevel { get; set; }

        /// <summary>
        /// 마지막수정일시.
        /// </summary>
        public DateTime LastUptDatetime { get; set; }

        /// <summary>
        /// 마지막수정자.
        /// </summary>
        public string LastModifier { get; set; }

        /// <summary>
        /// 마지막사용IP.
        /// </summary>
        public string LastDeviceIp { get; set; }

        /// <summary>
        /// 마지막사용모델.
        /// </summary>
        public string LastDeviceModel { get; set; }

        /// <summary>
        /// 접수금지지역 리스트 문자열
        /// </summary>
        public string ForbiddenDongriListString
        {
            // A null or empty list gives an empty string. Otherwise only the first area is named,
            // by its Dongri or, when that is null or empty, by its Eupmyeondong, and the rest are
            // counted. Three areas whose first Dongri is X give "접수 금지 지역(X 외2)".
            get
            {
                string strResult = string.Empty;
                if (ForbiddenDongriList != null)
                {
                    if (0 < ForbiddenDongriList.Count)
                    {
                        string strValue = string.IsNullOrEmpty(ForbiddenDongriList[0].Dongri) == true ? ForbiddenDongriList[0].Eupmyeondong : ForbiddenDongriList[0].Dongri;

                        if (1 < ForbiddenDongriList.Count)
                        {
                            strResult = string.Format("접수 금지 지역({0} 외{1})",
                               strValue,
                               ForbiddenDongriList.Count - 1);
                        }
                        else
                        {
                            strResult = string.Format("접수 금지 지역({0})", strValue);
                        }
                    }
                }
                return strResult;
            }
        }

        /// <summary>
        /// 지연지역 리스트 문자열
        /// </summary>
        public string DelayedDongriListString
        {
            // Built the same way as ForbiddenDongriListString, but from DelayedDongriList. Two
            // areas whose first is X give "지연 지역(X 외1)", and a single area gives "지연 지역(X)".
            get
            {
                string strResult = string.Empty;
                if (DelayedDongriList != null)
                {
                    if (0 < DelayedDongriList.Count)
                    {
                        string strValue = string.IsNullOrEmpty(DelayedDongriList[0].Dongri) == true ? DelayedDongriList[0].Eupmyeondong : DelayedDongriList[0].Dongri;

                        if (1 < DelayedDongriList.Count)
                        {
                            strResult = string.Format("지연 지역({0} 외{1})",
                               strValue,
                               DelayedDongriList.Count - 1);
                        }
                        else
                        {
                            strResult = string.Format("지연 지역({0})", strValue);
                        }
                    }
                }
                return strResult;
            }
        }

        #region 콜폭주 정리전
        /// <summary>
        /// 접수금지 설정여부
        /// </summary>
        public bool IsShopReceiveCallForbid
        {
            // False whenever the flag is off. Otherwise it becomes true once LastUptDatetime plus
            // ShopReceiveCallForbidApplyTime minutes is reached. The time left is cut to whole
            // minutes first, so it turns true up to a minute early. With an update at 10:00 and 30
            // minutes, the 0.5 minutes left at 10:29:30 truncate to 0, giving true, while the 1
            // minute left at 10:29:00 gives false.
            get
            {
                if (ShopReceiveCallForbid == false)
                {
                    return false;
                }

                return (int)(LastUptDatetime.AddMinutes(ShopReceiveCallForbidApplyTime) - DateTime.Now).TotalMinutes <= 0;
            }
        }

        /// <summary>
        /// 배달가게 배달건수 표시여부.
        /// </summary>
        public bool ShopOrderCountDisplayYn { get; set; }

        /// <summary>
        /// 담배달 배달건수 표시여부.
        /// </summary>
        public bool ShopShareOrderCountDisplayYn { get; set; }
        #endregion

        /// <summary>
        /// 동리공지메모.
        /// </summary>
        public string DongriNoticeMemo { get; set; }

        /// <summary>
        /// 상점픽업요청가능여부.
        /// </summary>
        public List<int> ShopPickupRequestTimeList { get; set; }

        /// <summary>
        /// 상점접수금지지역.
        /// </summary>
        public ObservableCollection<ForbiddenDongri> ForbiddenDongriList { get; set; }

        /// <summary>
        /// 상점접수지연지역.
        /// </summary>
        public ObservableCollection<DelayedDongri> DelayedDongriList { get; set; }

        /// <summary>
        /// 픽업요청 목록.
        /// </summary>
        public ObservableCollection<ShopPickupRequestTimeItem> ShopPickupRequestTimeItemList
        {
            get
            {
                ObservableCollection<ShopPickupRequestTimeItem> obsList = new ObservableCollection<ShopPickupRequestTimeItem>();
                // A null ShopPickupRequestTimeList gives an empty collection. A new collection is
                // built on every read, so check marks set on an earlier result are lost.
                foreach (var Item in ShopPickupRequestTimeList ?? new List<int>())
                {
                    // Each item wraps one value from ShopPickupRequestTimeList, in the list's
                    // order.
                    obsList.Add(new ShopPickupRequestTimeItem()
                    {
                        ShopPickupRequestTime = Item,
                    });
                }
                // When the list isn't empty, the first time is always preselected.
                if (0 < obsList.Count)
                {
                    obsList[0].IsChecked = true;
                }
                return obsList;
            }
        }
    }

    #region 접수금지 지역 구분
    /// <summary>
    /// 접수금지 지역
    /// </summary>
    public class ForbiddenDongri
    {
        /// <summary>
        /// 접수금지시간..
        /// </summary>
        public int DongriCallForbidTime { get; set; }

        /// <summary>
        /// Shows the minutes left until DongriCallForbidUptDatetime plus DongriCallForbidTime,
        /// truncated, and is empty once that moment has passed. With an update at 10:00 and 30
        /// minutes, the 17.33 minutes left at 10:12:40 show as "(17분 후)".
        /// </summary>
        public string ForbidTimeString
        {
            get
            {
                string strResult = string.Empty;
                DateTime dayUptDatetime = DongriCallForbidUptDatetime.AddMinutes(DongriCallForbidTime);
                if (DateTime.Now < dayUptDatetime)
                {
                    TimeSpan ts = dayUptDatetime - DateTime.Now;
                    strResult = string.Format("({0}분 후)", (int)ts.TotalMinutes);
                }
                return strResult;
            }

            // Assigned values are discarded, so the text always comes from the two fields it is
            // computed from.
            set
            {

            }
        }

        /// <summary>
        /// 접수금지업데이트일시.
        /// </summary>
        public DateTime DongriCallForbidUptDatetime { get; set; }

        /// <summary>
        /// 시도.
        /// </summary>
        public string Sido { get; set; }

        /// <summary>
        /// 시군구.
        /// </summary>
        public string Sigungu { get; set; }

        /// <summary>
        /// 읍면동.
        /// </summary>
        public string Eupmyeondong { get; set; }

        /// <summary>
        /// 동리.
        /// </summary>
        public string Dongri { get; set; }

        /// <summary>
        /// Null and any object that is not a ForbiddenDongri give false, so a DelayedDongri with
        /// the same names never matches. Sido, Sigungu and the forbid time take no part. Names are
        /// compared with ordinal string equality, under which two nulls match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as ForbiddenDongri;

            if (item == null)
            {
                return false;
            }

            // 구분 지연/접수금지 모두 Eupmyeondong/Dongri로 체크한다.
            if (item.Eupmyeondong != Eupmyeondong)
            {
                return false;
            }

            if (item.Dongri != Dongri)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    /// <summary>
    /// 타임트래픽지연지역.
    /// </summary>
    public class DelayedDongri
    {
        /// <summary>
        /// 동리콜지연시간.
        /// </summary>
        public int DongriCallDelayTime { get; set; }

        /// <summary>
        /// 시도.
        /// </summary>
        public string Sido { get; set; }

        /// <summary>
        /// 시군구.
        /// </summary>
        public string Sigungu { get; set; }

        /// <summary>
        /// 읍면동.
        /// </summary>
        public string Eupmyeondong { get; set; }

        /// <summary>
        /// 동리.
        /// </summary>
        public string Dongri { get; set; }

        /// <summary>
        /// Follows the same rules as ForbiddenDongri.Equals: null or another type gives false, and
        /// Sido, Sigungu and DongriCallDelayTime are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as DelayedDongri;

            if (item == null)
            {
                return false;
            }

            // 구분 지연/접수금지 모두 Eupmyeondong/Dongri로 체크한다.
            if (item.Eupmyeondong != Eupmyeondong)
            {
                return false;
            }

            if (item.Dongri != Dongri)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    #endregion
}
