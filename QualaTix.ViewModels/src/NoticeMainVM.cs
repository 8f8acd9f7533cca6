/*
 * Backs the main notice list. Reflash asks BrideVexCore to fetch notices, takes the list to show
 * and carries each notice's IsChecked over from the previous list by NoticeSeq. The constructor
 * runs Reflash once and starts a 30-second timer, whose tick only replaces NoticeList with the
 * core's current list. Double-clicking a notice toggles its IsChecked, and clicking an
 * advertisement reports the click through the core, logging any error.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class NoticeMainVM : BaseViewModel, IReflash
    {
        /// <summary>
        /// Started in the constructor; each tick reloads NoticeList from the core.
        /// </summary>
        private DispatcherTimer _noticeMainTimer;

        private Notice _SelectedNotice;

        public Notice SelectedNotice
        {
            get { return _SelectedNotice; }
            set
            {
                _SelectedNotice = value;

                OnPropertyChanged("SelectedNotice");
            }
        }

        private ObservableCollection<Notice> _NoticeList;

        public ObservableCollection<Notice> NoticeList
        {
            get { return _NoticeList; }
            set
            {
                _NoticeList = value;

                OnPropertyChanged("NoticeList");
            }
        }

        private ICommand _NoticeDoubleClickCommand;

        public ICommand NoticeDoubleClickCommand
        {
            get
            {
                if (_NoticeDoubleClickCommand == null)
                {
                    _NoticeDoubleClickCommand = new RelayCommand<QualaTix.Models.Notice>(obj =>
                    {
                        NoticeDoubleClickCommandAction(obj);
                    });
                }
                return _NoticeDoubleClickCommand;
            }
        }


        private ICommand _AdvertiseClickCommand;

        public ICommand AdvertiseClickCommand
        {
            get
            {
                if (_AdvertiseClickCommand == null)
                {
                    _AdvertiseClickCommand = new RelayCommand<Advertise>(obj =>
                    {
                        AdvertiseClickAction(obj);
                    });
                }
                return _AdvertiseClickCommand;
            }
        }

        public NoticeMainVM()
        {
            Reflash();

            _noticeMainTimer = new DispatcherTimer();
            _noticeMainTimer.Tick += NoticeMainTimer_Tick;
            _noticeMainTimer.Interval = TimeSpan.FromSeconds(30);
            _noticeMainTimer.Start();
        }

        private void NoticeMainTimer_Tick(object sender, EventArgs e)
        {
            // Unlike Reflash, this does not fetch again and does not carry IsChecked over from the
            // previous list.
            NoticeList = BrideVexCore.Instance.GetShowNoticeList();
        }

        private void NoticeDoubleClickCommandAction(Notice notice)
        {
            // Flips the clicked notice's check mark on the object in the bound list.
            notice.IsChecked = !notice.IsChecked;
        }

        private void AdvertiseClickAction(Advertise advertise)
        {
            // A click with no advertisement attached is ignored.
            if (advertise == null)
            {
                return;
            }
            // Logs the advertisement sequence before calling the core, so the click is recorded
            // even if the call fails.
            Logger.Info("AdvertiseClickAction : {0}", advertise.AdvertiseSeq);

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
                Logger.Error("광고 클릭 오류 오류 Message : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Fetches first and then reads the shown list, so the list reflects the latest fetch when
        /// it succeeds; fetch errors are only logged and the current core list is still used.
        /// </summary>
        public void Reflash()
        {
            try
            {
                BrideVexCore.Instance.GetNoticeList(Settings.Default.NoticeReadInfoFileName, 0, 0);
            }
            catch (RestApiException ex)
            {
                Logger.Error("공지사항 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("공지사항 조회 오류 Message : {0}", ex.ToString());
            }

            var noticeList = BrideVexCore.Instance.GetShowNoticeList();

            foreach (var notice in noticeList)
            {
                // Matches notices by NoticeSeq: if notice 7 was checked in the old list, the new
                // object for 7 is checked too. New notices, and every notice on the first call
                // when NoticeList is still null, get false.
                notice.IsChecked = NoticeList?.FirstOrDefault(item => item.NoticeSeq == notice.NoticeSeq)?.IsChecked ?? false;
            }

            // Assigned only after check states are copied, so the view receives the list in its
            // final state in one change notification.
            NoticeList = noticeList;
        }
    }
}
