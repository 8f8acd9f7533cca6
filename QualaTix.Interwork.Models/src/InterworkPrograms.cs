// Stand-in: installing, removing and probing the outside programs (the virtual-port driver, the
// HHD and Eltima serial-monitoring drivers) is not rebuilt here. Install throws, so the caller
// shows its install-failed message; delete and library copy only log. The probes answer from what
// this machine shows: the HHD driver file Core also looks for, and, for the virtual port, whether
// a configured port is present.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    internal static class InterworkPrograms
    {
        private static readonly string[] HhdLibraryPaths =
        {
            @"C:\Program Files\HHD Software\Serial Port Monitoring Control\bin\x64\hhdspmc.dll",
            @"C:\Program Files\HHD Software\Serial Port Monitoring Control\bin\x86\hhdspmc.dll"
        };

        /// <summary>
        /// True when at least one configured entry has a port name that is either listed by
        /// SerialPort.GetPortNames or exists as a file path. An empty list gives false.
        /// </summary>
        public static bool IsVirtualPortInstalled(List<InterworkPrinterInfo> virtualPortInfos)
        {
            var portNames = SerialPort.GetPortNames();
            return virtualPortInfos.Any(x => !string.IsNullOrEmpty(x.VirtualPort) && (portNames.Contains(x.VirtualPort) || File.Exists(x.VirtualPort)));
        }

        public static bool IsSerialMonitoringInstalled(InterworkType interworkType)
        {
            if (interworkType == InterworkType.HHD)
            {
                // Finding either the x64 or the x86 library file is enough.
                return HhdLibraryPaths.Any(File.Exists);
            }
            // Every type other than HHD, Eltima included, reports not installed.
            return false;
        }

        public static void CopyHhdLibrary(Action<LogLevel, string, object[]> log)
        {
            log(LogLevel.Warning, "HHD 라이브러리 복사는 이 빌드에 포함되어 있지 않습니다.", new object[0]);
        }

        /// <summary>
        /// This method always logs and then throws InterworkException, so the caller goes to its
        /// install-failed path. Delete and CopyHhdLibrary only log.
        /// </summary>
        public static void Install(InterworkType interworkType, string name, string code, Action<LogLevel, string, object[]> log)
        {
            log(LogLevel.Warning, "[{0}] 프로그램 설치는 이 빌드에 포함되어 있지 않습니다.", new object[] { interworkType });
            throw new InterworkException(string.Format("[{0}] 프로그램 설치는 이 빌드에 포함되어 있지 않습니다.", interworkType));
        }

        public static void Delete(InterworkType interworkType, Action<LogLevel, string, object[]> log)
        {
            log(LogLevel.Warning, "[{0}] 프로그램 삭제는 이 빌드에 포함되어 있지 않습니다.", new object[] { interworkType });
        }
    }
}
