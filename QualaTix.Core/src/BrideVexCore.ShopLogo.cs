using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        /// <summary>
        /// Win32 SYSTEMTIME for SetSystemTime (fields in Win32 order).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }

        /// <summary>
        /// Sound output for PlaySound: one sound at a time, the alarm first and then the order's TTS.
        /// </summary>
        private static class PrintWindow
        {
            public static void SoundPrint(BrideVexCore core, SoundVolumeType soundVolumeType, SoundType soundType, OrderInfo orderInfo)
            {
                lock (core._soundLocker)
                {
                    core.PlayAlarmSound(soundVolumeType, soundType);

                    // SelfVolumeNoneTts plays the alarm only.
                    if (soundVolumeType != SoundVolumeType.SelfVolumeNoneTts)
                    {
                        core.PlayTtsSound(soundType, orderInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Next receipt still pending on the named virtual port, or null when none is.
        /// </summary>
        public byte[] GetPortData(string virtualPortName)
        {
            return OrderInterwork.GetPortData(virtualPortName);
        }

        #region 상점 로고

        public string Logo128ImgName { get; set; }
        public string LogoIco128ImgName { get; set; }
        public string LogoWidgetImgName { get; set; }
        public string Logo22ImgName { get; set; }

        /// <summary>
        /// Downloads the shop's logo files that are missing into Resources\{PlanetIdx}\, then sets the
        /// .ico as the icon of this program's "더가치 상점" shortcuts (the ones Login skips while the
        /// .ico is not there yet).
        /// </summary>
        public void DeleteShopShortcutAndSetIcon()
        {
            LogoImgUrls logoImgUrls = ShopInfo?.LogoImgUrls;
            if (logoImgUrls == null)
            {
                return;
            }

            string logoImgDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + string.Format(@"Resources\{0}\", logoImgUrls.PlanetIdx);
            string logoLoginImgName = logoImgUrls.LogoLogin.Substring(logoImgUrls.LogoLogin.LastIndexOf('/') + 1);
            var downloads = new[]
            {
                new KeyValuePair<string, string>(logoImgUrls.LogoLogin, logoLoginImgName),
                new KeyValuePair<string, string>(logoImgUrls.Logo22, Logo22ImgName),
                new KeyValuePair<string, string>(logoImgUrls.LogoWidget, LogoWidgetImgName),
                new KeyValuePair<string, string>(logoImgUrls.Logo128, Logo128ImgName),
                new KeyValuePair<string, string>(logoImgUrls.LogoIco128, LogoIco128ImgName),
            };

            using (WebClient webClient = new WebClient())
            {
                foreach (KeyValuePair<string, string> download in downloads)
                {
                    string path = logoImgDirectoryPath + download.Value;
                    if (File.Exists(path))
                    {
                        continue;
                    }

                    try
                    {
                        Directory.CreateDirectory(logoImgDirectoryPath);
                        webClient.DownloadFile(download.Key, path);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning("로고 다운로드 오류 Url : {0}, Path : {1}\r\n{2}", download.Key, path, ex);
                        File.Delete(path);
                    }
                }
            }

            SetShopShortcutIcon(logoImgDirectoryPath + LogoIco128ImgName);
        }

        #endregion 상점 로고
    }
}
