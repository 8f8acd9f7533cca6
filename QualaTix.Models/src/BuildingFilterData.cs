namespace QualaTix.Models
{
    /// <summary>
    /// 조회할 건물에 대한 데이터
    /// </summary>
    public class BuildingFilterData
    {
        /// <summary>
        /// 건물명
        /// </summary>
        public string FilterName { get; set; }
    }
}
