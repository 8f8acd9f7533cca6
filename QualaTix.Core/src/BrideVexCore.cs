/*
 * Holds the program's shared state in one lazily created instance: collections of orders, menus,
 * categories, notices and extra charges, single-item slots such as EditingCustomer, printer
 * settings, and sound and speech settings. Callers reach it through Instance, because the
 * constructor is private. Printing goes through PrintObject: an order receipt is sent to each
 * configured printer in turn, and raw serial bytes go to one printer. Sound playback is handed off
 * to a background task that receives this instance. Of the members here, only NoticeList and
 * ChattingCount raise change notifications.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Speech.Synthesis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using QualaTix.Interwork;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using QualaTix.Mqtt;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        private static BrideVexCore _Instance;

        /// <summary>
        /// Creates the instance on the first read and returns the same object on every later read,
        /// so all callers share the collections and settings below.
        /// </summary>
        public static BrideVexCore Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new BrideVexCore();
                }
                return _Instance;
            }
        }

        private BrideVexCore()
        {

        }

        /// <summary>
        /// These collections are created once with the instance. Their setters allow replacing a
        /// whole collection, but replacing one raises no change notification, unlike NoticeList.
        /// </summary>
        public ObservableCollection<OrderInfo> OrderList { get; set; } = new ObservableCollection<OrderInfo>();
        public TalviRelMqttClient MqttClient { get; set; }
        public ObservableCollection<OrderInfo> OrderReceiveList { get; set; } = new ObservableCollection<OrderInfo>();
        public ObservableCollection<MenuCategory> MenuCategoryList { get; set; } = new ObservableCollection<MenuCategory>();
        public ObservableCollection<MenuInfo> MenuInfoList { get; set; } = new ObservableCollection<MenuInfo>();
        /// <summary>
        /// ExtraCharge is a public field rather than an auto-property, so code can reassign it
        /// directly and no accessor runs.
        /// </summary>
        public ObservableCollection<ExtraChargeInfo> ExtraCharge = new ObservableCollection<ExtraChargeInfo>();
        public ShopInfo ShopInfo { get; set; }
        public CustomersInfo CustomersInfo { get; set; } = new CustomersInfo();

        /// <summary>
        /// Unlike the other collections this one starts as null, so readers must handle a missing
        /// list until a value is assigned.
        /// </summary>
        private ObservableCollection<Notice> _NoticeList;
        public ObservableCollection<Notice> NoticeList
        {
            get { return _NoticeList; }
            set { _NoticeList = value; OnPropertyChanged("NoticeList"); }
        }
        
        public bool IsEditModeWindow { get; set; }
        public Customer EditingCustomer { get; set; }
        public MenuCategory EditingMenuCategory { get; set; }
        public MenuInfo EditingMenuInfo { get; set; }
        public MenuInfo AddedMenuInfo { get; set; }
        public OrderInfo EditingOrderInfo { get; set; }
        public OrderInfo NotifyOrderInfo { get; set; }
        public AddressInfo SelectedAddressInfo { get; set; }
        public MqttAlarm ShowMqttAlarm { get; set; }

        public bool IsDeliveryMemo { get; set; }
        public string DeliveryMemo { get; set; }
        public string AlertMessage { get; set; }
        public string SearchAddressString { get; set; }
        public BuildingFilterData EditingBuildindFilter { get; set; }
        public MenuOptionGroup EditingMenuOptionGroup { get; set; }
        /// <summary>
        /// Keyed by an int. PrintOrderReceipt walks every entry, so each printer added here gets
        /// every receipt.
        /// </summary>
        public Dictionary<int, PrinterInfo> PrinterInfoLists { get; set; } = new Dictionary<int, PrinterInfo>();

        /// <summary>
        /// The setter raises the notification on every assignment, even when the value does not
        /// change.
        /// </summary>
        private int _ChattingCount;
        public int ChattingCount
        {
            get
            {
                return _ChattingCount;
            }
            set
            {
                _ChattingCount = value;
                OnPropertyChanged("ChattingCount");
            }
        }

        //윈도우즈 버전을 출력 하는 함수 입니다.
        public string GetWindowsVersion()
        {
            string version = string.Empty;

            // Only Major and Minor are read; the build number plays no part in the result.
            int majorAVersion = System.Environment.OSVersion.Version.Major;
            int minorAVersion = System.Environment.OSVersion.Version.Minor;

            // Known 5.x and 6.x pairs map to names. For example, major 6 with minor 1 gives
            // "Windows 7". An unknown minor in either family falls back to the full OSVersion
            // string.
            if (majorAVersion == 6)
            {
                switch (minorAVersion)
                {
                    case 0:
                        version = "Windows Vista";
                        break;
                    case 1:
                        version = "Windows 7";
                        break;
                    case 2:
                        version = "Windows 8";
                        break;
                    case 3:
                        version = "Windows 8.1";
                        break;
                    default:
                        version = Environment.OSVersion.ToString();
                        break;
                }


            }
            else if (majorAVersion == 5)
            {
                switch (minorAVersion)
                {
                    case 0:
                        version = "Windows 2000";
                        break;
                    case 2:
                        version = "Windows XP 64bit";
                        break;
                    case 1:
                        version = "Windows XP";
                        break;
                    default:
                        version = Environment.OSVersion.ToString();
                        break;
                }

            }
            else if (majorAVersion == 10)
            {
                // Minor is not checked here, so any 10.x version reports the combined name.
                version = "Windows 10/11";
            }
            else
            {
                version = Environment.OSVersion.ToString();
            }
            return version;
        }

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code after a failed native call through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("winmm.dll", SetLastError = true)]
        private static extern int waveOutSetVolume(IntPtr device, uint volume);

        [DllImport("Kernel32.dll", SetLastError = true)]
        private static extern bool SetSystemTime(ref SYSTEMTIME st);

        public bool IsAlarmVolumeSystemSound { get; set; }
        public bool IsTtsVolumeSystemSound { get; set; }



        public bool IsAlarmContinuationEnabled { get; set; }
        public int AlarmVolumeValue { get; set; }
        public int TtsVolumeValue { get; set; }
        public int TtsSpeedValue { get; set; }


        public Dictionary<SoundType, SettingData> SoundSettingDic { get; set; }

        public List<TtsSetting> TtsSettingList { get; set; }
        public void PlaySound(SoundVolumeType soundVolumeType, SoundType soundType, OrderInfo orderInfo = null)
        {
            // Starts the work and returns at once. The caller is not told when the sound ends, and
            // an exception inside the task does not reach the caller.
            Task.Factory.StartNew(delegate ()
            {
                // Passes this instance so the call can read the volume, speed and sound settings
                // above, along with the given types and the optional order.
                PrintWindow.SoundPrint(this, soundVolumeType, soundType, orderInfo);

            });

            return;
        }

        private object _soundLocker = new object();
        private bool _isMediaPlayerForceStop;

        private SoundPlayer _soundPlayer;
        private SpeechSynthesizer _tts;

        public void PrintOrderReceipt(OrderInfo orderInfo, string originText, bool isUseMenu)
        {
            // An empty PrinterInfoLists prints nothing. Otherwise the printers are written one
            // after another, each with the same order, text and menu flag.
            foreach (KeyValuePair<int, PrinterInfo> kv in PrinterInfoLists)
            {
                PrintObject.PrinterOrderInfoWrite(kv.Value, orderInfo, originText, isUseMenu);
            }
        }

        public void PrintSerialData(InterworkPrinterInfo printerInfo, byte[] serialData)
        {
            // Builds a temporary PrinterInfo from the interwork output settings, copying only
            // port, model and baud rate, with receipt type Order; any other PrinterInfo members
            // keep their defaults.
            PrintObject.PrintSerialData(new PrinterInfo
            {
                Port = printerInfo.OutputPort,
                ReceipeType = PrintReceiptType.Order,
                Model = printerInfo.OutPrinterModelType,
                BaudRate = printerInfo.OutputPortBaudRate,
            }, serialData);
        }

        public void PrintSerialData(PrinterInfo printerInfo, byte[] serialData)
        {
            // Passes the stored printer settings through unchanged, unlike the interwork overload
            // above, which builds a temporary PrinterInfo.
            PrintObject.PrintSerialData(printerInfo, serialData);
        }

        /// <summary>
        /// The delegate carries the sender and the call traffic data. The private field below holds
        /// a handler of this type.
        /// </summary>
        public delegate void ShopReceiveCallForbidEventHandler(object sender, DeliveryCallTrafficData deliveryCallTrafficData);
        private ShopReceiveCallForbidEventHandler _shopReceiveCallForbidHandler;

        private RequestShowInterworkReceiveStatus _requestShowInterworkReceiveStatusHandler;

        private EventHandler _firstEventHandler;
        private EventHandler _secondEventHandler;

        private RequestShowMessage _requestShowMessageHandler;

        private EventHandler _thirdEventHandler;

        private EventHandler _fourthEventHandler;
    }
}
