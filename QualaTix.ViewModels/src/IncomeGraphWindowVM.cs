/*
 * Fetches income statistics for a chosen date range and turns them into four bar-chart series
 * collections plus one object of cost totals for a WPF window to bind to. The constructor and each
 * range button call SearchIncomeGraphData, which asks the core singleton for the data. It then
 * rebuilds the work-type, payment-type, order-route and delivery-charge series in place and copies
 * the matching totals into CostBindingText. Every bar comes from CreateColumnGrapchData as a
 * single-value column. A failed fetch is logged and leaves the previous charts and totals as they
 * were.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// The series collections are created on the first search and only cleared and refilled
    /// afterwards, so chart bindings keep the same instances after the first load.
    /// </summary>
    public class IncomeGraphWindowVM : BaseViewModel
    {
        CostBindingText _CostBindingText;
        /// <summary>
        /// Its properties raise no change events of their own, so SearchIncomeGraphData
        /// re-announces this property after mutating it.
        /// </summary>
        public CostBindingText CostBindingText
        {
            get { return _CostBindingText; }
            set { _CostBindingText = value; OnPropertyChanged("CostBindingText"); }
        }

        SeriesCollection _WorkTypeSeriesCollection;
        /// <summary>
        /// Bars by order work type, added left to right as delivery, takeout, self.
        /// </summary>
        public SeriesCollection WorkTypeSeriesCollection
        {
            get { return _WorkTypeSeriesCollection; }
            set { _WorkTypeSeriesCollection = value; OnPropertyChanged("WorkTypeSeriesCollection"); }
        }

        SeriesCollection _FoodPaymentTypeSeriesCollection;
        /// <summary>
        /// Bars by payment type, added as cash, card, advance.
        /// </summary>
        public SeriesCollection FoodPaymentTypeSeriesCollection
        {
            get { return _FoodPaymentTypeSeriesCollection; }
            set { _FoodPaymentTypeSeriesCollection = value; OnPropertyChanged("FoodPaymentTypeSeriesCollection"); }
        }

        SeriesCollection _RouteSeriesCollection;
        /// <summary>
        /// Bars by order route, where the third bar merges the SHOP and ADMIN entries.
        /// </summary>
        public SeriesCollection RouteSeriesCollection
        {
            get { return _RouteSeriesCollection; }
            set { _RouteSeriesCollection = value; OnPropertyChanged("RouteSeriesCollection"); }
        }

        SeriesCollection _DeliveryChargeSeriesCollection;
        /// <summary>
        /// Delivery-charge sums per route, labelled with a currency suffix instead of a count
        /// suffix.
        /// </summary>
        public SeriesCollection DeliveryChargeSeriesCollection
        {
            get { return _DeliveryChargeSeriesCollection; }
            set { _DeliveryChargeSeriesCollection = value; OnPropertyChanged("DeliveryChargeSeriesCollection"); }
        }

        /// <summary>
        /// Computed on every read, so a binding gets the clock at the time it reads, not when the
        /// window opened.
        /// </summary>
        public DateTime NowDate
        {
            get
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Loads today's figures at construction so the charts have data before any button is
        /// pressed.
        /// </summary>
        public IncomeGraphWindowVM()
        {
            this.SearchIncomeGraphData(DateTime.Now, DateTime.Now);
        }

        /// <summary>
        /// Both ends of each range carry the current time of day, so the width is counted in whole
        /// days: Week runs from today minus 6 through today, seven days, and Month covers 30 days.
        /// An unrecognised tag runs only the base action.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            if (obj == "ToDay")
            {
                this.SearchIncomeGraphData(DateTime.Now, DateTime.Now);
            }
            else if (obj == "Yesterday")
            {
                this.SearchIncomeGraphData(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-1));
            }
            else if (obj == "Week")
            {
                this.SearchIncomeGraphData(DateTime.Now.AddDays(-6), DateTime.Now);
            }
            else if (obj == "Month")
            {
                this.SearchIncomeGraphData(DateTime.Now.AddDays(-29), DateTime.Now);
            }
        }

        /// <summary>
        /// Fetches first, then rebuilds the four chart groups in a fixed order, overwriting the
        /// same CostBindingText fields each time.
        /// </summary>
        private void SearchIncomeGraphData(DateTime startDate, DateTime endDate)
        {
            try
            {
                IncomeGraphDatas incomeGraphDatas = null;
                // On a fetch failure this returns before anything is cleared, so the window keeps
                // showing the last successful result.
                try
                {
                    incomeGraphDatas = BrideVexCore.Instance.GetIncomeGraphData(startDate, endDate, Properties.Settings.Default.IsStatisticsIso);
                }
                catch(RestApiException rae)
                {
                    Logger.Error("매출 그래프 확대 보기 데이터를 조회 오류 Code : {0}, Message : {1}", rae.Code, rae.Message);
                    return;
                }
                catch(Exception e)
                {
                    Logger.Error("매출 그래프 확대 보기 데이터를 조회 오류 Message : {0}", e.ToString());
                    return;
                }
                // Created once and then mutated in place on later searches.
                if(CostBindingText == null)
                {
                    CostBindingText = new CostBindingText();
                }

                // Categories are matched by upper-casing CriteriaType, so case differences in the
                // response don't matter, and the first match wins if one repeats. Each lookup
                // expects its category to be present; if one is absent, reading its fields throws,
                // the outer catch logs it, and groups already rebuilt stay rebuilt.
                IncomeGraphData delivery = incomeGraphDatas.OrderWorkType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "DELIVERY");
                IncomeGraphData self = incomeGraphDatas.OrderWorkType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "SELF");
                IncomeGraphData takeout = incomeGraphDatas.OrderWorkType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "TAKEOUT");
                // Clearing rather than replacing keeps the chart bound to the same collection;
                // only the first search raises a property change here.
                if(WorkTypeSeriesCollection == null)
                {
                    WorkTypeSeriesCollection = new SeriesCollection();
                }
                else
                {
                    WorkTypeSeriesCollection.Clear();
                }
                // The three colours are reused in the same slot order by every chart. Bars show
                // TotalCallCount, while the text totals below take TotalOrderFoodCost.
                WorkTypeSeriesCollection.Add(this.CreateColumnGrapchData(delivery.CriteriaTypeName, delivery.TotalCallCount, "#77cad2"));
                WorkTypeSeriesCollection.Add(this.CreateColumnGrapchData(takeout.CriteriaTypeName, takeout.TotalCallCount, "#b2b2b2"));
                WorkTypeSeriesCollection.Add(this.CreateColumnGrapchData(self.CriteriaTypeName, self.TotalCallCount, "#abdee2"));
                CostBindingText.DeliveryCost = delivery.TotalOrderFoodCost;
                CostBindingText.SelfCost = self.TotalOrderFoodCost;
                CostBindingText.TakeoutCost = takeout.TotalOrderFoodCost;

                IncomeGraphData advance = incomeGraphDatas.OrderFoodPaymentType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "ADVANCE");
                IncomeGraphData card = incomeGraphDatas.OrderFoodPaymentType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "CARD");
                IncomeGraphData cash = incomeGraphDatas.OrderFoodPaymentType.FirstOrDefault(item => item.CriteriaType.ToUpper() == "CASH");
                if (FoodPaymentTypeSeriesCollection == null)
                {
                    FoodPaymentTypeSeriesCollection = new SeriesCollection();
                }
                else
                {
                    FoodPaymentTypeSeriesCollection.Clear();
                }
                // Bar order here is cash, card, advance, not the order the lookups were made in.
                FoodPaymentTypeSeriesCollection.Add(this.CreateColumnGrapchData(cash.CriteriaTypeName, cash.TotalCallCount, "#77cad2"));
                FoodPaymentTypeSeriesCollection.Add(this.CreateColumnGrapchData(card.CriteriaTypeName, card.TotalCallCount, "#b2b2b2"));
                FoodPaymentTypeSeriesCollection.Add(this.CreateColumnGrapchData(advance.CriteriaTypeName, advance.TotalCallCount, "#abdee2"));
                CostBindingText.AdvanceCost = advance.TotalOrderFoodCost;
                CostBindingText.CardCost = card.TotalOrderFoodCost;
                CostBindingText.CashCost = cash.TotalOrderFoodCost;

                IncomeGraphData baemin = incomeGraphDatas.OrderRoute.FirstOrDefault(item => item.CriteriaType.ToUpper() == "BAEMIN");
                IncomeGraphData yogiyo = incomeGraphDatas.OrderRoute.FirstOrDefault(item => item.CriteriaType.ToUpper() == "YOGIYO");
                IncomeGraphData shop = incomeGraphDatas.OrderRoute.FirstOrDefault(item => item.CriteriaType.ToUpper() == "SHOP");
                IncomeGraphData admin = incomeGraphDatas.OrderRoute.FirstOrDefault(item => item.CriteriaType.ToUpper() == "ADMIN");
                if (RouteSeriesCollection == null)
                {
                    RouteSeriesCollection = new SeriesCollection();
                }
                else
                {
                    RouteSeriesCollection.Clear();
                }
                RouteSeriesCollection.Add(this.CreateColumnGrapchData(baemin.CriteriaTypeName, baemin.TotalCallCount, "#77cad2"));
                RouteSeriesCollection.Add(this.CreateColumnGrapchData(yogiyo.CriteriaTypeName, yogiyo.TotalCallCount, "#b2b2b2"));
                // SHOP and ADMIN are shown as one bar under SHOP's name; for example 12 shop calls
                // and 3 admin calls give a bar of 15.
                RouteSeriesCollection.Add(this.CreateColumnGrapchData(shop.CriteriaTypeName, shop.TotalCallCount + admin.TotalCallCount, "#abdee2"));
                CostBindingText.BaeminCost = baemin.TotalOrderFoodCost;
                CostBindingText.YogiyoCost = yogiyo.TotalOrderFoodCost;
                CostBindingText.ShopCost = shop.TotalOrderFoodCost + admin.TotalOrderFoodCost;

                IncomeGraphData shopDelivery = incomeGraphDatas.OrderDelivery.FirstOrDefault(item => item.CriteriaType.ToUpper() == "SHOP");
                IncomeGraphData adminDelivery = incomeGraphDatas.OrderDelivery.FirstOrDefault(item => item.CriteriaType.ToUpper() == "ADMIN");
                IncomeGraphData baeminDelivery = incomeGraphDatas.OrderDelivery.FirstOrDefault(item => item.CriteriaType.ToUpper() == "BAEMIN");
                IncomeGraphData yogiyoDelivery = incomeGraphDatas.OrderDelivery.FirstOrDefault(item => item.CriteriaType.ToUpper() == "YOGIYO");

                if (DeliveryChargeSeriesCollection == null)
                {
                    DeliveryChargeSeriesCollection = new SeriesCollection();
                }
                else
                {
                    DeliveryChargeSeriesCollection.Clear();
                }
                // This group charts TotalDeliveryCost instead of call counts and passes a currency
                // suffix for the labels.
                DeliveryChargeSeriesCollection.Add(this.CreateColumnGrapchData(baeminDelivery.CriteriaTypeName, baeminDelivery.TotalDeliveryCost, "#77cad2", "원"));
                DeliveryChargeSeriesCollection.Add(this.CreateColumnGrapchData(yogiyoDelivery.CriteriaTypeName, yogiyoDelivery.TotalDeliveryCost, "#b2b2b2", "원"));
                DeliveryChargeSeriesCollection.Add(this.CreateColumnGrapchData(shopDelivery.CriteriaTypeName, shopDelivery.TotalDeliveryCost + adminDelivery.TotalDeliveryCost, "#abdee2", "원"));
                // Uses the same SHOP plus ADMIN sum as the third bar so the text matches the
                // chart.
                CostBindingText.ShopDeliveryCharge = shopDelivery.TotalDeliveryCost + adminDelivery.TotalDeliveryCost;
                CostBindingText.BaeminDeliveryCharge = baeminDelivery.TotalDeliveryCost;
                CostBindingText.YogiyoDeliveryCharge = yogiyoDelivery.TotalDeliveryCost;
                // The setter fires only on assignment, so this call is needed for bindings to pick
                // up the changed fields of the existing object.
                this.OnPropertyChanged("CostBindingText");
            }
            catch (RestApiException rae)
            {
                Logger.Error("매출통계 조회 오류 : Code : {0}, Message : {1}", rae.Code, rae.Message);
            }
            catch (Exception e)
            {
                Logger.Error("매출통계 조회 오류 : {0}", e.ToString());
            }
        }

        /// <summary>
        /// Builds a column holding one value; the infinite MaxColumnWidth lets it fill its slot
        /// apart from the 20-unit padding, and the colour string is parsed as a hex colour.
        /// </summary>
        private ColumnSeries CreateColumnGrapchData(string title, int value, string color, string labelPoint = null)
        {
            ColumnSeries columnSeries = new ColumnSeries
            {
                Title = title,
                Values = new ChartValues<int> { value },
                MaxColumnWidth = Double.PositiveInfinity,
                ColumnPadding = 20,
                Fill = new System.Windows.Media.SolidColorBrush
                {
                    Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color)
                },
                FontSize = 14,
                DataLabels = true,
                LabelPoint = point =>
                {
                    // Shows Y followed by the given suffix, or the count suffix when none is
                    // passed; for example 15 becomes "15건", and the delivery charts pass "원".
                    return point.Y.ToString() + (labelPoint ?? "건");
                },
            };
            return columnSeries;
        }
    }

    /// <summary>
    /// Plain set of totals filled by SearchIncomeGraphData; the view model re-raises its own
    /// property to refresh the bindings.
    /// </summary>
    public class CostBindingText
    {
        public int DeliveryCost { get; set; }
        public int SelfCost { get; set; }
        public int TakeoutCost { get; set; }
        public int AdvanceCost { get; set; }
        public int CardCost { get; set; }
        public int CashCost { get; set; }
        public int BaeminCost { get; set; }
        public int YogiyoCost { get; set; }
        public int ShopCost { get; set; }
        public int BaeminDeliveryCharge { get; set; }
        public int YogiyoDeliveryCharge { get; set; }
        public int ShopDeliveryCharge { get; set; }
    }
}
