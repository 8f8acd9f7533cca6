/*
 * Shop app core calls a REST API at ApiAddress through Get and Post to upload a log file, build
 * order menu JSON, fetch income statistics and today's totals, and load the day's order list and
 * one order's details. It also checks for unpaid cash, turns enum names into upper snake case, and
 * resets the Windows clock from an internet time source when it has drifted more than five
 * minutes. GetOrderList replaces the shared OrderList property with a newest-first collection. The
 * log upload and clock sync catch and log their own errors, while the income and order queries
 * catch nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using QualaTix.Common;
using QualaTix.Models;
using static QualaTix.Common.Constants;

namespace QualaTix.Core
{
	/// <summary>
	/// Description : 매장앱 Core 
	/// </summary>
	public partial class BrideVexCore : NotifyPropertyChanged
    {
		#region Log

		/// <summary>
		/// 로그 파일 업로드 요청
		/// </summary>
		public void UploadLogFile(FileInfo fileInfo, DateTime logDate, string macAddress)
		{
			// The request body holds the FileInfo itself under "file" and the log date as an
			// eight-digit yyyyMMdd string, and Post sends them together.
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("file", fileInfo);
			dic.Add("date", logDate.ToString("yyyyMMdd"));
			dic.Add("macAddress", macAddress);
			try
			{
				// The size is logged in KB with one decimal, so a 1536-byte file shows as 1.5KB.
				Logger.Info("{0}, {1:yyyy-MM-dd}, {2:0.0}KB", fileInfo.Name, logDate, fileInfo.Length / 1024d);
				Post(string.Format("{0}/pc/shop/log", ApiAddress), dic);
			}
			catch (RestApiException ex)
			{
				// Both catch blocks only log, so a failed upload never reaches the caller; a
				// RestApiException also carries the server's error code.
				Logger.Error("{0} 로그 업로드 실패! Code : {1}, Message : {2}", fileInfo.Name, ex.Code, ex.Message);
			}
			catch (Exception ex)
			{
				Logger.Error("{0} 로그 업로드 실패! Message : {1}, {2}", fileInfo.Name, ex.Message, ex);
			}
		} //UploadLogFile

		#endregion //Log

		#region Common

		/// <summary>
		/// Adds one "orderMenu" array to requestJson with one object per menu, and service items
		/// are sent as "Y" or "N". An empty OrderMenu gives an empty array, and JObject.Add throws
		/// if requestJson already has an "orderMenu" key.
		/// </summary>
		private void AddMenuInfoJson(OrderInfo orderInfo, Newtonsoft.Json.Linq.JObject requestJson)
		{
			var orderMenuArray = new Newtonsoft.Json.Linq.JArray();
			foreach (var menu in orderInfo.OrderMenu)
			{
				var menuJson = new Newtonsoft.Json.Linq.JObject();
				menuJson.Add("discount", menu.Discount);
				menuJson.Add("isService", menu.IsService ? "Y" : "N");
				menuJson.Add("menuCount", menu.MenuCount);
				menuJson.Add("menuName", menu.MenuName);
				menuJson.Add("menuPrice", menu.MenuPrice);
				// "selectedMenuOption" is written only when the menu has at least one option, so a
				// null or empty list leaves the key out instead of sending an empty array.
				if (null != menu.SelectedMenuOption && 0 < menu.SelectedMenuOption.Count)
				{
					var selectedMenuOptionArray = new Newtonsoft.Json.Linq.JArray();
					foreach (MenuOption selectedMenuOption in menu.SelectedMenuOption)
					{
						var selectedMenuOptionJson = new Newtonsoft.Json.Linq.JObject();
						selectedMenuOptionJson.Add("menuOptionName", selectedMenuOption.MenuOptionName);
						selectedMenuOptionJson.Add("menuOptionPrice", selectedMenuOption.MenuOptionPrice);

						selectedMenuOptionArray.Add(selectedMenuOptionJson);
					}
					menuJson.Add("selectedMenuOption", selectedMenuOptionArray);
				}
				orderMenuArray.Add(menuJson);
			}
			requestJson.Add("orderMenu", orderMenuArray);
		} //AddMenuInfoJson

		/// <summary>
		/// 미결제 결제 확인
		/// </summary>
		public bool CheckExistUnpayCash()
		{
			// Only a positive UnpayCash raises OnRequestShowUnpayCashMeaage and returns true; zero
			// or a negative value returns false and raises nothing.
			if (0 < ShopInfo.UnpayCash)
			{
				OnRequestShowUnpayCashMeaage?.Invoke(this, null);
				return true;
			}
			return false;
		} //CheckExistUnpayCash

		/// <summary>
		/// Enum을 string으로 변경
		/// </summary>
		/// <param name="enumValue">값</param>
		/// <returns>변경 후 문자열</returns>
		public static string ConvertEnum<T>(T enumValue)
			where T : Enum
		{
			string value = enumValue.ToString();
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				char item = value[i];
				if (char.IsUpper(item))
				{
					// An underscore goes before an uppercase letter only once the builder holds
					// more than one character, so "OrderWorkType" becomes "ORDER_WORK_TYPE", but a
					// capital in second place gets none: "ABC" becomes "AB_C".
					if(1 < sb.Length)
						sb.Append("_" + item.ToString().ToUpper());
					else
						sb.Append(item.ToString().ToUpper());
				} 
				else
					sb.Append(item.ToString().ToUpper());
			}
			return sb.ToString();
		}

		/// <summary>
		/// 시간 확인 후 동기화
		/// </summary>
		public void UpdateLocalTime()
		{
			bool result = false;
			DateTime InternetDatetime = default(DateTime);
			try
			{
				// The first source is the daytime service on port 13; the 17 characters from index
				// 7 of its reply are parsed as yy-MM-dd HH:mm:ss in UTC.
				using (TcpClient client = new TcpClient("time.nist.gov", 13))
				using (StreamReader reader = new StreamReader(client.GetStream()))
				{
					InternetDatetime = DateTime.ParseExact(reader.ReadToEnd().Substring(7, 17), "yy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal);
				}
				Logger.Debug("time.nist.gov DateTime : {0}", InternetDatetime);
				result = true;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
			}
			// The HTTP Date header from google.com is tried only when the daytime query threw.
			if (!result)
			{
				try
				{
					WebRequest request = WebRequest.Create("http://www.google.com");
					WebResponse response = request.GetResponse();
					InternetDatetime = DateTime.ParseExact(response.Headers["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal);
					response.Close();
					Logger.Debug("http://www.google.com DateTime : {0}", InternetDatetime);
					result = true;
				}
				catch(Exception ex)
				{
					Logger.Debug(ex.ToString());
				}
			}
			if (result)
			{
				// The clock is set only when a real value was parsed (year above 1) and it differs
				// from DateTime.Now by more than five minutes either way, so a local 10:00 against
				// an internet 10:04 changes nothing, while 10:06 sets the clock.
				if (1 < InternetDatetime.Year && (InternetDatetime < DateTime.Now.AddMinutes(-5) || DateTime.Now.AddMinutes(5) < InternetDatetime))
				{
					try
					{
						// SetSystemTime expects UTC, while the parsed value is local, so it is
						// converted back to UTC in whatever zone this machine is set to.
						// Milliseconds stay zero.
						InternetDatetime = InternetDatetime.ToUniversalTime();
						SYSTEMTIME st = new SYSTEMTIME();
						st.wYear = (short)InternetDatetime.Year;
						st.wMonth = (short)InternetDatetime.Month;
						st.wDay = (short)InternetDatetime.Day;
						st.wHour = (short)InternetDatetime.Hour;
						st.wMinute = (short)InternetDatetime.Minute;
						st.wSecond = (short)InternetDatetime.Second;
						SetSystemTime(ref st);
					}
					catch (Exception ex)
					{
						// A failure to set the clock is logged as a warning and does not reach the
						// caller.
						Logger.Warning(ex.ToString());
					}
				}
			}
		} //UpdateLocalTime

		#endregion //Common

		#region Income

		/// <summary>
		/// 매출 통계 조회
		/// </summary>
		public IncomeGraphDatas GetIncomeGraphData(DateTime startDate, DateTime endDate, bool isIso)
		{
			// The date range and the iso or tax aggregation type go to Get as JSON; isIso picks
			// "iso", otherwise "tax".
			IncomeGraphDatas incomeGraphDatas = new IncomeGraphDatas();
			Newtonsoft.Json.Linq.JObject requestJson = new Newtonsoft.Json.Linq.JObject();
			requestJson.Add("searchStartDate", startDate.ToString("yyyy-MM-dd"));
			requestJson.Add("searchEndDate", endDate.ToString("yyyy-MM-dd"));
			requestJson.Add("aggregateTimeType", isIso ? "iso" : "tax");
			Newtonsoft.Json.Linq.JObject result = Get(string.Format("{0}/pc/order/incomeGraph", ApiAddress), requestJson);
			var incomeGraphDataArray = result["data"];
			foreach (var incomeGraphData in incomeGraphDataArray)
			{
				// Each child of "data" is a property whose Path ends in its name, so
				// "data.orderWorkType" yields "ORDERWORKTYPE"; that upper-cased name chooses which
				// list in incomeGraphDatas is filled, and unknown names are skipped.
				var path = incomeGraphData.Path.Substring(incomeGraphData.Path.LastIndexOf(".") + 1).ToUpper();
				if (path == "ORDERWORKTYPE")
				{
					// First is the property's value, and each of its child tokens becomes one
					// IncomeGraphData in the chosen list.
					var tokens = incomeGraphData.First.ToArray();
					for (int i = 0; i < tokens.Length; i++)
					{
						var item = tokens[i];
						incomeGraphDatas.OrderWorkType.Add(JTokenConverter<IncomeGraphData>.Convert(item));
					}
				}
				else if (path == "ORDERDELIVERY")
				{
					var tokens = incomeGraphData.First.ToArray();
					for (int i = 0; i < tokens.Length; i++)
					{
						var item = tokens[i];
						incomeGraphDatas.OrderDelivery.Add(JTokenConverter<IncomeGraphData>.Convert(item));
					}
				}
				else if (path == "ORDERFOODPAYMENTTYPE")
				{
					var tokens = incomeGraphData.First.ToArray();
					for (int i = 0; i < tokens.Length; i++)
					{
						var item = tokens[i];
						incomeGraphDatas.OrderFoodPaymentType.Add(JTokenConverter<IncomeGraphData>.Convert(item));
					}
				}
				else if (path == "ORDERROUTE")
				{
					var tokens = incomeGraphData.First.ToArray();
					for (int i = 0; i < tokens.Length; i++)
					{
						var item = tokens[i];
						incomeGraphDatas.OrderRoute.Add(JTokenConverter<IncomeGraphData>.Convert(item));
					}
				}
			}
			return incomeGraphDatas;
		} //GetIncomeGraphData

		/// <summary>
		/// 상단 오늘 금일 발생 배달 통계
		/// </summary>
		public TodayTotalOrder GetTodayTotalOrderInfo(bool isIso)
		{
			// This endpoint takes the aggregation type in the query string, with the same iso or
			// tax choice as GetIncomeGraphData.
			Newtonsoft.Json.Linq.JObject result = Get(string.Format("{0}/pc/order/incomeGraph/today?aggregateTimeType={1}", ApiAddress, isIso ? "iso" : "tax"), null);
			return JTokenConverter<TodayTotalOrder>.Convert(result["data"]);
		} //GetTodayTotalOrderInfo

		#endregion //Income

		#region Order

		/// <summary>
		/// 당일 주문 내역을 조회 요청
		/// </summary>
		/// <returns>당일 주문 내역</returns>
		public ObservableCollection<OrderInfo> GetOrderList()
		{
			Newtonsoft.Json.Linq.JObject result = Get(ApiAddress + "/pc/order/list", null);

			ObservableCollection<OrderInfo> items = new ObservableCollection<OrderInfo>();
			foreach (var data in result["data"])
			{
				items.Add(JTokenConverter<OrderInfo>.Convert(data));
			}
			// The converted orders are sorted newest first by OrderRegDatetime into a new
			// collection assigned to OrderList, so the property is replaced rather than changed in
			// place.
			OrderList = new ObservableCollection<OrderInfo>(items.OrderByDescending(item => item.OrderRegDatetime).ToList());
			return OrderList;
		} //GetOrderList

		/// <summary>
		/// 주문 상세 내역 조회
		/// </summary>
		/// <param name="orderInfo">주문 데이터</param>
		/// <returns>상세 내역이 채워진 주문 데이터</returns>
		public OrderInfo GetOrderDetail(OrderInfo orderInfo)
		{
			// The URI is built from OrderIdx, so the passed order must already carry its index
			// from the list query.
			string uri = string.Format("/pc/order/{0}", orderInfo.OrderIdx); 
			Newtonsoft.Json.Linq.JObject result = Get(ApiAddress + uri, null);

			// The existing orderInfo is passed to JTokenConverter along with the detail data, and
			// the returned object is what gets extended and returned.
			orderInfo = JTokenConverter<OrderInfo>.Convert(result["data"], orderInfo);
			// A "배달 지원금" row is appended when the shop support fund is positive, and a "부가세" row
			// only when the shop does not display VAT separately and VAT is positive.
			if (0 < orderInfo.OrderShopSupportFund)
				orderInfo.OrderDeliveryChargeDetail.Add(new OrderDeliveryChargeDetail() { DeliveryFieldName = "배달 지원금", DeliveryCharge = orderInfo.OrderShopSupportFund });
			if (!ShopInfo.Authorities.ManageVatSeparateDisplayYn && 0 < orderInfo.OrderVat) 
				orderInfo.OrderDeliveryChargeDetail.Add(new OrderDeliveryChargeDetail() { DeliveryFieldName = "부가세", DeliveryCharge = orderInfo.OrderVat });

			return orderInfo;
		} //GetOrderDetail


        #endregion //Order
    } //BrideVexCore
} //QualaTix.Core
