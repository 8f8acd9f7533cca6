/*
 * Drives a window where the user charges an amount by card. It holds the card details, a charge
 * amount capped by a limit fetched once at construction, an installment choice, and three terms
 * agreements mirrored by an "agree all" flag. Button commands arrive through ButtonAction. They
 * change the amount, open a terms viewer that loads numbered JPG pages from a local folder, or
 * record agreements. StartPayment checks every field in a fixed order before sending the deposit
 * through BrideVexCore and opening the result window. IsCardChargeEnabled is computed on read, so
 * each input that affects it raises a change notification for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class CashChargeMethodCardWindowVM : BaseViewModel
    {
        /// <summary>
        /// Filled from the shop logo info in the constructor; OpenTerms refuses to continue when it
        /// is blank and also builds the terms folder name from it.
        /// </summary>
        private string PlanetIdx { get; set; }

        private bool _IsShowBirthdayWarning;
        private int _CardChargeAmount = 0;
        private int _SelectedInstallmentIndex = 0;

        /// <summary>
        /// Created at field initialization so the constructor can subscribe to it and prefill the
        /// shop contact fields before any setter runs.
        /// </summary>
        private CardDepositInfo _CardDepositInfo = new CardDepositInfo();

        private string _InputCardPassword;
        private string _AvailableAmountMessage;

        private string _ErrorMessage;

        private bool _IsAgreeAll;
        private bool _IsAgreeService;
        private bool _IsAgreeFinance;
        private bool _IsAgreePrivacy;

        private bool _isShowTermsPopup;
        private string _termsTitle;
        /// <summary>
        /// Set only after a terms folder loads successfully, so AgreeCurrentTerms marks the terms
        /// that were actually shown; it stays null until the first successful open.
        /// </summary>
        private string _currentTermsType;

        // 늘 = CardDepositCheck 의 결과를 저장하는 공간
        private CardDepositResponse _cardDepositCheckInfo;

        /// <summary>
        /// Has no backing field and is recalculated on every read, so it stays current only because
        /// the amount, password, agreement and CardDepositInfo setters, and every CardDepositInfo
        /// property change, raise a notification for it.
        /// </summary>
        public bool IsCardChargeEnabled
        {
            get
            {
                if (CardChargeAmount <= 0)
                {
                    return false;
                }

                if (IsAgreeService == false
                    || IsAgreeFinance == false
                    || IsAgreePrivacy == false)
                {
                    return false;
                }

                // Each of the four card number groups must be exactly four characters; a group of
                // three or five disables the button.
                if (CardDepositInfo.CardNo01.Length != 4)
                {
                    return false;
                }

                if (CardDepositInfo.CardNo02.Length != 4)
                {
                    return false;
                }

                if (CardDepositInfo.CardNo03.Length != 4)
                {
                    return false;
                }

                if (CardDepositInfo.CardNo04.Length != 4)
                {
                    return false;
                }

                int minMonth = 1;
                int maxMonth = 12;

                // The nullable month must lie in 1 to 12, so a month of 0 or 13 disables the
                // button.
                if (CardDepositInfo.ExpireMonth == null
                    || CardDepositInfo.ExpireMonth < minMonth
                    || CardDepositInfo.ExpireMonth > maxMonth)
                {
                    return false;
                }

                if (CardDepositInfo.ExpireYear == null
                    || CardDepositInfo.ExpireYear <= 0)
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(CardDepositInfo.UserName))
                {
                    return false;
                }

                // A null password yields null, which is not equal to 2, so a missing password
                // disables the button the same way a one-character one does.
                if (InputCardPassword?.Length != 2)
                {
                    return false;
                }

                // Only a birthday of exactly 6 or 10 characters is accepted; any other length,
                // such as 8, disables the button.
                if (false == (CardDepositInfo.Birthday.Length == 10
                            || CardDepositInfo.Birthday.Length == 6))
                {
                    return false;
                }

                return IsAgreePrivacy;
            }
        }

        public ObservableCollection<BitmapImage> PdfPages
        {
            get
            {
                return _pdfPages;
            }
            set
            {
                _pdfPages = value;
                OnPropertyChanged(nameof(PdfPages));
            }
        }

        public bool IsShowTermsPopup
        {
            get
            {
                return _isShowTermsPopup;
            }
            set
            {
                _isShowTermsPopup = value;
                OnPropertyChanged(nameof(IsShowTermsPopup));
            }
        }

        public string TermsTitle
        {
            get
            {
                return _termsTitle;
            }
            set
            {
                _termsTitle = value;
                OnPropertyChanged(nameof(TermsTitle));
            }
        }

        public bool IsAgreeAll
        {
            get
            {
                return _IsAgreeAll;
            }
            set
            {
                // Returning early on an unchanged value prevents redundant notifications.
                if (_IsAgreeAll == value)
                {
                    return;
                }

                _IsAgreeAll = value;

                // Writes the three backing fields directly. Going through their setters would let
                // UpdateAgreeAll recompute "agree all" from a half-updated state. For example,
                // setting true would flip it back to false after the first setter, because the
                // other two flags were still false.
                _IsAgreeService = value;
                _IsAgreeFinance = value;
                _IsAgreePrivacy = value;

                OnPropertyChanged(nameof(IsAgreeAll));
                OnPropertyChanged(nameof(IsAgreeService));
                OnPropertyChanged(nameof(IsAgreeFinance));
                OnPropertyChanged(nameof(IsAgreePrivacy));
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        public bool IsAgreeService
        {
            get
            {
                return _IsAgreeService;
            }
            set
            {
                if (_IsAgreeService == value)
                {
                    return;
                }

                _IsAgreeService = value;

                OnPropertyChanged(nameof(IsAgreeService));

                // Recomputes "agree all" from the three flags, so checking the last remaining box
                // also checks it, and unchecking any one clears it.
                UpdateAgreeAll();
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        public bool IsAgreeFinance
        {
            get
            {
                return _IsAgreeFinance;
            }
            set
            {
                if (_IsAgreeFinance == value)
                {
                    return;
                }

                _IsAgreeFinance = value;

                OnPropertyChanged(nameof(IsAgreeFinance));

                UpdateAgreeAll();
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        public bool IsAgreePrivacy
        {
            get
            {
                return _IsAgreePrivacy;
            }
            set
            {
                if (_IsAgreePrivacy == value)
                {
                    return;
                }

                _IsAgreePrivacy = value;

                OnPropertyChanged(nameof(IsAgreePrivacy));

                UpdateAgreeAll();
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        /// <summary>
        /// Writes only the _IsAgreeAll field, not the property, so clearing "agree all" here does
        /// not cascade and uncheck the other two agreements.
        /// </summary>
        private void UpdateAgreeAll()
        {
            bool allChecked =
                _IsAgreeService &&
                _IsAgreeFinance &&
                _IsAgreePrivacy;

            if (_IsAgreeAll != allChecked)
            {
                _IsAgreeAll = allChecked;
                OnPropertyChanged(nameof(IsAgreeAll));
            }
        }

        public bool IsShowBirthdayWarning
        {
            get
            {
                return _IsShowBirthdayWarning;
            }
            set
            {
                _IsShowBirthdayWarning = value;
                OnPropertyChanged(nameof(IsShowBirthdayWarning));
            }
        }

        public int CardChargeAmount
        {
            get
            {
                return _CardChargeAmount;
            }
            set
            {
                // Values above the available amount are clamped to it and a message is shown. For
                // example, with 30,000 available, a request of 50,000 stores 30,000. An in-range
                // value clears the message.
                if (_cardDepositCheckInfo.AvailableAmount < value)
                {
                    _CardChargeAmount = _cardDepositCheckInfo.AvailableAmount;
                    // The amount is formatted with N0, so 30000 is shown as 30,000 in the message.
                    AvailableAmountMessage = string.Format("하루에 최대 백만원까지 충전 가능합니다. (현재 충전 가능 금액: {0:N0}원)", _cardDepositCheckInfo.AvailableAmount);
                    OnPropertyChanged(nameof(CardChargeAmount));
                    OnPropertyChanged(nameof(IsCardChargeEnabled));
                    return;
                }

                _CardChargeAmount = value;
                AvailableAmountMessage = string.Empty;
                OnPropertyChanged(nameof(CardChargeAmount));

                // 늘 = 함부로 추가하지 말것
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        public int SelectedInstallmentIndex
        {
            get
            {
                return _SelectedInstallmentIndex;
            }
            set
            {
                // The index is turned into the card Quota only at payment time; index 0 means no
                // installments.
                _SelectedInstallmentIndex = value;
                OnPropertyChanged(nameof(SelectedInstallmentIndex));
            }
        }

        /// <summary>
        /// 앞 두자리
        /// </summary>
        public string InputCardPassword
        {
            get
            {
                return _InputCardPassword;
            }
            set
            {
                _InputCardPassword = value;
                OnPropertyChanged(nameof(InputCardPassword));

                // 늘 = 함부로 추가하지 말것
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        /// <summary>
        /// available Amount 안내문
        /// </summary>
        public string AvailableAmountMessage
        {
            get
            {
                return _AvailableAmountMessage;
            }
            set
            {
                _AvailableAmountMessage = value;
                OnPropertyChanged(nameof(AvailableAmountMessage));
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// DespositInfo 의 수정 대상
        /// </summary>
        public CardDepositInfo CardDepositInfo
        {
            get
            {
                return _CardDepositInfo;
            }
            set
            {
                // Detaches the handler from the outgoing object before attaching it to the new
                // one, so a replaced object no longer triggers re-evaluation of this view model.
                if (_CardDepositInfo != null)
                {
                    _CardDepositInfo.PropertyChanged -= CardDepositInfo_PropertyChanged;
                }

                _CardDepositInfo = value;
                OnPropertyChanged(nameof(CardDepositInfo));

                if (_CardDepositInfo != null)
                {
                    _CardDepositInfo.PropertyChanged += CardDepositInfo_PropertyChanged;
                }

                // 늘 = 함부로 추가하지 말것
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            }
        }

        /// <summary>
        /// Any property change on the card details, whatever its name, triggers re-evaluation of
        /// IsCardChargeEnabled.
        /// </summary>
        private void CardDepositInfo_PropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsCardChargeEnabled));
        }

        /// <summary>
        /// 화면 최상단 이동 유도
        /// </summary>
        public Action ScrollToTopAction { get; set; }

        /// <summary>
        /// 유효기간 년 선택용
        /// 
        /// = 10년간 충분히 커버 가능할 것으로 예상
        /// </summary>
        public List<int> YearList { get; } = Enumerable
                .Range(DateTime.Now.Year % 100, 11)
                .ToList();

        /// <summary>
        /// Shop info is fetched first because PlanetIdx and the prefilled contact fields below read
        /// BrideVexCore.Instance.ShopInfo right after.
        /// </summary>
        public CashChargeMethodCardWindowVM()
        {
            BrideVexCore.Instance.GetShopMyInfo();

            // = 함부로 추가하지 말것
            CardDepositInfo.PropertyChanged += (s, e) =>
            {
                // This handler is attached to the initial CardDepositInfo directly, not through
                // the property setter.
                OnPropertyChanged(nameof(IsCardChargeEnabled));
            };

            PlanetIdx = BrideVexCore.Instance.ShopInfo.LogoImgUrls.PlanetIdx;
            // Stores the limit that the CardChargeAmount setter clamps to and that StartPayment
            // checks again before paying.
            _cardDepositCheckInfo = BrideVexCore.Instance.GetCardDepositCheck();

            // Prefills the payer email, mobile number and name from the shop's own record; the
            // user can still edit them through CardDepositInfo.
            CardDepositInfo.UserEmail = BrideVexCore.Instance.ShopInfo.ShopPresidentEmail;
            CardDepositInfo.MobileNumber = BrideVexCore.Instance.ShopInfo.ShopPresidentTelNo;
            CardDepositInfo.UserName = BrideVexCore.Instance.ShopInfo.ShopBizName;
        }

        private ObservableCollection<BitmapImage> _pdfPages = new ObservableCollection<BitmapImage>(); // 늘 = 약관 사진

        /// <summary>
        /// Validates the terms type and PlanetIdx, sets the popup title, loads the page images for
        /// that type, and shows the popup only if at least one page loaded. It clears ErrorMessage
        /// first so a stale error from an earlier attempt does not linger.
        /// </summary>
        private void OpenTerms(string type)
        {
            try
            {
                ErrorMessage = string.Empty;

                if (string.IsNullOrWhiteSpace(type))
                {
                    ErrorMessage = "약관 종류가 올바르지 않습니다.";
                    return;
                }

                if (string.IsNullOrWhiteSpace(PlanetIdx))
                {
                    ErrorMessage = "약관을 불러오는 데 필요한 정보가 없습니다.";
                    return;
                }

                // Only "Service", "Finance" and "Privacy" are valid, and each has its own title;
                // any other value sets an error and leaves the popup unchanged.
                switch (type)
                {
                    case "Service":
                        TermsTitle = "서비스 이용약관";
                        break;

                    case "Finance":
                        TermsTitle = "전자금융거래 이용약관";
                        break;

                    case "Privacy":
                        TermsTitle = "개인정보 처리방침";
                        break;

                    default:
                        ErrorMessage = "약관 종류가 올바르지 않습니다.";
                        return;
                }

                PlanetIdx = "C1168000008";

                // For type "Finance" the folder is BaseDirectory\Resources\Terms\Finance_ followed
                // by PlanetIdx.
                string folderName = type + "_" + PlanetIdx;
                string termsFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Terms", folderName);

                // On failure LoadTermsImagesSafe has already set ErrorMessage, so only the popup
                // needs hiding here.
                if (LoadTermsImagesSafe(termsFolderPath) == false)
                {
                    IsShowTermsPopup = false;
                    return;
                }

                // The type is recorded before the popup appears, so an "AgreeTerms" command from
                // the popup marks this type.
                _currentTermsType = type;
                IsShowTermsPopup = true;
            }
            catch (UnauthorizedAccessException)
            {
                // Every failure path clears the pages and hides the popup, so a partial page list
                // is never left on screen; only the general case logs the full exception.
                PdfPages.Clear();
                IsShowTermsPopup = false;
                ErrorMessage = "약관 파일 접근 권한이 없습니다. 관리자에게 문의해주세요.";
            }
            catch (DirectoryNotFoundException)
            {
                PdfPages.Clear();
                IsShowTermsPopup = false;
                ErrorMessage = "약관 폴더를 찾을 수 없습니다. 설치 상태를 확인해주세요.";
            }
            catch (IOException)
            {
                PdfPages.Clear();
                IsShowTermsPopup = false;
                ErrorMessage = "약관 파일을 불러오는 중 I/O 오류가 발생했습니다. 잠시 후 다시 시도해주세요.";
            }
            catch (Exception ex)
            {
                PdfPages.Clear();
                IsShowTermsPopup = false;
                ErrorMessage = "약관을 여는 중 오류가 발생했습니다. (" + ex.Message + ")";
                Logger.Error("OpenTerms Error: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when at least one image was added to PdfPages. Each failure path sets
        /// ErrorMessage and returns false instead of throwing, except for unexpected errors that
        /// escape before the inner try.
        /// </summary>
        private bool LoadTermsImagesSafe(string termsFolderPath)
        {
            // Clearing first means a failed load always leaves PdfPages empty rather than still
            // showing pages from earlier terms.
            PdfPages.Clear();

            if (string.IsNullOrWhiteSpace(termsFolderPath))
            {
                ErrorMessage = "약관 경로가 올바르지 않습니다.";
                return false;
            }

            if (!Directory.Exists(termsFolderPath))
            {
                ErrorMessage = "약관 파일이 존재하지 않습니다. 설치 상태를 확인해주세요.";
                return false;
            }

            try
            {
                List<string> images;

                try
                {
                    images = Directory
                        .EnumerateFiles(termsFolderPath, "*.jpg", SearchOption.TopDirectoryOnly)
                        .OrderBy(f =>
                        {
                            if (int.TryParse(Path.GetFileNameWithoutExtension(f), out int n))
                            {
                                return n;
                            }

                            // Files whose names are not integers, such as cover.jpg, sort after
                            // all numbered pages.
                            return int.MaxValue;
                        })
                        .ToList();
                }
                catch (Exception listEx)
                {
                    Logger.Error("EnumerateFiles Error: {0}", listEx.ToString());
                    ErrorMessage = "약관 파일 목록을 불러오지 못했습니다.";
                    return false;
                }

                if (images == null)
                {
                    ErrorMessage = "약관 이미지가 존재하지 않습니다.";
                    return false;
                }

                // An existing folder with no JPG files at its top level is treated as missing
                // terms.
                if (images.Count == 0)
                {
                    ErrorMessage = "약관 이미지가 존재하지 않습니다.";
                    return false;
                }

                int loadedCount = 0;

                foreach (string img in images)
                {
                    try
                    {
                        // A file removed between enumeration and loading is skipped rather than
                        // treated as an error.
                        if (!File.Exists(img))
                        {
                            continue;
                        }

                        PdfPages.Add(LoadBitmapImage(img));
                        loadedCount++;
                    }
                    catch (Exception imgEx)
                    {
                        // A single unreadable image is logged and skipped, so the remaining pages
                        // still show.
                        Logger.Error("LoadBitmapImage Error. File: {0}, Error: {1}", img, imgEx.ToString());
                    }
                }

                // Fails only when every image failed; for example, two bad files out of five still
                // returns true with three pages.
                if (loadedCount == 0)
                {
                    ErrorMessage = "약관 이미지를 불러오지 못했습니다.";
                    return false;
                }

                // Copying the delegate to a local before the null-conditional call means a value
                // checked as non-null is the one invoked.
                Action scrollToTop = ScrollToTopAction;

                scrollToTop?.Invoke();

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                ErrorMessage = "약관 폴더 접근 권한이 없습니다.";
                return false;
            }
            catch (IOException)
            {
                ErrorMessage = "약관 파일을 읽는 중 오류가 발생했습니다.";
                return false;
            }
            catch (Exception ex)
            {
                Logger.Error("LoadTermsImagesSafe Error: {0}", ex.ToString());
                ErrorMessage = "약관을 불러오는 중 오류가 발생했습니다. (" + ex.Message + ")";
                return false;
            }
        }

        /// <summary>
        /// Builds a frozen bitmap from an absolute file path for display in PdfPages.
        /// </summary>
        private BitmapImage LoadBitmapImage(string filePath)
        {
            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();
            // OnLoad reads the whole image during EndInit, so the file is not kept open after this
            // method returns.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(filePath, UriKind.Absolute);
            bitmap.EndInit();
            // Freezing makes the bitmap read-only, which WPF requires for use across threads.
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Sets the matching agreement through its property so "agree all" and the button state
        /// update, then closes the popup.
        /// </summary>
        private void AgreeCurrentTerms()
        {
            switch (_currentTermsType)
            {
                case "Service":
                    IsAgreeService = true;
                    break;

                case "Finance":
                    IsAgreeFinance = true;
                    break;

                case "Privacy":
                    IsAgreePrivacy = true;
                    break;

                // With no recorded type, such as before any terms were opened, nothing is agreed
                // and the popup stays as it is.
                default:
                    return;
            }

            IsShowTermsPopup = false;
        }

        protected override void ButtonAction(string obj)
        {
            // The base handler runs first for every command; the switch then adds this window's
            // own commands.
            base.ButtonAction(obj);

            switch (obj)
            {
                // 늘 = 카드로 현금 충전

                case "CashChargeMethodCard":
                    // Apart from the base handling, this command does nothing more here.
                    return;

                // 늘 = 10000원씩 빠르게
                case "Add10000":
                    // Quick-add buttons go through the CardChargeAmount setter, so each press is
                    // clamped. For example, with 30,000 available, Add50000 from 0 gives 30,000.
                    CardChargeAmount += 10000;
                    return;

                // 늘 = 50000원씩 빠르게
                case "Add50000":
                    CardChargeAmount += 50000;
                    return;

                case "Add100000":
                    CardChargeAmount += 100000;
                    return;

                // Also resets the installment index to 0, which maps to Quota 0 at payment time.
                case "CardChargeAmountReset":
                    CardChargeAmount = 0;
                    SelectedInstallmentIndex = 0;
                    return;

                case "OpenServiceTermsWindow":
                    OpenTerms("Service");
                    return;

                case "OpenFinanceTermsWindow":
                    OpenTerms("Finance");
                    return;

                case "OpenPrivacyTermsWindow":
                    OpenTerms("Privacy");
                    return;

                case "AgreeTerms":
                    AgreeCurrentTerms();
                    return;

                case "CloseTerms":
                    IsShowTermsPopup = false;
                    // Clearing the pages on close drops the loaded bitmaps until the next
                    // OpenTerms.
                    PdfPages.Clear();
                    return;

                case "ShowBirthdayWarning":
                {
                    IsShowBirthdayWarning = true;
                    return;
                }

                // Checks run in a fixed order and stop at the first failure, so the user sees one
                // message at a time. Only when all pass is the deposit sent.
                case "StartPayment":
                {
                    // Amounts below 50,000 are rejected here even though the enabled state only
                    // requires a positive amount.
                    if (50000 > CardChargeAmount)
                    {
                        ErrorMessage = "최소 결제 가능 금액은 50,000원 입니다.";
                        return;
                    }

                    // Checks again against the limit fetched at construction, even though the
                    // setter already clamps to it.
                    if (_cardDepositCheckInfo.AvailableAmount < CardChargeAmount)
                    {
                        ErrorMessage = $"하루 결제한도는 1,000,000원 입니다. (현재 충전 가능 금액: {_cardDepositCheckInfo.AvailableAmount:N0}원)";
                        return;
                    }

                    // These three checks give the "enter all numbers" message when a filled group
                    // is followed by a short one. For example, groups of length 4, 4, 2 fail at
                    // the third group. When the first group itself is short, as in 2, 0, 0, 0,
                    // they all pass and the per-group checks below report it instead.
                    if (CardDepositInfo.CardNo01.Length >= 4)
                    {
                        if (CardDepositInfo.CardNo02.Length < 4)
                        {
                            ErrorMessage = "카드 번호를 모두 입력하여 주세요.";
                            return;
                        }
                    }

                    if (CardDepositInfo.CardNo02.Length >= 4)
                    {
                        if (CardDepositInfo.CardNo03.Length < 4)
                        {
                            ErrorMessage = "카드 번호를 모두 입력하여 주세요.";
                            return;
                        }
                    }

                    if (CardDepositInfo.CardNo03.Length >= 4)
                    {
                        if (CardDepositInfo.CardNo04.Length < 4)
                        {
                            ErrorMessage = "카드 번호를 모두 입력하여 주세요.";
                            return;
                        }
                    }

                    if (CardDepositInfo.CardNo01.Length < 4)
                    {
                        ErrorMessage = "카드 정보를 올바르게 입력하여 주세요.";
                        return;
                    }

                    if (CardDepositInfo.CardNo02.Length < 4)
                    {
                        ErrorMessage = "카드 정보를 올바르게 입력하여 주세요.";
                        return;
                    }

                    if (CardDepositInfo.CardNo03.Length < 4)
                    {
                        ErrorMessage = "카드 정보를 올바르게 입력하여 주세요.";
                        return;
                    }

                    if (CardDepositInfo.CardNo04.Length < 4)
                    {
                        ErrorMessage = "카드 정보를 올바르게 입력하여 주세요.";
                        return;
                    }

                    int minMonth = 1;
                    int maxMonth = 12;

                    // A missing month and an out-of-range month get different messages.
                    if (CardDepositInfo.ExpireMonth == null)
                    {
                        ErrorMessage = "유효기간은 월을 입력하여 주세요.";
                        return;
                    }

                    if (CardDepositInfo.ExpireMonth < minMonth
                        || CardDepositInfo.ExpireMonth > maxMonth)
                    {
                        ErrorMessage = "유효기간을 확인해 주세요.";
                        return;
                    }

                    if (CardDepositInfo.ExpireYear == null)
                    {
                        ErrorMessage = "유효기간은 연도를 입력하여 주세요.";
                        return;
                    }

                    // A null or empty password gets its own message before the length check.
                    if (string.IsNullOrEmpty(InputCardPassword))
                    {
                        ErrorMessage = "카드 비밀번호 2자리를 입력하여 주세요.";
                        return;
                    }

                    if (InputCardPassword.Length < 2)
                    {
                        ErrorMessage = "비밀번호 2자리를 입력하여 주세요.";
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(CardDepositInfo.UserName))
                    {
                        ErrorMessage = "고객명을 입력하여 주세요.";
                        return;
                    }

                    // A birthday of any length other than 6 or 10 raises the birthday warning flag
                    // instead of setting ErrorMessage.
                    if (false == (CardDepositInfo.Birthday.Length == 10
                                || CardDepositInfo.Birthday.Length == 6))
                    {
                        IsShowBirthdayWarning = true;
                        return;
                    }

                    // Agreements are checked last and one at a time, so the message names the
                    // first missing one.
                    if (IsAgreeService == false)
                    {
                        ErrorMessage = "서비스 이용약관에 동의해 주세요.";
                        return;
                    }

                    if (IsAgreeFinance == false)
                    {
                        ErrorMessage = "전자금융거래 약관에 동의해 주세요.";
                        return;
                    }

                    if (IsAgreePrivacy == false)
                    {
                        ErrorMessage = "개인정보 처리방침에 동의해 주세요.";
                        return;
                    }

                    // 카드 번호를 뭉치는 작업
                    CardDepositInfo.CardNo = CardDepositInfo.CardNo01 + CardDepositInfo.CardNo02 + CardDepositInfo.CardNo03 + CardDepositInfo.CardNo04;

                    // Index 0 gives Quota 0; any other index gives index plus one, so index 1
                    // sends 2 and index 2 sends 3.
                    CardDepositInfo.Quota = SelectedInstallmentIndex == 0 ?
                        0 : SelectedInstallmentIndex + 1;

                    CardDepositInfo.Amount = CardChargeAmount;
                    CardDepositInfo.CardPw = InputCardPassword;
                    try
                    {
                        // Success and both failure paths request the same result window and then
                        // close this one. On failure, the exception message is first stored in
                        // CardDepositResponse.LocalMessage.
                        BrideVexCore.Instance.SetCardDeposit(CardDepositInfo);
                        WindowManager.RequestShowWindow(typeof(CardDepositResultWindowVM), typeof(MainWindowVM), true);
                        WindowClose();
                    }
                    catch (RestApiException ex)
                    {
                        // A RestApiException is logged with its code and message; other exceptions
                        // are logged with their full text below.
                        Logger.Error("결제 승인 요청 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                        BrideVexCore.Instance.CardDepositResponse.LocalMessage = ex.Message;
                        WindowManager.RequestShowWindow(typeof(CardDepositResultWindowVM), typeof(MainWindowVM), true);
                        WindowClose();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("결제 승인 요청 오류 Message : {0}", e.ToString());
                        BrideVexCore.Instance.CardDepositResponse.LocalMessage = e.Message;
                        WindowManager.RequestShowWindow(typeof(CardDepositResultWindowVM), typeof(MainWindowVM), true);
                        WindowClose();
                    }

                    return;
                }
            }
        }
    }
}
