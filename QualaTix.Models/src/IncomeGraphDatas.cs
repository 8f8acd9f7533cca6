/*
 * Groups income chart rows into four collections, one for each way of breaking orders down. Each
 * IncomeGraphData row carries a criteria code and name with its summed food cost, call count and
 * delivery cost.
 */
using System.Collections.ObjectModel;

namespace QualaTix.Models
{
    public class IncomeGraphDatas
    {
        /// <summary>
        /// Every collection starts empty, so rows can be added without null checks.
        /// </summary>
        public IncomeGraphDatas()
        {
            this.OrderWorkType = new ObservableCollection<IncomeGraphData>();
            this.OrderFoodPaymentType = new ObservableCollection<IncomeGraphData>();
            this.OrderRoute = new ObservableCollection<IncomeGraphData>();
            this.OrderDelivery = new ObservableCollection<IncomeGraphData>();
        }

        public ObservableCollection<IncomeGraphData> OrderWorkType { get; set; }
        public ObservableCollection<IncomeGraphData> OrderFoodPaymentType { get; set; }
        public ObservableCollection<IncomeGraphData> OrderRoute { get; set; }
        public ObservableCollection<IncomeGraphData> OrderDelivery { get; set; }
    }

    public class IncomeGraphData
    {
        public string CriteriaType { get; set; }
        public string CriteriaTypeName { get; set; }
        public int TotalOrderFoodCost { get; set; }
        public int TotalCallCount { get; set; }
        public int TotalDeliveryCost { get; set; }
    }
}
