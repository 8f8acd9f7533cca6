using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Mqtt;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class MessageMainVM : BaseViewModel
    {
        #region 속성 정의...

        private FileInfo _AttachFile;
        public bool IsShowChattingRoomSearch
        {
            get { return _IsShowChattingRoomSearch; }
            set { _IsShowChattingRoomSearch = value; OnPropertyChanged("IsShowChattingRoomSearch"); }
        }
        private bool _IsShowChattingRoomSearch;
        public bool IsShowMessageSearch
        {
            get { return _IsShowMessageSearch; }
            set { _IsShowMessageSearch = value; OnPropertyChanged("IsShowMessageSearch"); }
        }
        private bool _IsShowMessageSearch;
        public bool IsEnabledAllRead
        {
            get { return _IsEnabledAllRead; }
            set { _IsEnabledAllRead = value; OnPropertyChanged("IsEnabledAllRead"); }
        }
        private bool _IsEnabledAllRead;
        public bool IsAttachFile
        {
            get { return _IsAttachFile; }
            set { _IsAttachFile = value; OnPropertyChanged("IsAttachFile"); }
        }
        private bool _IsAttachFile;
        public bool IsMessageInputBoxFocus
        {
            get { return _IsMessageInputBoxFocus; }
            set { _IsMessageInputBoxFocus = value; OnPropertyChanged("IsMessageInputBoxFocus"); }
        }
        private bool _IsMessageInputBoxFocus;
        public string ChattingRoomSearchKeyword
        {
            get { return _ChattingRoomSearchKeyword; }
            set
            {
                _ChattingRoomSearchKeyword = value;

                OnPropertyChanged("ChattingRoomSearchKeyword");
                ApplyFilter(!string.IsNullOrEmpty(value) ? value : string.Empty);
            }
        }
        private string _ChattingRoomSearchKeyword;
        public string MessageSearchKeyword
        {
            get { return _MessageSearchKeyword; }
            set { _MessageSearchKeyword = value; OnPropertyChanged("MessageSearchKeyword"); }
        }
        private string _MessageSearchKeyword;
        public string InputMessageText
        {
            get { return _InputMessageText; }
            set { _InputMessageText = value; OnPropertyChanged("InputMessageText"); }
        }
        private string _InputMessageText;
        public ChattingRoom SelectedChattingRoom
        {
            get { return _SelectedChattingRoom; }
            set
            {
                _SelectedChattingRoom = value;
                OnPropertyChanged("SelectedChattingRoom");

                IsShowMessageSearch = false;
                MessageSearchKeyword = string.Empty;
            }
        }
        private ChattingRoom _SelectedChattingRoom;

        public ObservableCollection<ChattingRoom> ChattingRoomList
        {
            get { return _ChattingRoomList; }
            set { _ChattingRoomList = value; OnPropertyChanged("ChattingRoomList"); }
        }
        private ObservableCollection<ChattingRoom> _ChattingRoomList;
        public ObservableCollection<ChattingRoom> ShowChattingRoomList
        {
            get { return _ShowChattingRoomList; }
            set { _ShowChattingRoomList = value; OnPropertyChanged("ShowChattingRoomList"); }
        }
        private ObservableCollection<ChattingRoom> _ShowChattingRoomList;
        public ICommand ChattingRoomListDoubleClickCommand
        {
            get
            {
                if (_ChattingRoomListDoubleClickCommand == null)
                {
                    _ChattingRoomListDoubleClickCommand = new RelayCommand<ChattingRoom>((obj) => { ChattingRoomListDoubleClickCommandAction(obj); });
                }

                return _ChattingRoomListDoubleClickCommand;
            }
        }
        private ICommand _ChattingRoomListDoubleClickCommand;
        public ICommand TextBoxCommand
        {
            get
            {
                if (_TextBoxCommand == null)
                {
                    _TextBoxCommand = new RelayCommand<string>((obj) => { TextBoxCommandAction(obj); });
                }

                return _TextBoxCommand;
            }
        }
        private ICommand _TextBoxCommand;
        public ICommand MessageScrollSetZeroCommand
        {
            get
            {
                if (_MessageScrollSetZeroCommand == null)
                {
                    _MessageScrollSetZeroCommand = new RelayCommand<string>((obj) => { MessageScrollSetZeroAction(); });
                }

                return _MessageScrollSetZeroCommand;
            }
        }
        private ICommand _MessageScrollSetZeroCommand;
        public ICommand AdvertiseClickCommand
        {
            get
            {
                if (_AdvertiseClickCommand == null)
                {
                    _AdvertiseClickCommand = new RelayCommand<Advertise>((obj) => { AdvertiseClickAction(obj); });
                }

                return _AdvertiseClickCommand;
            }
        }
        private ICommand _AdvertiseClickCommand;
        #endregion

        #region 이벤트 핸들러 정의...
        #endregion

        public MessageMainVM()
        {
            try
            {
                ChattingRoomList = BrideVexCore.Instance.GetChttingRoomList();

                if (ChattingRoomList.FirstOrDefault((item) => item.ChattingRoomUserIdx == BrideVexCore.Instance.ShopInfo.CompanyIdx) == null)
                {
                    BrideVexCore.Instance.CreateChttingRoom(BrideVexCore.Instance.ShopInfo.CompanyIdx);
                    System.Threading.Thread.Sleep(1000);
                    ChattingRoomList = BrideVexCore.Instance.GetChttingRoomList();
                }

                ShowChattingRoomList = new ObservableCollection<ChattingRoom>(ChattingRoomList);

                IsSelectedCahgned += MessageMainVM_IsSelectedCahgned;
            }
            catch (RestApiException e)
            {
                Logger.Error("채팅방 리스트 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 리스트 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("채팅방 리스트 조회 오류 Message : {0}", e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 리스트 조회 오류");
            }

            BrideVexCore.Instance.MqttClient.OnMqttMessageEvent += MqttClient_OnMqttMessageEvent;
            NonReadMessageCountCheck();
        }
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            if (_ChattingRoomList != null)
            {
                foreach (var item in _ChattingRoomList)
                {
                    item.IsBeforeMessageEnd = false;
                }
            }

            IsMessageInputBoxFocus = true;
        }

        private void MessageMainVM_IsSelectedCahgned(object sender, EventArgs e)
        {
            if (!IsSelected)
            {
                SelectedChattingRoom = null;
            }
        }
        private void ApplyFilter(string filter)
        {
            if (string.IsNullOrEmpty(filter))
            {
                ShowChattingRoomList = new ObservableCollection<ChattingRoom>(ChattingRoomList);
            }
            else
            {
                ShowChattingRoomList = new ObservableCollection<ChattingRoom>(ChattingRoomList.Where(item => StringHelper.IsContainsStringOrChosung(item.ChattingRoomUserName, filter)));
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == null)
            {
                return;
            }

            switch (obj)
            {
                case "Attach":
                    {
                        var fileDialog = new OpenFileDialog();
                        fileDialog.Title = "파일 첨부";

                        if (fileDialog.ShowDialog() == true)
                        {
                            _AttachFile = new FileInfo(fileDialog.FileName);
                            IsAttachFile = true;

                            var tempFiles = fileDialog.FileName.Split((@"\").ToCharArray());
                            InputMessageText = tempFiles[tempFiles.Length - 1];
                        }

                        break;
                    }
                case "Search":
                    {
                        IsShowChattingRoomSearch = true;
                        break;
                    }
                case "SearchClose":
                    {
                        IsShowChattingRoomSearch = false;
                        ChattingRoomSearchKeyword = string.Empty;
                        break;
                    }
                case "MessageClose":
                    {
                        SelectedChattingRoom = null;
                        break;
                    }
                case "MessageSearchOpen":
                    {
                        IsShowMessageSearch = true;
                        break;
                    }
                case "MessageSearchClose":
                    {
                        IsShowMessageSearch = false;
                        MessageSearchKeyword = string.Empty;
                        break;
                    }
                case "InputMessageTextReset":
                    {
                        InputMessageText = string.Empty;
                        IsAttachFile = false;
                        _AttachFile = null;
                        break;
                    }
                case "AllReadMessage":
                    {
                        try
                        {
                            BrideVexCore.Instance.SetAllChattingRoomRead();

                            foreach (var item in ChattingRoomList)
                            {
                                item.ChattingRoomUserReadCount = 0;
                            }
                        }
                        catch (RestApiException e)
                        {
                            Logger.Error("채팅방 모두 읽음 처리 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 모두 읽음 처리 오류");
                        }
                        catch (Exception e)
                        {
                            Logger.Error("채팅방 모두 읽음 처리 오류 Message : {0}", e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 모두 읽음 처리 오류");
                        }

                        NonReadMessageCountCheck();
                        break;
                    }
                case "SendMessage":
                    {
                        try
                        {
                            if (_AttachFile == null && string.IsNullOrEmpty(InputMessageText))
                            {
                                RequestMainWindowVM.RequestShowToastPopup(this, ToastPopupType.Warning, "메시지를 입력하세요.");
                                return;
                            }

                            BrideVexCore.Instance.SendMessage(SelectedChattingRoom, InputMessageText, _AttachFile);

                            var newMsg = new ChatItem();
                            newMsg.IsMyChat = true;
                            newMsg.ChattingRoomMessage = IsAttachFile ? _AttachFile.FullName : InputMessageText;
                            newMsg.ChattingRoomMessageRegDatetime = DateTime.Now;

                            if (IsAttachFile)
                            {
                                var ext = Path.GetExtension(_AttachFile.Name).ToUpper();
                                if (ext.Contains("JPG") || ext.Contains("PNG") || ext.Contains("BMP") || ext.Contains("JPEG"))
                                {
                                    newMsg.ChattingRoomMessageType = ChattingMessageType.I;
                                }
                                else
                                {
                                    newMsg.ChattingRoomMessageType = ChattingMessageType.F;
                                }
                            }
                            else
                            {
                                newMsg.ChattingRoomMessageType = ChattingMessageType.M;
                            }

                            if (SelectedChattingRoom.MessageList.Count >= 1)
                            {
                                if (SelectedChattingRoom.MessageList[SelectedChattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Year !=
                                    newMsg.ChattingRoomMessageRegDatetime.Year ||
                                    SelectedChattingRoom.MessageList[SelectedChattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Month !=
                                    newMsg.ChattingRoomMessageRegDatetime.Month ||
                                    SelectedChattingRoom.MessageList[SelectedChattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Day !=
                                    newMsg.ChattingRoomMessageRegDatetime.Day)
                                {
                                    var DateTimeDate = new ChatItem();
                                    DateTimeDate.IsDateTimeDate = true;
                                    DateTimeDate.ChattingRoomMessageRegDatetime = newMsg.ChattingRoomMessageRegDatetime;
                                    SelectedChattingRoom.MessageList.Add(DateTimeDate);
                                }
                            }
                            else
                            {
                                var DateTimeDate = new ChatItem();
                                DateTimeDate.IsDateTimeDate = true;
                                DateTimeDate.ChattingRoomMessageRegDatetime = newMsg.ChattingRoomMessageRegDatetime;
                                SelectedChattingRoom.MessageList.Add(DateTimeDate);
                            }

                            SelectedChattingRoom.MessageList.Add(newMsg);
                            SelectedChattingRoom.ChattingRoomMessage = newMsg.ChattingRoomMessage;
                            SelectedChattingRoom.ChattingRoomMessageRegDatetime = newMsg.ChattingRoomMessageRegDatetime;
                        }
                        catch (RestApiException e)
                        {
                            IsMessageInputBoxFocus = false;
                            Logger.Error("메시지 전송 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "메시지 전송 오류");
                        }
                        catch (Exception e)
                        {
                            IsMessageInputBoxFocus = false;
                            Logger.Error("메시지 전송 오류 Message : {0}", e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메시지 전송 오류");
                        }

                        InputMessageText = string.Empty;
                        IsAttachFile = false;
                        _AttachFile = null;
                        break;
                    }
            }
        }

        private void ChattingRoomListDoubleClickCommandAction(ChattingRoom obj)
        {
            if (obj != null && obj.ChattingRoomSeq != 0)
            {
                Logger.Debug("채팅방 리스트에서 참여자가 {0}인 더블클릭 감지되었습니다.", obj.ChattingRoomUserName);

                try
                {
                    obj.NowCurPage = 0;
                    obj.IsBeforeMessageEnd = false;
                    SelectedChattingRoom = BrideVexCore.Instance.GetChttingRoomMessage(obj, 30);
                }
                catch (RestApiException e)
                {
                    Logger.Error("채팅방 메시지 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                    RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 메시지 조회 오류");
                    return;
                }
                catch (Exception e)
                {
                    Logger.Error("채팅방 메시지 조회 오류 : {0}", e.ToString());
                    RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 메시지 조회 오류");
                    return;
                }

                obj.ChattingRoomUserReadCount = 0;
                NonReadMessageCountCheck();
            }
        }
        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);

            switch (obj)
            {
                case "SearchChattingRoom":
                    ApplyFilter(ChattingRoomSearchKeyword);
                    break;
            }
        }
        private void MessageScrollSetZeroAction()
        {
            Logger.Debug("MessageScrollSetZeroAction");

            if (SelectedChattingRoom == null || SelectedChattingRoom.IsBeforeMessageEnd == true)
            {
                return;
            }

            try
            {
                SelectedChattingRoom = BrideVexCore.Instance.GetChttingRoomMessage(SelectedChattingRoom, 30);
            }
            catch (RestApiException e)
            {
                Logger.Error("채팅방 메시지 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 메시지 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("채팅방 메시지 조회 오류 : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 메시지 조회 오류");
            }
        }
        private void AdvertiseClickAction(Advertise advertise)
        {
            if (advertise == null)
            {
                return;
            }

            Logger.Info("AdvertiseClickAction : {0}", advertise.AdvertiseSeq);

            try
            {
                BrideVexCore.Instance.AdvertiseClick(advertise);
            }
            catch (RestApiException e)
            {
                Logger.Error("광고 클릭 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                return;
            }
            catch (Exception e)
            {
                Logger.Error("광고 클릭 오류 오류 Message : {0}", e.ToString());
                return;
            }
        }
        private void NonReadMessageCountCheck()
        {
            if (ChattingRoomList == null)
            {
                return;
            }

            BrideVexCore.Instance.ChattingCount = ChattingRoomList.Sum(item => item.ChattingRoomUserReadCount);
            IsEnabledAllRead = BrideVexCore.Instance.ChattingCount != 0;
            RequestMainWindowVM.RequestMainWindowVMPropertyChange(this);
        }
        private void SetChattingRoomRead(ChattingRoom chattingRoom)
        {
            try
            {
                BrideVexCore.Instance.SetChattingRoomRead(chattingRoom);
                chattingRoom.ChattingRoomUserReadCount = 0;
            }
            catch (RestApiException e)
            {
                Logger.Error("채팅방 읽음 변경 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
            }
            catch (Exception e)
            {
                Logger.Error("채팅방 읽음 변경 오류 : {0}", e.ToString());
            }
        }

        /// <summary>
        /// Public Method : 특정 UserIdx 채팅방을 조회하여 표시
        /// </summary>
        public void ShowChattingMessageToUserIdx(string userIdx)
        {
            if (userIdx != "MenuClick")
            {
                var item = ChattingRoomList.FirstOrDefault((room) => room.ChattingRoomUserIdx == userIdx);

                if (item == null)
                {
                    try
                    {
                        BrideVexCore.Instance.CreateChttingRoom(userIdx);
                        System.Threading.Thread.Sleep(1000);
                    }
                    catch (RestApiException e)
                    {
                        Logger.Error("채팅방 생성 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                        RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 생성 오류");
                        return;
                    }
                    catch (Exception e)
                    {
                        Logger.Error("채팅방 생성 오류 : {0}", e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 생성 오류");
                        return;
                    }

                    try
                    {
                        ChattingRoomList = BrideVexCore.Instance.GetChttingRoomList();
                        ShowChattingRoomList = new ObservableCollection<ChattingRoom>(ChattingRoomList);
                    }
                    catch (RestApiException e)
                    {
                        Logger.Error("채팅방 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                        RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 조회 오류");
                        return;
                    }
                    catch (Exception e)
                    {
                        Logger.Error("채팅방 조회 오류 : {0}", e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 조회 오류");
                        return;
                    }

                    item = ChattingRoomList.FirstOrDefault((room) => room.ChattingRoomUserIdx == userIdx);
                }

                if (item == null)
                {
                    Logger.Error("채팅방이 없음. chattingRoom == null");
                    RequestMainWindowVM.RequestShowMessageBox(this, "표시할 채팅방이 없습니다.", "채팅방 조회 오류");
                    return;
                }

                if (item.MessageList?.Count >= 1)
                {
                    SelectedChattingRoom = item;
                    SetChattingRoomRead(item);

                    NonReadMessageCountCheck();
                    return;
                }

                try
                {
                    SelectedChattingRoom = BrideVexCore.Instance.GetChttingRoomMessage(item, 30);
                }
                catch (RestApiException e)
                {
                    Logger.Error("채팅방 메시지 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                    RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 메시지 조회 오류");
                    return;
                }
                catch (Exception e)
                {
                    Logger.Error("채팅방 메시지 조회 오류 : {0}", e.ToString());
                    RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 메시지 조회 오류");
                    return;
                }

                SetChattingRoomRead(item);
                NonReadMessageCountCheck();
            }
        }

        private void MqttClient_OnMqttMessageEvent(object sender, string message)
        {
            var jtoken = JToken.Parse(message);

            var metaObj = jtoken["meta"];
            var dataObj = jtoken["data"];

            if (metaObj["action"].ToString().ToUpper() == "MESSAGE")
            {
                Logger.Debug("MQTT Message Receive :\r\n{0}", message);

                BrideVexCore.Instance.PlaySound(Settings.Default.SoundVolumeType, SoundType.NewMessage);

                var chatItem = JTokenConverter<ChatItem>.Convert(dataObj);

                Logger.Info("MQTT Receive ChattingRoomSeq : {0}, ChattingRoomMessageSeq : {1}", chatItem.ChattingRoomSeq, chatItem.ChattingRoomMessageSeq);

                var chattingRoom = ChattingRoomList.FirstOrDefault((item) => item.ChattingRoomSeq == chatItem.ChattingRoomSeq);

                if (chattingRoom == null)
                {
                    try
                    {
                        ChattingRoomList = BrideVexCore.Instance.GetChttingRoomList();
                        ShowChattingRoomList = new ObservableCollection<ChattingRoom>(ChattingRoomList);
                    }
                    catch (RestApiException e)
                    {
                        Logger.Error("채팅방 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                        RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 조회 오류");
                        return;
                    }
                    catch (Exception e)
                    {
                        Logger.Error("채팅방 조회 오류 : {0}", e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 조회 오류");
                        return;
                    }

                    chattingRoom = ChattingRoomList.FirstOrDefault((item) => item.ChattingRoomSeq == chatItem.ChattingRoomSeq);
                }

                if (chattingRoom == null)
                {
                    Logger.Error("채팅방이 없음. chattingRoom == null");
                    RequestMainWindowVM.RequestShowMessageBox(this, "표시할 채팅방이 없습니다.", "채팅방 조회 오류");
                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (chattingRoom.MessageList != null && chattingRoom.MessageList.Count >= 1)
                    {
                        if (chattingRoom.MessageList[chattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Year !=
                            chatItem.ChattingRoomMessageRegDatetime.Year ||
                            chattingRoom.MessageList[chattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Month !=
                            chatItem.ChattingRoomMessageRegDatetime.Month ||
                            chattingRoom.MessageList[chattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime.Day !=
                            chatItem.ChattingRoomMessageRegDatetime.Day)
                        {
                            var DateTimeDate = new ChatItem();
                            DateTimeDate.IsDateTimeDate = true;
                            DateTimeDate.ChattingRoomMessageRegDatetime = chatItem.ChattingRoomMessageRegDatetime;
                            chattingRoom.MessageList.Add(DateTimeDate);
                        }

                        chattingRoom.MessageList.Add(chatItem);
                        chattingRoom.ChattingRoomMessageType = chatItem.ChattingRoomMessageType;
                        chattingRoom.ChattingRoomMessage = chatItem.ChattingRoomMessage;
                        chattingRoom.ChattingRoomMessageRegDatetime = chatItem.ChattingRoomMessageRegDatetime;
                    }
                    else
                    {
                        try
                        {
                            chattingRoom = BrideVexCore.Instance.GetChttingRoomMessage(chattingRoom, 30);
                        }
                        catch (RestApiException e)
                        {
                            Logger.Error("채팅방 메시지 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "채팅방 메시지 조회 오류");
                            return;
                        }
                        catch (Exception e)
                        {
                            Logger.Error("채팅방 메시지 조회 오류 : {0}", e.ToString());
                            RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "채팅방 메시지 조회 오류");
                            return;
                        }
                    }
                });

                if (SelectedChattingRoom != null && SelectedChattingRoom.ChattingRoomSeq == chattingRoom.ChattingRoomSeq)
                {
                    SetChattingRoomRead(chattingRoom);
                }
                else
                {
                    chattingRoom.ChattingRoomUserReadCount++;
                    NonReadMessageCountCheck();
                }

                chattingRoom.MemberPropertyChanged(); // 갱신안되는 문제가 있어 강제로 변경

                if (!this.IsSelected)
                {
                    RequestMainWindowVM.RequestShowMessengerMessage(this, chatItem);
                }

                if (chattingRoom.ChattingRoomUserIdx != BrideVexCore.Instance.ShopInfo.CompanyIdx)
                {
                    if (ShowChattingRoomList.FirstOrDefault((item) => item.ChattingRoomUserIdx == chattingRoom.ChattingRoomUserIdx) != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ShowChattingRoomList.Move(ShowChattingRoomList.IndexOf(chattingRoom), 1);
                        });
                    }
                }

                ChattingRoomList.OrderBy(x => x.OrderByNumbering).ThenByDescending(item => item.ChattingRoomMessageRegDatetime);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            BrideVexCore.Instance.MqttClient.OnMqttMessageEvent -= MqttClient_OnMqttMessageEvent;
        }
    }
}
