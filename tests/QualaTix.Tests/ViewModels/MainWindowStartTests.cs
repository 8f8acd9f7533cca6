using System;
using System.Collections.Generic;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using QualaTix.Tests.Api;
using QualaTix.Tests.Interwork;
using QualaTix.ViewModels;
using QualaTix.ViewModels.Properties;
using Xunit;

namespace QualaTix.Tests.ViewModels
{
    /// <summary>What the main window starts after sign-in from the saved settings, and what it hands on to Core.</summary>
    public class MainWindowStartTests : ApiTestBase, IDisposable
    {
        private readonly PtyPair _pty = new PtyPair();
        /// <summary>
        /// xUnit makes a new instance for each test, so these fields hold the settings as they were
        /// before that test.
        /// </summary>
        private readonly bool _isUseInterworkPrint = Settings.Default.IsUseInterworkPrint;
        private readonly InterworkPrinterInfo _virtualPrinterInfo01 = Settings.Default.VirtualPrinterInfo01;
        private readonly PrinterInfo _printerInfo02 = Settings.Default.PrinterInfo02;
        private readonly List<SettingData> _alarmSoundList = Settings.Default.AlarmSoundList;
        private readonly int _alarmVolumeValue = Settings.Default.AlarmVolumeValue;
        private MainWindowVM _mainWindow;

        public MainWindowStartTests(ApiFixture fixture) : base(fixture) { }

        public void Dispose()
        {
            // The window goes first, before the settings are put back and before the pty it may
            // hold open is closed.
            _mainWindow?.Dispose();
            Settings.Default.IsUseInterworkPrint = _isUseInterworkPrint;
            Settings.Default.VirtualPrinterInfo01 = _virtualPrinterInfo01;
            Settings.Default.PrinterInfo02 = _printerInfo02;
            Settings.Default.AlarmSoundList = _alarmSoundList;
            Settings.Default.AlarmVolumeValue = _alarmVolumeValue;
            _pty.Dispose();
        }

        [Fact]
        public void SavedPrintInterworkAndPrinters_AreStartedWithTheMainWindow()
        {
            // Set before the main window is made, since it reads them when it starts.
            Settings.Default.IsUseInterworkPrint = true;
            Settings.Default.VirtualPrinterInfo01 = new InterworkPrinterInfo { IsUse = true, VirtualPort = _pty.Port, OrderAccessPathCode = new CommonCode("BAEMIN", "배달의민족") };
            // No COM9 is opened here. The test only checks that the printer reaches Core under key
            // 2.
            Settings.Default.PrinterInfo02 = new PrinterInfo { Model = PrinterModelType.Sam4s35S, Port = "COM9" };

            _mainWindow = new MainWindowVM();
            _pty.Write(Receipt("서울 강남구 테헤란로 201 5층", "010-4545-1212"));

            WaitForOrder("010-4545-1212");
            Assert.Contains(Server.Store["orders"], o => (string)o["order_destination_tel_no"] == "010-4545-1212" && (string)o["port_name"] == _pty.Port);
            Assert.Equal("COM9", Assert.Single(Core.PrinterInfoLists, kv => kv.Key == 2).Value.Port);
        }

        [Fact]
        public void SavedAlarmChoice_IsHandedToCore()
        {
            // Only the order-receive sound is given: turned off, with the bell.
            Settings.Default.AlarmSoundList = new List<SettingData> { new SettingData { No = (int)SoundType.OrderReceive, Title = "주문 접수", IsChecked = false, AlarmSoundType = AlarmSoundType.Bell } };
            Settings.Default.AlarmVolumeValue = 30;

            _mainWindow = new MainWindowVM();

            Assert.False(Core.SoundSettingDic[SoundType.OrderReceive].IsChecked);
            Assert.Equal(AlarmSoundType.Bell, Core.SoundSettingDic[SoundType.OrderReceive].AlarmSoundType);
            Assert.Equal(30, Core.AlarmVolumeValue);
        }

        [Fact]
        public void WmCopyDataText_IsHandedToCore()
        {
            _mainWindow = new MainWindowVM();

            // An empty text is taken as a syntax error.
            _mainWindow.WmCopyDataText = "";

            Assert.Equal(InterworkReceiveStatus.SyntaxError, _mainWindow.InterworkReceiveStatus);
        }
    }
}
