namespace QualaTix.Models
{
    /// <summary>
    /// 카드 충전시 필요한 Info
    /// </summary>
    public class CardDepositInfo : NotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// 만료월
        /// </summary>
        private int? _expireMonth, _expireYear;

        /// <summary>
        /// 카드1 부분
        /// </summary>
        private string _cardNo01 = string.Empty;

        /// <summary>
        /// 카드2 부분
        /// </summary>
        private string _cardNo02 = string.Empty;

        /// <summary>
        /// 카드3 부분
        /// </summary>
        private string _cardNo03 = string.Empty;

        /// <summary>
        /// 카드4 부분
        /// </summary>
        private string _cardNo04 = string.Empty;

        /// <summary>
        /// 카드의 생일
        /// </summary>
        private string _birthday = string.Empty;

        /// <summary>
        /// 유저 이름
        /// </summary>
        private string _userName;
        #endregion

        #region Public Properties

        /// <summary>
        /// 카드번호
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 만료 년도
        /// </summary>
        public int? ExpireYear { get { return _expireYear; } set { _expireYear = value; OnPropertyChanged(nameof(ExpireYear)); } }

        /// <summary>
        /// 만료 월
        /// </summary>
        public int? ExpireMonth { get { return _expireMonth; } set { _expireMonth = value; OnPropertyChanged(nameof(ExpireMonth)); } }

        /// <summary>
        /// 카드의 비밀번호
        /// </summary>
        public string CardPw { get; set; }

        /// <summary>
        /// 카드의 생일 또는 카드 주인의 사업자 번호
        /// </summary>
        public string Birthday
        { get { return _birthday; } set { _birthday = value ?? string.Empty; OnPropertyChanged(nameof(Birthday)); } }

        /// <summary>
        /// 카드의 유저명
        /// </summary>
        public string UserName { get { return _userName; } set { _userName = value; OnPropertyChanged(nameof(UserName)); } }

        /// <summary>
        /// 유저의 전화번호
        /// </summary>
        public string MobileNumber { get; set; }

        /// <summary>
        /// 유저의 이메일
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// 충전할 금액
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// 카드 할부 개월 수
        /// </summary>
        public int Quota { get; set; }

        /// <summary>
        /// 카드 번호 01
        /// </summary>
        public string CardNo01
        { get { return _cardNo01; } set { _cardNo01 = value ?? string.Empty; OnPropertyChanged(nameof(CardNo01)); } }

        /// <summary>
        /// 카드 번호 02
        /// </summary>
        public string CardNo02
        { get { return _cardNo02; } set { _cardNo02 = value ?? string.Empty; OnPropertyChanged(nameof(CardNo02)); } }

        /// <summary>
        /// 카드 번호 03
        /// </summary>
        public string CardNo03
        { get { return _cardNo03; } set { _cardNo03 = value ?? string.Empty; OnPropertyChanged(nameof(CardNo03)); } }
        /// <summary>
        /// 카드 번호 04
        /// </summary>
        public string CardNo04
        { get { return _cardNo04; } set { _cardNo04 = value ?? string.Empty; OnPropertyChanged(nameof(CardNo04)); } }
        #endregion
    }
}
