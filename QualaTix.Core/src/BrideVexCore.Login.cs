/*
 * Signs the client in to the shop API and prepares shop state for the session. Login sends the
 * user, machine and OS details, along with a .NET Framework version read from the registry. It
 * stores the returned token and shop info, then loads the receipt path codes. When the response
 * carries logo URLs, it works out local file paths under Resources, starts a background task if
 * any logo file is missing, and points this program's shortcuts at the .ico file. ChangePassword
 * sends a separate PUT with the old and new passwords.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Shell32;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

using System.Drawing.Imaging;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        public void Login(string id, string password, string ip, string mac, string hostName, string nowClientVersion, string caosword)
        {
            JObject jObject = new JObject();
            jObject.Add("userId", id);
            jObject.Add("userPassword", password);
            jObject.Add("userIp", ip);
            jObject.Add("userMacAddress", mac);
            jObject.Add("userHostName", hostName);
            jObject.Add("userOs", "W");
            // Cleared first, so if anything before the token assignment throws, ApiToken stays
            // empty rather than keeping a token from an earlier session.
            ApiToken = string.Empty;

            string releaseVersion = null;
            using (RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                if (RegKey != null && RegKey.GetValue("Release") != null)
                {
                    // Thresholds are checked from highest down and the first match wins. For
                    // example, a Release of 528040 fails the 533320 test, passes the next one and
                    // gives "4.8". A value below 378389 is kept as the raw number.
                    int Releasekey = (int)RegKey.GetValue("Release");
                    if (Releasekey >= 533320)
                        releaseVersion = "4.8.1 or later";
                    else if (Releasekey >= 528040)
                        releaseVersion = "4.8";
                    else if (Releasekey >= 461808)
                        releaseVersion = "4.7.2";
                    else if (Releasekey >= 461308)
                        releaseVersion = "4.7.1";
                    else if (Releasekey >= 460798)
                        releaseVersion = "4.7";
                    else if (Releasekey >= 394802)
                        releaseVersion = "4.6.2";
                    else if (Releasekey >= 394254)
                        releaseVersion = "4.6.1";
                    else if (Releasekey >= 393295)
                        releaseVersion = "4.6";
                    else if (Releasekey >= 379893)
                        releaseVersion = "4.5.2";
                    else if (Releasekey >= 378675)
                        releaseVersion = "4.5.1";
                    else if (Releasekey >= 378389)
                        releaseVersion = "4.5";
                    else
                        releaseVersion = Releasekey.ToString();
                }
            }


            // Fallback for when the v4\Full key or its Release value is absent.
            if (string.IsNullOrEmpty(releaseVersion))
            {
                using (RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
                {
                    // Without the NDP key (no .NET Framework registry, as off Windows) the version
                    // stays null.
                    string[] subkeys = registryKey?.GetSubKeyNames() ?? new string[0];
                    if (subkeys.Contains("v4"))
                    {
                        releaseVersion = "4.0";
                        string[] keyNames = subkeys;
                        // Walks the NDP subkeys themselves, not the children of v4. Each subkey
                        // with a Version value overwrites the previous result, so the last one in
                        // GetSubKeyNames order wins. If none has a Version value, "4.0" stays.
                        for (int i = 0; i < keyNames.Length; ++i)
                        {
                            string keyName = keyNames[i];
                            using (RegistryKey childKey = registryKey.OpenSubKey(keyName))
                            {
                                if (childKey.GetValue("Version") != null)
                                    releaseVersion = childKey.GetValue("Version").ToString();
                            }
                        }
                    }
                    else if (subkeys.Contains("v3.5"))
                    {
                        releaseVersion = "v3.5";
                    }
                }
            }
            Logger.Info("Get .Net Framework Version : {0}", releaseVersion);
            // Sent as the Windows version and the framework version joined by " : ". A null
            // releaseVersion leaves nothing after the separator.
            jObject.Add("userOsVersion", GetWindowsVersion() + " : " + releaseVersion);

            jObject.Add("userClientVersion", nowClientVersion);
            // The third argument is a fixed prefix followed by the decrypted caosword.
            JToken loginToken = Post(ApiAddress + "/pc/v2/login", jObject, "API_KEY_PREFIX_PLACEHOLDER" + caosword.ToDecrypt());
            ApiToken = loginToken["data"]["token"].ToString();
            ShopInfo = JTokenConverter<ShopInfo>.Convert(loginToken["data"]);
            Logger.Info("상점명 : {0}, 상점 ID : {1}, MAC Address : {2}", ShopInfo.ShopName, ShopInfo.ShopIdx, mac);
            // ShopInfo has just been replaced by the converted response data, so the caller's
            // login id must be set after that assignment.
            ShopInfo.ShopLoginId = id;

            //영수증 인쇄 경로 코드 

            JToken receiptToken = Get(string.Format("{0}/common/commonCode?codeGroup={1}", ApiAddress, "ORDER_RECEIPT_PATH"), null);
            var dataToken = receiptToken["data"];

            // The list is created anew on every login, so codes from an earlier login are not
            // kept. Its capacity is preset from the number of entries.
            ShopInfo.OrderReceiptPathList = new List<CommonCode>(dataToken.Count());

            foreach (JToken item in dataToken)
            {
                ShopInfo.OrderReceiptPathList.Add(JTokenConverter<CommonCode>.Convert(item));
            }

            //icon change

            if (ShopInfo.LogoImgUrls != null)
            {
                // One folder per PlanetIdx under the application base directory. The trailing
                // backslash lets file names be appended directly.
                string logoImgDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + string.Format(@"Resources\{0}\", ShopInfo.LogoImgUrls.PlanetIdx);
                
                string logoLoginImgName = ShopInfo.LogoImgUrls.LogoLogin.Substring(ShopInfo.LogoImgUrls.LogoLogin.LastIndexOf('/') + 1);
                Logo128ImgName = ShopInfo.LogoImgUrls.Logo128.Substring(ShopInfo.LogoImgUrls.Logo128.LastIndexOf('/') + 1);

                LogoIco128ImgName = ShopInfo.LogoImgUrls.LogoIco128.Substring(ShopInfo.LogoImgUrls.LogoIco128.LastIndexOf('/') + 1);
                LogoWidgetImgName = ShopInfo.LogoImgUrls.LogoWidget.Substring(ShopInfo.LogoImgUrls.LogoWidget.LastIndexOf('/') + 1);
                Logo22ImgName = ShopInfo.LogoImgUrls.Logo22.Substring(ShopInfo.LogoImgUrls.Logo22.LastIndexOf('/') + 1);

                // If any one of the five files is missing, the folders are created and the
                // background task is started.
                if (!File.Exists(logoImgDirectoryPath + logoLoginImgName)
                    || !File.Exists(logoImgDirectoryPath + Logo22ImgName)
                    || !File.Exists(logoImgDirectoryPath + LogoWidgetImgName)
                    || !File.Exists(logoImgDirectoryPath + Logo128ImgName)
                    || !File.Exists(logoImgDirectoryPath + LogoIco128ImgName))
                {
                    if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Resources"))
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Resources");
                    }

                    if (!Directory.Exists(logoImgDirectoryPath))
                    {
                        Directory.CreateDirectory(logoImgDirectoryPath);
                    }

                    // Started without waiting, so Login carries on while it runs. The paths below
                    // are assigned even if the files do not exist yet.
                    Task.Factory.StartNew(DeleteShopShortcutAndSetIcon);
                }

                ShopInfo.LogoImgUrls.LogoLoginPath = logoImgDirectoryPath + logoLoginImgName;
                ShopInfo.LogoImgUrls.Logo22Path = logoImgDirectoryPath + Logo22ImgName;
                ShopInfo.LogoImgUrls.LogoWidgetPath = logoImgDirectoryPath + LogoWidgetImgName;
                ShopInfo.LogoImgUrls.Logo128Path = logoImgDirectoryPath + Logo128ImgName;
                ShopInfo.LogoImgUrls.LogoIco128Path = logoImgDirectoryPath + LogoIco128ImgName;

                // Raised for TaskBarLogoPath, which is not set here, so that bindings re-read it
                // now that the logo paths have changed.
                OnPropertyChanged("TaskBarLogoPath");

                SetShopShortcutIcon(ShopInfo.LogoImgUrls.LogoIco128Path);
            }
        }

        /// <summary>
        /// Sets icoPath as the icon of this program's "더가치 상점" shortcuts (Login, and the logo download once the .ico is there).
        /// </summary>
        private void SetShopShortcutIcon(string icoPath)
        {
            // Four places are searched: the current user's desktop, the all-users desktop, the
            // public documents folder and a program folder under the all-users start menu.
            List<string> shortcutDirectoryPaths = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Programs\TalviRel\Shop"
            };

            foreach (string shortcutDirectoryPath in shortcutDirectoryPaths)
            {
                // Folders that do not exist on this machine are skipped.
                if (!Directory.Exists(shortcutDirectoryPath))
                {
                    continue;
                }

                // Matches by file name text only. Whether a shortcut belongs to this program is
                // decided further down, by its target.
                IEnumerable<string> shortcutPaths = new List<string>(Directory.GetFiles(shortcutDirectoryPath, "*.lnk")).Where(item => item.Contains("더가치 상점"));
                if (shortcutPaths.Count() <= 0)
                {
                    continue;
                }

                foreach (string shortcutPath in shortcutPaths)
                {
                    try
                    {
                        FileInfo shortcutFile = new FileInfo(shortcutPath);
                        // Creates the shell COM object by CLSID and uses it through dynamic to
                        // open the shortcut's folder and resolve the .lnk into a ShellLinkObject.
                        dynamic shell = Activator.CreateInstance(Type.GetTypeFromCLSID(Guid.Parse("13709620-C279-11CE-A49E-444553540000")));
                        Folder folder = shell.NameSpace(shortcutFile.DirectoryName);
                        FolderItem folderItem = folder.ParseName(shortcutFile.Name);

                        if (folderItem != null)
                        {
                            ShellLinkObject shellLink = (ShellLinkObject)folderItem.GetLink;
                            // Only shortcuts whose target is this running executable (base
                            // directory plus the app domain's friendly name) are changed. Other
                            // shortcuts whose names contain the same text are left alone.
                            if (shellLink.Target.Path == AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName)
                            {
                                // The icon is set only once the .ico file exists. On a login
                                // that started the logo download, the download sets it when
                                // it is done.
                                if (File.Exists(icoPath))
                                {
                                    // Index 0 selects the first icon in the .ico file. Save writes
                                    // the change back to the .lnk.
                                    shellLink.SetIconLocation(icoPath, 0);
                                    shellLink.Save();
                                }
                            }
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Access denials are skipped without logging. Any other error is logged
                        // with the searched folder and the shortcut path, and the loop moves on to
                        // the next shortcut.
                        Logger.Warning("바로가기 아이콘 변경 오류\r\n아이콘 탐색 경로 : {0}\r\n아이콘 변경 경로 : {1}\r\n{2}", shortcutDirectoryPath, shortcutPath, ex);
                    }
                }
            }
        }

        public void ChangePassword(string originLoginPassword, string newLoginPassword)
        {
            JObject jObject = new JObject();
            // The old password is sent only when one is given. A null or empty value omits the
            // field, leaving only the new password in the body.
            if (!string.IsNullOrEmpty(originLoginPassword))
            {
                jObject.Add("originLoginPassword", originLoginPassword);
            }
            jObject.Add("newLoginPassword", newLoginPassword);

            Put(ApiAddress + "/pc/changePassword", jObject);
        }
    }
}
