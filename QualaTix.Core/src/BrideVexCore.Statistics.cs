/*
 * Sends orders to the server and reads back sales, delivery, cash, VAT, card-deposit and notice
 * data over HTTP, with every URL built on the shared ApiAddress base. The order methods build a
 * JObject (or pass a JArray through) and hand it to Post. The read methods call Get and use the
 * response's "data" token: they convert each element with JTokenConverter into an
 * ObservableCollection, or convert the token as a single object. Notices are also merged with
 * locally stored read times before they are returned.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.Core
{
	public partial class BrideVexCore : NotifyPropertyChanged
	{
		#region 내부 주문 관련

		/// <summary>
		/// Optional fields are added only when they carry a value, so the server never receives
		/// empty address, coordinate or memo keys; menu lines are appended by AddMenuInfoJson
		/// before the single POST.
		/// </summary>
		public void RegisterExternalOrder(OrderInfo orderInfo)
		{
			JObject request = new JObject();
			request.Add("externalOrderIdx", orderInfo.ExternalOrderIdx);
			request.Add("orderLinkMethod", ConvertEnum(orderInfo.OrderLinkMethod));
			// Route and access path are included only for orders that carry an external index;
			// with a null or empty index both keys are left out.
			if (!string.IsNullOrEmpty(orderInfo.ExternalOrderIdx))
			{
				// The enum name is sent upper-cased, so a member named Online would go out as
				// "ONLINE".
				request.Add("orderRoute", orderInfo.OrderRoute.ToString().ToUpper());
				request.Add("orderAccessPath", orderInfo.OrderAccessPath.Code);
			}
			request.Add("orderState", ConvertEnum(orderInfo.OrderState));
			request.Add("orderFoodPaymentType", orderInfo.OrderFoodPaymentType.ToString().ToUpper());
			request.Add("orderDestinationTelNo", orderInfo.OrderDestinationTelNo);
			request.Add("orderFoodCost", orderInfo.OrderFoodCost);
			// Either the road address pair or the jibun address pair is sent, never both; the road
			// form wins whenever it is non-empty.
			if (!string.IsNullOrEmpty(orderInfo.OrderDestinationRoadAddress))
			{
				request.Add("orderDestinationRoadAddress", orderInfo.OrderDestinationRoadAddress);
				request.Add("orderDestinationRoadAddressSub", orderInfo.OrderDestinationJibunAddressSub);
			}
			else
			{
				request.Add("orderDestinationJibunAddress", orderInfo.OrderDestinationJibunAddress);
				request.Add("orderDestinationJibunAddressSub", orderInfo.OrderDestinationJibunAddressSub);
			}
			// Coordinates are sent only when both are strictly positive; a zero or negative value
			// on either axis drops the pair.
			if (0 < orderInfo.OrderDestinationLat && 0 < orderInfo.OrderDestinationLng)
			{
				request.Add("orderDestinationLat", orderInfo.OrderDestinationLat);
				request.Add("orderDestinationLng", orderInfo.OrderDestinationLng);
			}
			if (!string.IsNullOrEmpty(orderInfo.OrderDeliveryMemo))
				request.Add("orderDeliveryMemo", orderInfo.OrderDeliveryMemo);
			AddMenuInfoJson(orderInfo, request);
			Post($"{ApiAddress}/pc/order/extern", request);
		}

		#endregion 내부 주문 관련

		#region 영수증주문

		public void RegisterReceiptOrder(string portName, Interwork.Models.InterworkType interworkType, string programName, List<CommonCode> orderReceiptPathList, byte[] serialData)
		{
			JObject json = new JObject();
			json.Add("portName", portName);

			StringBuilder v_SerialData = new StringBuilder();
			// Each byte becomes its decimal value followed by a semicolon, so bytes {27, 64} are
			// sent as "27;64;" and an empty array as an empty string.
			for (int idx=0;idx<serialData.Length;idx++)
            {
				v_SerialData.Append(serialData[idx].ToString() + ";");
            }
 					
			// HHD 시리얼 연결 제어
			FileInfo hhdDll = new FileInfo(@"C:\Program Files\HHD Software\Serial Port Monitoring Control\bin\x64\hhdspmc.dll");
			// The x64 install path is tried first, then the x86 one; the version lookup below runs
			// only if one of them exists.
			if (!hhdDll.Exists)
			{
				hhdDll = new FileInfo(@"C:\Program Files\HHD Software\Serial Port Monitoring Control\bin\x86\hhdspmc.dll");	
			}

			if (hhdDll.Exists)
			{
				try
				{
					// The first four characters of the file version, with the dots removed, become
					// the suffix: "6.00.1234" gives "6.00", then "600", then accessType "HHD600".
					String accessType = FileVersionInfo.GetVersionInfo(hhdDll.FullName).FileVersion.Substring(0, 4).Replace(".", "");
					json.Add("accessType", "HHD" + accessType);
				}
				catch
				{
					// A missing or too-short version string throws inside the try, and the bare
					// prefix is sent instead.
					json.Add("accessType", "HHD");
				}
			}
			else
			{
				// Without the driver file, the HHD type is still reported as "HHD"; every
				// other interwork type is sent under its own converted name.
				if (interworkType == Interwork.Models.InterworkType.HHD)
				{
					json.Add("accessType", "HHD");
				}
				else
				{
					json.Add("accessType", ConvertEnum(interworkType));
				}
			}

			json.Add("programName", programName);
			JArray accessPathCodeList = new JArray();
			// Only each path's Code goes to the server; an empty list still sends an empty array.
			foreach (var item in orderReceiptPathList)
			{
				accessPathCodeList.Add(item.Code);
			}

			json.Add("accessPathCodeList", accessPathCodeList);
			json.Add("serialData", v_SerialData.ToString());

			Post($"{ApiAddress}/pc/order/receipt", json);
		}

		public void RegisterYogiyoOrder(JArray yogiyoOrder)
		{
			// The array is posted exactly as received, without conversion.
			Post($"{ApiAddress}/pc/order/yogiyo", yogiyoOrder);
		}

		#endregion 영수증주문

		#region 정산내역 상세

		public ObservableCollection<SalesStatData> GetSalesStat(DateTime startDate, DateTime endDate, bool isIso)
		{
			ObservableCollection<SalesStatData> collections = new ObservableCollection<SalesStatData>();

			// isIso selects aggregateTimeType "iso", otherwise "tax"; only the date part of each
			// bound goes into the query.
			foreach (var item in Get($"{ApiAddress}/pc/stat/salesStat?searchStartDate={startDate:yyyy-MM-dd}&searchEndDate={endDate:yyyy-MM-dd}&aggregateTimeType={(isIso ? "iso" : "tax")}")["data"])
			{
				collections.Add(JTokenConverter<SalesStatData>.Convert(item));
			}

			return collections;
		}

		public ObservableCollection<DeliveryStatData> GetDeliveryStat(DateTime startDate, DateTime endDate, bool isIso)
		{
			ObservableCollection<DeliveryStatData> Collection = new ObservableCollection<DeliveryStatData>();

			foreach (var item in Get($"{ApiAddress}/pc/stat/deliveryStat?searchStartDate={startDate:yyyy-MM-dd}&searchEndDate={endDate:yyyy-MM-dd}&aggregateTimeType={(isIso ? "iso" : "tax")}")["data"])
			{
				Collection.Add(JTokenConverter<DeliveryStatData>.Convert(item));
			}

			return Collection;
		}

		public CashHistoryData GetCashHistory(DateTime startDate, DateTime endDate, string cashGubun = "")
		{
			CashHistoryData collection = JTokenConverter<CashHistoryData>.Convert(Get($"{ApiAddress}/pc/stat/cashHistory?searchStartDate={startDate:yyyy-MM-dd}&searchEndDate={endDate:yyyy-MM-dd}&cashGubun={cashGubun}")["data"]);
			// The converted history is replaced by a new collection ordered by CashSeq, highest
			// first.
			collection.CashHistory = new ObservableCollection<CashHistory>(collection.CashHistory.OrderByDescending(item => item.CashSeq).ToList());

			return collection;
		}

		public ObservableCollection<UnpayHistoryData> GetUnpayHistory()
		{
			ObservableCollection<UnpayHistoryData> Collection = new ObservableCollection<UnpayHistoryData>();

			foreach (var item in Get($"{ApiAddress}/pc/stat/unpayHistory")["data"])
			{
				Collection.Add(JTokenConverter<UnpayHistoryData>.Convert(item));
			}

			return Collection;
		}

		public ObservableCollection<IssueVatData> GetIssueVatData(DateTime dateTime)
		{
			ObservableCollection<IssueVatData> Collection = new ObservableCollection<IssueVatData>();

			// Only the year and month of the given date are sent; the day and time are ignored.
			foreach (var item in Get($"{ApiAddress}/pc/stat/issueVatHistory?searchYear={dateTime.Year}&searchMonth={dateTime.Month}")["data"])
			{
				Collection.Add(JTokenConverter<IssueVatData>.Convert(item));
			}

			return Collection;
		}

		public ObservableCollection<CardDepositHistoryData> GetCardDepositHistoryData(DateTime dateTime)
		{
			ObservableCollection<CardDepositHistoryData> Collection = new ObservableCollection<CardDepositHistoryData>();

			foreach (var item in Get($"{ApiAddress}/pc/stat/card-deposit-history?searchYear={dateTime.Year}&searchMonth={dateTime.Month}")["data"])
			{
				Collection.Add(JTokenConverter<CardDepositHistoryData>.Convert(item));
			}

			return Collection;
		}
		#endregion 정상내역 상세

		#region 공지사항

		public ObservableCollection<Notice> GetNoticeList(string noticeReadInfoFileName, int perPage = 0, int curPage = 0)
		{
			JObject request = new JObject();

			// Paging values of zero or less are left out of the request, so the defaults send no
			// paging parameters at all.
			if (0 < perPage)
				request.Add("perPage", perPage);

			if (0 < curPage)
				request.Add("curPage", curPage);

			ObservableCollection<Notice> collections = new ObservableCollection<Notice>();

			foreach (var item in Get($"{ApiAddress}/pc/common/notice", request)["data"])
			{
				collections.Add(JTokenConverter<Notice>.Convert(item));
			}

			// Read times are applied from the named file after the whole list is converted, so
			// every notice returned already carries them.
			SetNoticeListReadTime(noticeReadInfoFileName, collections);

			return collections;
		}

		public Notice GetNoticeDetail(Notice notice)
		{
			// The existing Notice is passed to the converter along with the detail data, keyed by
			// its NoticeSeq.
			return JTokenConverter<Notice>.Convert(Get($"{ApiAddress}/pc/common/notice/{notice.NoticeSeq}")["data"], notice);
		}

		#endregion 공지사항
	}
}
