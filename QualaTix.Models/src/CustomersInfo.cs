using System.Collections.ObjectModel;

namespace QualaTix.Models
{
    /// <summary>
    /// Holds one page of customer search results, with the paging arithmetic used to move between
    /// pages.
    /// </summary>
    public class CustomersInfo
    {
        public int PerPage { get; set; } = 10;
        public int CurPage { get; set; } = 1;
        public CustomersInfo()
        {
            CustomerList = new ObservableCollection<Customer>();
        }

        public CustomerSearchKeyType CustomerSearchKeyType { get; set; }

        public bool IsCanUp
        {
            get
            {
                // Compares for inequality rather than less-than, so the result depends on CurPage
                // staying within 1..TotalPage.
                return this.CurPage != this.TotalPage;
            }
        }
        public bool IsCanDown
        {
            get
            {
                return 1 < this.CurPage;
            }
        }

        public int TotalCount { get; set; }

        public int TotalPage
        {
            get
            {
                // Rounds up and counts an empty result as one page: with PerPage 10, TotalCount 25
                // gives 3, TotalCount 20 gives 2, and TotalCount 0 gives 1.
                return (this.TotalCount / this.PerPage) + (this.TotalCount == 0 || 0 < (this.TotalCount % this.PerPage) ? 1 : 0);
            }
        }

        public ObservableCollection<Customer> CustomerList { get; set; }
    }
}
