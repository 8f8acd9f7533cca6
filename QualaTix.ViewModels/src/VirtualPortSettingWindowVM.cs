/*
 * Backs a settings window for four virtual printer port slots, each an InterworkPrinterInfo loaded
 * from application settings in the constructor and edited through bound properties.
 * AcyncInitializeData fills the selectable port lists from serial ports and installed printers. On
 * Save, ButtonAction rejects an in-use slot whose virtual port is shared with another in-use slot.
 * Otherwise it writes all four slots back to settings, saves them, and restarts the order
 * interwork's virtual port connections with the saved values. Each property setter raises a change
 * notification so the bound window refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class VirtualPortSettingWindowVM : BaseViewModel
    {
        #region Field
        /// <summary>
        /// Per-slot messages shown when a slot's virtual port clashes with another slot; only the
        /// Save path sets them.
        /// </summary>
        private string _CheckPort01;
        private string _CheckPort02;
        private string _CheckPort03;
        private string _CheckPort04;
        /// <summary>
        /// Holds the exception message when reconnecting the virtual ports fails after saving.
        /// </summary>
        private string _ErrorMessage;

        /// <summary>
        /// The four editable slots; each is built from its matching VirtualPrinterInfo setting in
        /// the constructor and read back on Save.
        /// </summary>
        private InterworkPrinterInfo _PrinterInfo01;
        private InterworkPrinterInfo _PrinterInfo02;
        private InterworkPrinterInfo _PrinterInfo03;
        private InterworkPrinterInfo _PrinterInfo04;

        /// <summary>
        /// PortList offers only COM ports plus the not-used entry, while OutPortList also offers
        /// installed printers and the all-printers entry.
        /// </summary>
        private ObservableCollection<string> _PortList;
        private ObservableCollection<string> _OutPortList;
        /// <summary>
        /// Fixed baud rate choices, filled once in the constructor.
        /// </summary>
        private ObservableCollection<int> _BaudRateList;
        #endregion
        #region Property
        public string CheckPort01
        {
            get { return _CheckPort01; }
            set
            {
                _CheckPort01 = value;
                OnPropertyChanged("CheckPort01");
            }
        }

        public string CheckPort02
        {
            get { return _CheckPort02; }
            set
            {
                _CheckPort02 = value;
                OnPropertyChanged("CheckPort02");
            }
        }

        public string CheckPort03
        {
            get { return _CheckPort03; }
            set
            {
                _CheckPort03 = value;
                OnPropertyChanged("CheckPort03");
            }
        }

        public string CheckPort04
        {
            get { return _CheckPort04; }
            set
            {
                _CheckPort04 = value;
                OnPropertyChanged("CheckPort04");
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public InterworkPrinterInfo PrinterInfo01
        {
            get { return _PrinterInfo01; }
            set
            {
                _PrinterInfo01 = value;
                OnPropertyChanged("PrinterInfo01");
            }
        }

        public InterworkPrinterInfo PrinterInfo02
        {
            get { return _PrinterInfo02; }
            set
            {
                _PrinterInfo02 = value;
                OnPropertyChanged("PrinterInfo02");
            }
        }

        public InterworkPrinterInfo PrinterInfo03
        {
            get { return _PrinterInfo03; }
            set
            {
                _PrinterInfo03 = value;
                OnPropertyChanged("PrinterInfo03");
            }
        }

        public InterworkPrinterInfo PrinterInfo04
        {
            get { return _PrinterInfo04; }
            set
            {
                _PrinterInfo04 = value;
                OnPropertyChanged("PrinterInfo04");
            }
        }

        public ObservableCollection<string> PortList
        {
            get { return _PortList; }
            set
            {
                _PortList = value;
                OnPropertyChanged("PortList");
            }
        }

        public ObservableCollection<string> OutPortList
        {
            get { return _OutPortList; }
            set
            {
                _OutPortList = value;
                OnPropertyChanged("OutPortList");
            }
        }

        public ObservableCollection<int> BaudRateList
        {
            get { return _BaudRateList; }
            set
            {
                _BaudRateList = value;
                OnPropertyChanged("BaudRateList");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Fills the baud rate choices and builds the four slots from saved settings; the port
        /// lists stay null until AcyncInitializeData runs.
        /// </summary>
        public VirtualPortSettingWindowVM():base()
        {
            BaudRateList = new ObservableCollection<int>();
            BaudRateList.Add(9600);
            BaudRateList.Add(14400);
            BaudRateList.Add(19200);
            BaudRateList.Add(38400);
            BaudRateList.Add(57600);
            BaudRateList.Add(115200);
            BaudRateList.Add(128000);

            PrinterInfo01 = new InterworkPrinterInfo(Properties.Settings.Default.VirtualPrinterInfo01);
            PrinterInfo02 = new InterworkPrinterInfo(Properties.Settings.Default.VirtualPrinterInfo02);
            PrinterInfo03 = new InterworkPrinterInfo(Properties.Settings.Default.VirtualPrinterInfo03);
            PrinterInfo04 = new InterworkPrinterInfo(Properties.Settings.Default.VirtualPrinterInfo04);
        }
        #endregion
        #region Method
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();
            // Both lists are rebuilt from scratch on each call, so a rerun picks up ports attached
            // since the last one.
            PortList = new ObservableCollection<string>();
            OutPortList = new ObservableCollection<string>();
            string[] portNames = SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Length; i++)
            {
                var portname = portNames[i];
                // Names are matched on COM case-insensitively, and others are dropped. Inserting
                // at index 0 reverses the discovered order, so COM1, COM3 becomes COM3, COM1.
                if (portname.ToUpper().Contains("COM"))
                {
                    PortList.Insert(0, portname);
                    OutPortList.Insert(0, portname);
                }
            }

            // Printers are added after the ports, in OutPortList only, in the order the system
            // reports them.
            foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                OutPortList.Add(printerName);
            }
            OutPortList.Add(StringDic.ALL_PRINTER);

            // The not-used entry is always last in both lists.
            PortList.Add(StringDic.NOT_USE_PIRNT);
            OutPortList.Add(StringDic.NOT_USE_PIRNT);
        }
        /// <summary>
        /// Handles the window's button commands by name; strings other than Save and Close do
        /// nothing here beyond the base call.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Save")
            {
                string result;

                // Slots are checked in order from 1 to 4, and only in-use slots are checked. The
                // first clash sets that slot's message and returns before anything is saved, so
                // the window stays open. Example: if slots 1 and 3 are both in use on COM5, slot 1
                // gets the message and slot 3 is not checked.
                if (PrinterInfo01.IsUse)
                {
                    result = CheckAlreadyPort(PrinterInfo01);

                    if (!string.IsNullOrEmpty(result))
                    {
                        CheckPort01 = $"{result}은 이미 사용 중인 포트입니다.";

                        return;
                    }
                }

                if (PrinterInfo02.IsUse)
                {
                    result = CheckAlreadyPort(PrinterInfo02);

                    if (!string.IsNullOrEmpty(result))
                    {
                        CheckPort02 = $"{result}은 이미 사용 중인 포트입니다.";

                        return;
                    }
                }

                if (PrinterInfo03.IsUse)
                {
                    result = CheckAlreadyPort(PrinterInfo03);

                    if (!string.IsNullOrEmpty(result))
                    {
                        CheckPort03 = $"{result}은 이미 사용 중인 포트입니다.";
                        return;
                    }
                }

                if (PrinterInfo04.IsUse)
                {
                    result = CheckAlreadyPort(PrinterInfo04);

                    if (!string.IsNullOrEmpty(result))
                    {
                        CheckPort04 = $"{result}은 이미 사용 중인 포트입니다.";
                        return;
                    }
                }

                // All four slots are stored as new InterworkPrinterInfo objects built from the
                // edited ones, then persisted in one Save call.
                Properties.Settings.Default.VirtualPrinterInfo01 = new InterworkPrinterInfo(PrinterInfo01);
                Properties.Settings.Default.VirtualPrinterInfo02 = new InterworkPrinterInfo(PrinterInfo02);
                Properties.Settings.Default.VirtualPrinterInfo03 = new InterworkPrinterInfo(PrinterInfo03);
                Properties.Settings.Default.VirtualPrinterInfo04 = new InterworkPrinterInfo(PrinterInfo04);

                Properties.Settings.Default.Save();


                // Settings are already saved at this point, so a failure here leaves the new
                // values stored while the window stays open showing ErrorMessage. The slots read
                // back from settings, not the edited ones, are passed to the interwork, in
                // disconnect, set, connect order.
                try
                {
                    List<InterworkPrinterInfo> virtualPrinterInfos = new List<InterworkPrinterInfo>(4);
                    virtualPrinterInfos.Add(Properties.Settings.Default.VirtualPrinterInfo01);
                    virtualPrinterInfos.Add(Properties.Settings.Default.VirtualPrinterInfo02);
                    virtualPrinterInfos.Add(Properties.Settings.Default.VirtualPrinterInfo03);
                    virtualPrinterInfos.Add(Properties.Settings.Default.VirtualPrinterInfo04);

                    Core.BrideVexCore.Instance.OrderInterwork.DisconnectVirtualPort();
                    Core.BrideVexCore.Instance.OrderInterwork.SetVirtualPortInterworks(virtualPrinterInfos);
                    Core.BrideVexCore.Instance.OrderInterwork.ConnectVirtualPort();
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    return;
                }

                // Reached only when validation and reconnection both succeed.
                WindowClose();
            }
            else if (obj == "Close")
            {
                WindowClose();
            }
        }

        /// <summary>
        /// Returns the virtual port of info when more than one in-use slot, info included, uses
        /// that same VirtualPort, and null otherwise. Example: slots 2 and 4 in use on COM7 give a
        /// count of 2, so it returns COM7; a lone slot counts only itself, gives 1 and returns
        /// null. Slots not in use never count toward a clash.
        /// </summary>
        private string CheckAlreadyPort(InterworkPrinterInfo info)
        {
            var result = new List<InterworkPrinterInfo>(4) { PrinterInfo01, PrinterInfo02, PrinterInfo03, PrinterInfo04 }.Where((item) => item.IsUse && item.VirtualPort == info.VirtualPort);

            if (result.Count() <= 1)
            {
                return null;
            }

            return info.VirtualPort;
        }
        #endregion
    }
}
