/*
 * Carries a shop's account record as JSON-mapped properties, with nested types for authorities,
 * logo URLs, planet settings, contacts and advertisements. Newtonsoft.Json fills the settable
 * properties, while members marked JsonIgnore are computed from other fields and left out of
 * serialization. Shops form a tree: ParentShopIdx points upward and ChildShopIdxList nests full
 * ShopInfo records below. Only ShopCallStatus raises a change notification; every other property
 * changes without telling bound views.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QualaTix.Models
{
    public class ShopInfo : NotifyPropertyChanged
    {
        #region [전체 항목]
        public string ShopIdx { get; set; }                                             //가게IDX
        public string ShopName { get; set; }                                            //가게명
        /// <summary>
        /// Replaces every space with a line break for narrow display, so "A B C" becomes three
        /// lines; a null ShopName gives null, and the derived value is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string ShopNameLineBreak { get => ShopName?.Replace(" ", "\r\n"); }      //줄바꿈이 적용 된 가게명
        public string UserId { get; set; }                                              //ID -> 로그인 할 때 쓰는 아이디.
        public string ShopTelNo { get; set; }                                           //가게전화번호
        public string ShopPhoneNo { get; set; }                                         //가게핸드폰번호
        public string ShopDepartureName { get; set; }                                   //상호명
        public string ShopAddress { get; set; }                                         //주소1
        public string ShopAddressSub { get; set; }                                      //주소2
        /// <summary>
        /// Latitude and longitude are plain doubles, so a value absent from the JSON leaves 0.
        /// </summary>
        public double ShopAddressLat { get; set; }                                      //위도
        public double ShopAddressLng { get; set; }                                      //경도
        public string ShopAddressCode { get; set; }                                     //우편번호
        public string AddressType { get; set; }                                         //주소타입(지번:D,도로명:R)
        public bool ShopInitialPasswordYn { get; set; }                                 //가게비밀번호 초기화여부
        public string ShopVirtualBankName { get; set; }                                 //은행명
        public string ShopVirtualBankNo { get; set; }                                   //계좌번호
        public int ShopAccountBalance { get; set; }                                     //계좌잔고
        public string CompanyIdx { get; set; }                                          //본사IDX
        public string CompanyName { get; set; }                                         //본사명
        public string CompanyTelNo { get; set; }                                        //본사전화번호
        public string ShopBizNo { get; set; }                                           //사업자등록번호
        /// <summary>
        /// Reference-typed members such as Authorities, Mqtt and PlanetSetting have no initializer
        /// and stay null when the JSON omits them, so readers must allow for null.
        /// </summary>
        public Authorities Authorities { get; set; }                                    //권한
        public List<CommonCode> AccessPathCodeList { get; set; }                        //접수경로리스트
        public MqttInfo Mqtt { get; set; }                                              //MQTT정보
        public string BaeminSignKey { get; set; }                                       //배민서명키
        public string EltimaName { get; set; }                                          //엘티마상호명
        public string EltimaCode { get; set; }                                          //엘티마코드
        public LogoImgUrls LogoImgUrls { get; set; }                                    //행성로고이미지Url
        public PlanetSetting PlanetSetting { get; set; }                                //행성세팅
        public List<ContactList> ContactList { get; set; }                              //담당자리스트
        public AdvertiseList Advertise { get; set; }                                    //광고리스트
        public string ShopLoginId { get; set; }                                         //샵모바일로그인ID
        public string ShopRunState { get; set; }                                        //샵운영상태
        public string ShopDayRunState { get; set; }                                     //샵금일운영상태
        public ShopLevel ShopLevel { get; set; }                                        //샵레벨
        public string ShopAddressHcode { get; set; }                                    //주소행정동코드
        public string ShopAddressBcode { get; set; }                                    //주소시도코드
        public string ShopMemo { get; set; }                                            //샵메모
        public string ShopCorporationType { get; set; }                                 //사업주구분
        public string ShopCorporationName { get; set; }                                 //사업주명
        public string ShopCorporationNo { get; set; }                                   //사업주번호
        public string ShopBizName { get; set; }                                         //사업자명
        public string ShopBizUpjong { get; set; }                                       //사업자업종
        public string ShopBizUptae { get; set; }                                        //사업자업태
        public string ShopBizAddress { get; set; }                                      //사업자주소
        public string ShopPresidentName { get; set; }                                   //대표자명
        public string ShopPresidentTelNo { get; set; }                                  //대표자전화번호
        public string ShopPresidentEmail { get; set; }                                  //대표자이메일
        public string ShopVirtualBankCode { get; set; }                                 //계좌은행코드
        /// <summary>
        /// A value absent from the JSON leaves DateTime.MinValue.
        /// </summary>
        public DateTime ShopStartDate { get; set; }                                     //가게개업일
        public string ParentShopIdx { get; set; }                                       //상위샵IDX
        /// <summary>
        /// Despite the name, each entry is a complete ShopInfo, so child shops nest recursively and
        /// each can carry its own children; the collection is null until assigned.
        /// </summary>
        public ObservableCollection<ShopInfo> ChildShopIdxList { get; set; }           //하위샵IDX 리스트
        [JsonIgnore]
        public bool IsLowRankShop => !string.IsNullOrEmpty(ParentShopIdx);              //하위샵여부
        public int UnpayCash { get; set; }                                              //미수금   
        /// <summary>
        /// The setter has no equality check, so PropertyChanged fires on every assignment, even of
        /// the same status.
        /// </summary>
        private ShopCallStatus _ShopCallStatus;
        public ShopCallStatus ShopCallStatus                                            //샵호출상태(업소요청)
        {
            get { return _ShopCallStatus; }
            set
            {
                _ShopCallStatus = value;
                OnPropertyChanged("ShopCallStatus");
            }
        }
        /// <summary>
        /// Starts as a new instance, so ClientVersion is non-null on a fresh object and stays so
        /// when the JSON omits it; a JSON value replaces it.
        /// </summary>
        public ClientVersionInfo ClientVersion { get; set; } = new ClientVersionInfo(); //클라이언트버전
        /// <summary>
        /// These four counts are plain properties with no change notification, so bound views do
        /// not see updates to them.
        /// </summary>
        public int ReceiveCount { get; set; }                                           //접수대기 주문건수
        public int CallCount { get; set; }                                              //배차대기 주문건수
        public int PickupCount { get; set; }                                            //픽업 주문건수
        public int ProgressCount { get; set; }                                          //진행중 주문건수
        public List<CommonCode> OrderReceiptPathList { get; set; }                      //주문수신경로
        public ExternalOrderDefaultState ExternalOrderDefaultState { get; set; }        //외부주문기본상태

        /// <summary>
        /// Computed and not serialized: the extra link button shows only when PlanetSetting exists,
        /// LinkBtnUrl is non-empty and AddLinkBtnYn is true; a URL with AddLinkBtnYn false gives
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool IsVisibleLinkButton
        {
            get
            {
                // A missing PlanetSetting falls through to false instead of throwing.
                if (PlanetSetting != null)
                {
                    if (!string.IsNullOrEmpty(PlanetSetting.LinkBtnUrl) && PlanetSetting.AddLinkBtnYn)
                        return true;
                }
                return false;
            }
        }

        #endregion
    }

    #region [샵정보 하위클래스]
    /// <summary>
    /// Per-shop switches and limits: the Yn booleans turn features on or off and the int fields
    /// hold their amounts, such as ManageShopLockTime alongside ManageShopLockTimeUseYn.
    /// </summary>
    public class Authorities
    {
        public int ManageDeliveryTime { get; set; }                                     //배달시간
        public bool ManageCompanyNoticeUseYn { get; set; }                              //본사공지사용여부
        public bool ManageCompleteCookUseYn { get; set; }                               //조리완료처리사용여부
        public bool ManageCookAfterCallUseYn { get; set; }                              //조리전호출(픽업)사용여부
        public bool ManageShopLockTimeUseYn { get; set; }                               //주문잠금시간사용여부
        public int ManageShopLockTime { get; set; }                                     //주문잠금시간
        public bool ManageShopOrderChangeUseYn { get; set; }                            //앱주문주문변경사용여부
        public bool ManageVatSeparateDisplayYn { get; set; }                            //부가세분리표기여부
        public bool ManageExtraChargeShowYn { get; set; }                               //주문서만표시금액사용여부
        public bool ManageExtraFoodPriceShowYn { get; set; }                            //추가메뉴가격표시여부
        public bool ManageAssignCallShowYn { get; set; }                                //배차전호출여부
        public bool ManageSupportFundShowYn { get; set; }                               //지원금표시여부
        public bool ManageQuickUseYn { get; set; }                                      //퀵사용여부
        public bool ManagePosUseYn { get; set; }                                        //포스사용여부
        public int OrderGroupManualCount { get; set; }                                  //연속주문목록표시건수
        public ChargeType OrderGroupDeliveryChargeType { get; set; }                    //배달료 부담구분
        /// <summary>
        /// The discount amount below is read together with this charge unit.
        /// </summary>
        public ChargeUnit OrderGroupDiscountChargeUnit { get; set; }                    //할인 부담단위
        public int OrderGroupDiscountChargeAmount { get; set; }                         //할인 부담 금액
        public bool OrderGroupDiscountChargeDisplayYn { get; set; }                     //할인 부담 표시여부
        public int ManageShopMinBalance { get; set; }                                   //본사사용 최소잔고 샵 체크
        public bool ShopCardDepositUseYn { get; set; }
    }

    /// <summary>
    /// Logo image sources for the planet in several sizes; each size has a Logo field and a
    /// matching Path field, which are set independently of each other.
    /// </summary>
    public class LogoImgUrls
    {
        public string PlanetIdx { get; set; }                                           //행성IDX
        private string _PlanetName;
        /// <summary>
        /// Normalizes blank names: null, empty or whitespace-only text all read back as null, so "
        /// " gives null and a caller's null check or ?? fallback covers every blank case.
        /// </summary>
        public string PlanetName                                                        //행성명
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_PlanetName))
                    return _PlanetName;
                return null;
            }
            set { _PlanetName = value; }
        }
        public string LogoLogin { get; set; }                                           //로그인 해상도 로고
        public string Logo22 { get; set; }                                              //22x22 해상도 로고
        public string LogoWidget { get; set; }                                          //99x26 해상도 로고
        public string Logo128 { get; set; }                                             //128x128 해상도 로고
        public string LogoIco128 { get; set; }                                          //ico128 해상도 로고
        public string LogoLoginPath { get; set; }                                       //로그인 해상도 로고 경로
        public string Logo22Path { get; set; }                                          //22x22 해상도 로고 경로
        public string LogoWidgetPath { get; set; }                                      //99x26 해상도 로고 경로
        public string Logo128Path { get; set; }                                         //128x128 해상도 로고 경로
        public string LogoIco128Path { get; set; }                                      //ico128 해상도 로고 경로
        public string BgColor { get; set; }                                             //배경색
    }

    /// <summary>
    /// Remote support and extra login-button settings; AddLinkBtnYn and LinkBtnUrl together decide
    /// ShopInfo.IsVisibleLinkButton, while LinkBtnName supplies the button's label.
    /// </summary>
    public class PlanetSetting
    {
        public string RemoteSiteUrl { get; set; }                                       //원격지원 Url
        public bool AddLinkBtnYn { get; set; }                                          //추가 로그인 버튼 노출 여부
        public string LinkBtnName { get; set; }                                         //추가 로그인 버튼 명
        public string LinkBtnUrl { get; set; }                                          //추가 로그인 버튼 URL
    }

    /// <summary>
    /// Despite the plural name, one instance is a single contact; ShopInfo keeps a List of them.
    /// </summary>
    public class ContactList
    {
        public string Name { get; set; }    //이름
        public string TelNo { get; set; }   //전화번호
        public string Memo { get; set; }    //메모
    }

    /// <summary>
    /// Groups the advertisement images by placement; each list is null until assigned, so a
    /// placement missing from the JSON must be checked before iterating.
    /// </summary>
    public class AdvertiseList
    {
        public List<Advertise> MainPopupList { get; set; }      //메인상단팝업광고이미지
        public List<Advertise> MainTopList { get; set; }        //알림센터목록이미지
        public List<Advertise> ClosePopupList { get; set; }     //메인닫기팝업광고이미지
        public List<Advertise> PopupBottomList { get; set; }    //메인하단팝업광고이미지
        public List<Advertise> PageBottomList { get; set; }     //알림센터하단광고이미지
    }
    #endregion
}
