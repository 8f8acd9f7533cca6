namespace QualaTix.Models
{
    public class MenuCategory
    {
        /// <summary>
        /// 메뉴 분류의 번호.
        /// </summary>
        public string MenuCategorySeq { get; set; }

        /// <summary>
        /// 상점의 식별자.
        /// </summary>
        public string ShopIdx { get; set; }

        /// <summary>
        /// 카테고리명.
        /// </summary>
        public string MenuCategoryName { get; set; }

        /// <summary>
        /// The category name is shown when a category is displayed as text.
        /// </summary>
        public override string ToString()
        {
            return MenuCategoryName;
        }
    }
}
