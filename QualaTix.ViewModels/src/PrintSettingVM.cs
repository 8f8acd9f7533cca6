/*
 * Configures four printer slots and supplies the choices a view binds to: a fixed baud rate list
 * built in the constructor, and a port list of serial ports and installed printers built in
 * AcyncInitializeData, which also loads the four slots from the application settings. Each button
 * command either prints a fixed sample order on one slot or stores all four slots. After any
 * command the settings are persisted and SetPrinterInfoLists rebuilds Core's printer table from
 * the stored settings, not from these properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 프린트 설정에 대한 뷰모델입니다.
    /// </summary>
    public class PrintSettingVM : BaseViewModel
    {
        /// <summary>
        /// The four slots are set only in AcyncInitializeData, so they stay null until it runs;
        /// ButtonAction passes them to the printer and into the settings.
        /// </summary>
        PrinterInfo _PrinterInfo01;
        public PrinterInfo PrinterInfo01 { get => _PrinterInfo01; set { _PrinterInfo01 = value; OnPropertyChanged("PrinterInfo01");  } }

        PrinterInfo _PrinterInfo02;
        public PrinterInfo PrinterInfo02 { get => _PrinterInfo02; set { _PrinterInfo02 = value; OnPropertyChanged("PrinterInfo02"); } }

        PrinterInfo _PrinterInfo03;
        public PrinterInfo PrinterInfo03 { get => _PrinterInfo03; set { _PrinterInfo03 = value; OnPropertyChanged("PrinterInfo03"); } }

        PrinterInfo _PrinterInfo04;
        public PrinterInfo PrinterInfo04 { get => _PrinterInfo04; set { _PrinterInfo04 = value; OnPropertyChanged("PrinterInfo04"); } }

        /// <summary>
        /// Holds serial port names first and installed printer names after them, in one list.
        /// </summary>
        ObservableCollection<string> _PortList;
        public ObservableCollection<string> PortList { get => _PortList; set { _PortList = value; OnPropertyChanged("PortList"); } }

        ObservableCollection<int> _BaudRateList;
        public ObservableCollection<int> BaudRateList { get => _BaudRateList; set { _BaudRateList = value; OnPropertyChanged("BaudRateList"); } }

        /// <summary>
        /// 생성자
        /// </summary>
        public PrintSettingVM() : base()
        {
            // Seven fixed rates in ascending order, from 9600 to 128000, built once here rather
            // than in AcyncInitializeData.
            BaudRateList = new ObservableCollection<int>();
            BaudRateList.Add(9600);
            BaudRateList.Add(14400);
            BaudRateList.Add(19200);
            BaudRateList.Add(38400);
            BaudRateList.Add(57600);
            BaudRateList.Add(115200);
            BaudRateList.Add(128000);
        }

        /// <summary>
        /// 비동기 초기화 처리
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // The backing field is assigned without a notification, so views keep the previous
            // list until the single OnPropertyChanged after both loops hands them the filled one.
            _PortList = new ObservableCollection<string>();

            string[] serialPorts = SerialPort.GetPortNames();
            for (int i = 0; i < serialPorts.Length; i++)
            {
                var port = serialPorts[i];
                // Names are upper-cased before the test, so "com3" passes as well as "COM3"; names
                // without COM are skipped.
                if (port.ToUpper().Contains("COM"))
                {
                    // Inserting at index 0 reverses the order: if GetPortNames gives COM1 then
                    // COM3, the list starts COM3, COM1.
                    _PortList.Insert(0, port);
                }
            }

            // Network
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                _PortList.Add(printer);
            }

            // 알림
            OnPropertyChanged("PortList");

            // Each slot is rebuilt from its stored setting through the PrinterInfo constructor,
            // and each setter raises the change for the view.
            PrinterInfo01 = new PrinterInfo(Properties.Settings.Default.PrinterInfo01);
            PrinterInfo02 = new PrinterInfo(Properties.Settings.Default.PrinterInfo02);
            PrinterInfo03 = new PrinterInfo(Properties.Settings.Default.PrinterInfo03);
            PrinterInfo04 = new PrinterInfo(Properties.Settings.Default.PrinterInfo04);
        }

        protected override void ButtonAction(string obj)
        {
            OrderInfo orderInfo;

            base.ButtonAction(obj);

            // The sample order is built on every call, whatever the command; OrderIdx is "TEST-"
            // plus twelve digits, two each for year, month, day, hour, minute and second, so two
            // tests in the same second share an id.
            orderInfo = new OrderInfo()
            {
                OrderIdx = "TEST-" + DateTime.Now.ToString("yyMMddHHmmss"),
                OrderDestinationTelNo = "01011111111",
                OrderDestinationJibunAddress = "서울시 테스트구 테스트동 111-11",
                OrderDestinationJibunAddressSub = " 테스트아파트 101동 1001호",
                OrderRegDatetime = DateTime.Now,
                OrderFoodPaymentType = OrderFoodPaymentType.Card,
                OrderDeliveryMemo = "문 앞에 두고 가주세요.",
                PaymentTotalCount = 1,
                OrderFoodCost = 10000,
            };

            // 프린터 테스트
            if (obj == "Printer01Test")
            {
                // Prints with the origin text and menu flag as currently stored in settings, so an
                // unsaved edit on the origin screen is not used.
                PrintObject.PrinterOrderInfoWrite(PrinterInfo01, orderInfo, Properties.Settings.Default.OriginText, Properties.Settings.Default.IsUseMenu);
                // Only the tested slot's setting is assigned on this path; the other three
                // settings are left as they were.
                Properties.Settings.Default.PrinterInfo01 = PrinterInfo01;
            }
            else if (obj == "Printer02Test")
            {
                PrintObject.PrinterOrderInfoWrite(PrinterInfo02, orderInfo, Properties.Settings.Default.OriginText, Properties.Settings.Default.IsUseMenu);
                Properties.Settings.Default.PrinterInfo02 = PrinterInfo02;
            }
            else if (obj == "Printer03Test")
            {
                PrintObject.PrinterOrderInfoWrite(PrinterInfo03, orderInfo, Properties.Settings.Default.OriginText, Properties.Settings.Default.IsUseMenu);
                Properties.Settings.Default.PrinterInfo03 = PrinterInfo03;
            }
            else if (obj == "Printer04Test")
            {
                PrintObject.PrinterOrderInfoWrite(PrinterInfo04, orderInfo, Properties.Settings.Default.OriginText, Properties.Settings.Default.IsUseMenu);
                Properties.Settings.Default.PrinterInfo04 = PrinterInfo04;
            }
            // 저장
            else if (obj == "Save")
            {
                Properties.Settings.Default.PrinterInfo01 = PrinterInfo01;
                Properties.Settings.Default.PrinterInfo02 = PrinterInfo02;
                Properties.Settings.Default.PrinterInfo03 = PrinterInfo03;
                Properties.Settings.Default.PrinterInfo04 = PrinterInfo04;

                RequestMainWindowVM.RequestShowToastPopup(this, Models.ToastPopupType.Complete, "프린터 설정이 저장되었습니다.");
            }

            // Runs for every command, including an unrecognised one, so the settings are written
            // even when nothing was assigned.
            Properties.Settings.Default.Save();

            // Must follow the assignments above because it reads the settings; after a test, the
            // table holds the tested slot as shown and the others as previously stored.
            SetPrinterInfoLists();
        }

        /// <summary>
        /// Rebuilds Core's printer table from the saved printer settings; the main window does it
        /// too when it starts.
        /// </summary>
        internal static void SetPrinterInfoLists()
        {
            // When Core's table is null, nothing is created or rebuilt and the method returns
            // without change.
            if (QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists != null)
            {
                // Clearing first makes each rebuild start empty, so adding keys 1 to 4 again does
                // not meet earlier entries, and a slot switched to NotUse drops out.
                QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists.Clear();

                // Slots whose Model is NotUse are left out, so the table holds only configured
                // printers, keyed 1 to 4 by slot.
                if (QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo01.Model != Models.PrinterModelType.NotUse)
                {
                    QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists.Add(1, new Models.PrinterInfo(QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo01));
                }

                if (QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo02.Model != Models.PrinterModelType.NotUse)
                {
                    QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists.Add(2, new Models.PrinterInfo(QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo02));
                }

                if (QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo03.Model != Models.PrinterModelType.NotUse)
                {
                    QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists.Add(3, new Models.PrinterInfo(QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo03));
                }

                if (QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo04.Model != Models.PrinterModelType.NotUse)
                {
                    QualaTix.Core.BrideVexCore.Instance.PrinterInfoLists.Add(4, new Models.PrinterInfo(QualaTix.ViewModels.Properties.Settings.Default.PrinterInfo04));
                }
            }
        }
    }
}
