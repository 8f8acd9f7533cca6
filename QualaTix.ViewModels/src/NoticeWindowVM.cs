/*
 * Shows unread or edited notices one at a time, with back and next buttons over a list built once
 * in the constructor. Selecting a notice marks it checked. When the window closes, each listed
 * notice is refreshed from the core's notice with the same NoticeSeq, and the read times are
 * written to a file. Banner ad clicks go to the core, and failures are only logged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class NoticeWindowVM : BaseViewModel
    {
        private Notice _SelectedNotice;
        public Notice SelectedNotice
        {
            get => _SelectedNotice;
            set 
            {
                _SelectedNotice = value; 
                OnPropertyChanged("SelectedNotice");
                // Every notice that becomes selected, whether by navigation or by binding, is
                // flagged as checked here.
                SelectedNotice.IsChecked = true;
            }
        }

        private ObservableCollection<Notice> _NotReadNoticeList;
        public ObservableCollection<Notice> NotReadNoticeList
        {
            get => _NotReadNoticeList;
            set 
            {
                _NotReadNoticeList = value;
                OnPropertyChanged("NotReadNoticeList");
            }
        }   

        private ICommand _AdvertiseClickCommand;
        public ICommand AdvertiseClickCommand
        {
            get
            {
                if (_AdvertiseClickCommand == null)
                {
                    _AdvertiseClickCommand = new RelayCommand<Advertise>((advertise) => AdvertiseClickAction(advertise));
                }

                return _AdvertiseClickCommand;
            }
        }

        // 컨스트럭터
        public NoticeWindowVM()
        {
            // A ReadDateTime in year 1 is the default DateTime value, so this takes notices never
            // read. Edited notices are shown again even if they were read before.
            NotReadNoticeList = new ObservableCollection<Notice>(BrideVexCore.Instance.GetShowNoticeList().Where(item => item.ReadDateTime.Year == 1 || item.IsEdited));
            // The close handler is registered only when there is at least one notice, so an empty
            // list saves nothing on close.
            if(NotReadNoticeList != null && 0 < NotReadNoticeList.Count)
            {
                SelectedNotice = NotReadNoticeList[0];
                SelectedNotice.IsChecked = true;
                // 창이 닫힐때 읽음 처리를 저장하기 위해 이벤트를 등록한다.
                OnWindowClosed += NoticeWindowVM_OnWindowClosed;
            }
        }

        // 버튼바 클릭 이벤트
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // IndexOf gives -1 when nothing is selected, so Back fails 0 < -1 and Next fails 0 <
            // Count on an empty list. With 3 notices and index 2, Next checks 3 < 3 and stays on
            // the last one.
            int SelectedNotice_index = NotReadNoticeList.IndexOf(SelectedNotice);

            if (obj == "Close")
            {
                 WindowClose();
            }
            else if (obj == "BackNotice")
            {
                 if(0 < SelectedNotice_index)
                 {
                    SelectedNotice = NotReadNoticeList[SelectedNotice_index - 1];
                 }
            }
            else if (obj == "NextNotice")
            {
                 if(SelectedNotice_index + 1 < NotReadNoticeList.Count)
                 {
                    SelectedNotice = NotReadNoticeList[SelectedNotice_index + 1];
                 }
            }
        }

        // 배너광고를 클릭했을때 로직처리
        private void AdvertiseClickAction(Advertise advertise)
        {
            if(advertise == null)
            {
                return;
            }

            Logger.Info("AdvertiseClickAction : {0}", advertise.AdvertiseSeq);
            // Both catches log and swallow the error, so a failed click report never propagates
            // out of the command.
            try
            {
                BrideVexCore.Instance.AdvertiseClick(advertise);
            }
            catch (RestApiException ex)
            {
                Logger.Error("광고 클릭 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("광고 클릭 오류 오류 Message : {0}",ex.ToString());
            }
        }

        // 창이 닫힐 때 공지 읽음 처리를 저장
        private void NoticeWindowVM_OnWindowClosed(object sender, EventArgs e)
        {
             // Unsubscribing first keeps the save from running again on a later close.
             OnWindowClosed -= NoticeWindowVM_OnWindowClosed;
             foreach(Notice notice in NotReadNoticeList)  // 읽은 메시지 리스트를 돌면서 저장되어 있는 메시지를 찾아 반영
             {
                // Notices missing from the core list keep their current state.
                Notice saveNotice = BrideVexCore.Instance.NoticeList.FirstOrDefault(item => item.NoticeSeq == notice.NoticeSeq);
                if(saveNotice != null)
                {
                     notice.ChangeEditedNotice(saveNotice);
                }
             }

             BrideVexCore.Instance.SaveNoticeListReadTime(Properties.Settings.Default.NoticeReadInfoFileName); // 공지사항 목록을 읽은 시간을 파일로 저장
        }
    }
}
