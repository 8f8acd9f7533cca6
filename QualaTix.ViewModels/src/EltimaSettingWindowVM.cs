/*
 * Lets the user assign up to four printer entries for Eltima serial monitoring and apply them.
 * AcyncInitializeData fills the COM port list, loads the four stored Eltima printer entries from
 * application settings and checks whether Eltima monitoring is installed, and the window binds to
 * these properties. ButtonAction then handles the window's commands: Save writes the four entries
 * back to settings, persists them and rebuilds the Eltima connection through the core's order
 * interwork, while Close only closes the window. If reconnecting fails, the message appears in
 * ErrorMessage and the window stays open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Interwork.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class EltimaSettingWindowVM : BaseViewModel
    {
        #region Define

        /// <summary>
        /// Result of the installation check made in AcyncInitializeData; when false, ErrorMessage
        /// carries the not-installed text.
        /// </summary>
        private bool _IsEltimaInstall;
        private string _CheckPort01;
        private string _CheckPort02;
        private string _CheckPort03;
        private string _CheckPort04;
        /// <summary>
        /// Set either by the failed installation check or by the message of an exception thrown
        /// while reconnecting.
        /// </summary>
        private string _ErrorMessage;
        /// <summary>
        /// The four slots the window edits; each is built from its Eltima setting at initialization
        /// and read back on Save.
        /// </summary>
        private InterworkPrinterInfo _PrinterInfo01;
        private InterworkPrinterInfo _PrinterInfo02;
        private InterworkPrinterInfo _PrinterInfo03;
        private InterworkPrinterInfo _PrinterInfo04;
        private ObservableCollection<string> _PortList;

        #endregion Define

        #region Public Properties

        public bool IsEltimaInstall
        {
            get { return _IsEltimaInstall; }
            set
            {
                _IsEltimaInstall = value;
                OnPropertyChanged();
            }
        }

        public string CheckPort01
        {
            get { return _CheckPort01; }
            set
            {
                _CheckPort01 = value;
                OnPropertyChanged();
            }
        }

        public string CheckPort02
        {
            get { return _CheckPort02; }
            set
            {
                _CheckPort02 = value;
                OnPropertyChanged();
            }
        }

        public string CheckPort03
        {
            get { return _CheckPort03; }
            set
            {
                _CheckPort03 = value;
                OnPropertyChanged();
            }
        }

        public string CheckPort04
        {
            get { return _CheckPort04; }
            set
            {
                _CheckPort04 = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged();
            }
        }

        public InterworkPrinterInfo PrinterInfo01
        {
            get { return _PrinterInfo01; }
            set
            {
                _PrinterInfo01 = value;
                OnPropertyChanged();
            }
        }

        public InterworkPrinterInfo PrinterInfo02
        {
            get { return _PrinterInfo02; }
            set
            {
                _PrinterInfo02 = value;
                OnPropertyChanged();
            }
        }

        public InterworkPrinterInfo PrinterInfo03
        {
            get { return _PrinterInfo03; }
            set
            {
                _PrinterInfo03 = value;
                OnPropertyChanged();
            }
        }

        public InterworkPrinterInfo PrinterInfo04
        {
            get { return _PrinterInfo04; }
            set
            {
                _PrinterInfo04 = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> PortList
        {
            get { return _PortList; }
            set
            {
                _PortList = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Properties

        #region Constructors

        public EltimaSettingWindowVM()
        {
            
        }
        #endregion Constructors

        #region Public Methods

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            PortList = new ObservableCollection<string>();
            var ports = System.IO.Ports.SerialPort.GetPortNames();
            foreach (var port in ports.Select((v, i) => new { Port = v, Index = i }))
            {
                var temp = port.Port;
                // Names containing COM in any letter case are kept, and each is inserted at the
                // front, so the list is the reverse of what GetPortNames returned: COM1, COM3
                // becomes COM3, COM1.
                if (temp.ToUpper().Contains("COM"))
                {
                    PortList.Insert(0, temp);
                }
            }

            // Each slot is a new object built from its stored setting, and the window binds to
            // these objects.
            PrinterInfo01 = new InterworkPrinterInfo(Settings.Default.EltimaPrinterInfo01);
            PrinterInfo02 = new InterworkPrinterInfo(Settings.Default.EltimaPrinterInfo02);
            PrinterInfo03 = new InterworkPrinterInfo(Settings.Default.EltimaPrinterInfo03);
            PrinterInfo04 = new InterworkPrinterInfo(Settings.Default.EltimaPrinterInfo04);

            // The core's order interwork reports whether Eltima monitoring is installed; when it
            // is not, a two-line error message is shown.
            IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
            if(!IsEltimaInstall)
            {
                ErrorMessage = "Eltima 시리얼 모니터링 프로그램이\r\n설치되지 않았습니다.";
            }
        }

        /// <summary>
        /// Runs the base handling first: Save stores and applies the settings, Close closes without
        /// saving, and any other command does nothing more here.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Save")
            {
                // 설정값 저장
                Settings.Default.EltimaPrinterInfo01 = new InterworkPrinterInfo(PrinterInfo01);
                Settings.Default.EltimaPrinterInfo02 = new InterworkPrinterInfo(PrinterInfo02);
                Settings.Default.EltimaPrinterInfo03 = new InterworkPrinterInfo(PrinterInfo03);
                Settings.Default.EltimaPrinterInfo04 = new InterworkPrinterInfo(PrinterInfo04);
            }
            else if (obj == "Close")
            {
                WindowClose();
                return;
            }
            else
            {
                return;
            }

            // Settings are persisted before reconnecting, so they stay saved even if a step below
            // throws.
            Settings.Default.Save();

            try
            {
                var printerInfos = new List<InterworkPrinterInfo>(4);
                // Eltima monitoring is disconnected first, then given the new list and connected
                // again; the list always holds all four entries in slot order, read back from the
                // saved settings.
                BrideVexCore.Instance.OrderInterwork.DisconnectSerialMonitoring(InterworkType.Eltima);

                printerInfos.Add(Settings.Default.EltimaPrinterInfo01);
                printerInfos.Add(Settings.Default.EltimaPrinterInfo02);
                printerInfos.Add(Settings.Default.EltimaPrinterInfo03);
                printerInfos.Add(Settings.Default.EltimaPrinterInfo04);

                BrideVexCore.Instance.OrderInterwork.SetSerialMonitoringInterwork(InterworkType.Eltima, printerInfos);
                // The Eltima connection takes the shop's Eltima name and code from the core's shop
                // info.
                BrideVexCore.Instance.OrderInterwork.ConnectSerialMonitoring(InterworkType.Eltima,
                    BrideVexCore.Instance.ShopInfo.EltimaName, BrideVexCore.Instance.ShopInfo.EltimaCode);
            }
            catch (Exception ex)
            {
                // Only the message is shown and nothing is logged; returning here skips
                // WindowClose, so the window stays open to show the error.
                ErrorMessage = ex.Message;
                return;
            }
            
            // Reached only when every reconnection step succeeded.
            WindowClose();
        }

        #endregion Public Methods
    }
}
