/*
 * Loads the COM port list and the four stored HHD printer entries for editing, then applies them
 * when the user saves. On Save, ButtonAction reads the PrinterInfo01 to PrinterInfo04 entries that
 * AcyncInitializeData loaded back into the HHD settings and persists them. It then disconnects HHD
 * monitoring, copies the HHD library, hands over the four entries and reconnects. Close just
 * closes the window, and other commands are ignored. An exception from any reconnection step is
 * logged in full and its message shown, leaving the window open.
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
    /// <summary>
    /// Settings window for up to four printer ports monitored as HHD. It works like the
    /// Eltima window, but it does no installation check and it copies the HHD library before
    /// reconnecting.
    /// </summary>
    public class HhdSettingWindowVM : BaseViewModel
    {
        #region Define

        private string _CheckPort01;
        private string _CheckPort02;
        private string _CheckPort03;
        private string _CheckPort04;
        /// <summary>
        /// Set only from the message of an exception thrown while the saved settings are applied.
        /// </summary>
        private string _ErrorMessage;
        /// <summary>
        /// Four editable slots, each built at initialization from the matching HHD setting and
        /// written back on Save.
        /// </summary>
        private InterworkPrinterInfo _PrinterInfo01;
        private InterworkPrinterInfo _PrinterInfo02;
        private InterworkPrinterInfo _PrinterInfo03;
        private InterworkPrinterInfo _PrinterInfo04;
        /// <summary>
        /// Serial port names for selection, rebuilt on each call to AcyncInitializeData.
        /// </summary>
        private ObservableCollection<string> _PortList;

        #endregion Define

        #region Public Properties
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

        public HhdSettingWindowVM()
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
                // Keeps names containing COM regardless of case; inserting at index 0 reverses the
                // GetPortNames order, so COM1, COM2, COM4 is listed as COM4, COM2, COM1.
                if (temp.ToUpper().Contains("COM"))
                {
                    PortList.Insert(0, temp);
                }
            }

            // New objects built from the HHD settings; unlike the Eltima window, no installation
            // check follows.
            PrinterInfo01 = new InterworkPrinterInfo(Settings.Default.HhdPrinterInfo01);
            PrinterInfo02 = new InterworkPrinterInfo(Settings.Default.HhdPrinterInfo02);
            PrinterInfo03 = new InterworkPrinterInfo(Settings.Default.HhdPrinterInfo03);
            PrinterInfo04 = new InterworkPrinterInfo(Settings.Default.HhdPrinterInfo04);
        }

        /// <summary>
        /// Runs the base handling first, then acts only on Save and Close; any other command
        /// returns without changes.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Save")
            {
                // 설정값 저장
                Settings.Default.HhdPrinterInfo01 = new InterworkPrinterInfo(PrinterInfo01);
                Settings.Default.HhdPrinterInfo02 = new InterworkPrinterInfo(PrinterInfo02);
                Settings.Default.HhdPrinterInfo03 = new InterworkPrinterInfo(PrinterInfo03);
                Settings.Default.HhdPrinterInfo04 = new InterworkPrinterInfo(PrinterInfo04);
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

            // Persisted before the reconnection attempt, so a later failure still leaves the new
            // settings stored.
            Settings.Default.Save();

            try
            {
                var printerInfos = new List<InterworkPrinterInfo>(4);
                // HHD monitoring is disconnected first; the library copy, setting the new list and
                // the reconnect then follow in that order.
                BrideVexCore.Instance.OrderInterwork.DisconnectSerialMonitoring(InterworkType.HHD);

                // The list always has four entries in slot order, read back from the settings just
                // saved.
                printerInfos.Add(Settings.Default.HhdPrinterInfo01);
                printerInfos.Add(Settings.Default.HhdPrinterInfo02);
                printerInfos.Add(Settings.Default.HhdPrinterInfo03);
                printerInfos.Add(Settings.Default.HhdPrinterInfo04);

                // The library copy sits inside the try, so if it fails, neither the new list is
                // set nor a connection made.
                BrideVexCore.Instance.OrderInterwork.CopyHhdLibrary();
                BrideVexCore.Instance.OrderInterwork.SetSerialMonitoringInterwork(InterworkType.HHD, printerInfos);
                // HHD connects with null name and code, unlike Eltima, which passes the
                // shop's name and code.
                BrideVexCore.Instance.OrderInterwork.ConnectSerialMonitoring(InterworkType.HHD, null, null);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while only the message is shown;
                // returning keeps the window open.
                Logger.Error(ex.ToString());
                ErrorMessage = ex.Message;
                return;
            }

            // Closes only after every step above succeeded.
            WindowClose();
        }
        #endregion Public Methods
    }
}
