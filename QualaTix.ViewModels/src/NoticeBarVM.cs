/*
 * Shows visible notices one at a time in a rotating bar. When the view raises LoadedCommand, the
 * view model asks BrideVexCore to fetch notices, starts a DispatcherTimer and runs one tick at
 * once. Each tick rereads the shown-notice list from the core and moves to the next entry,
 * wrapping to the start. It then sets the next interval from the rendered width of that notice's
 * title, never below 3 seconds. Clicking the bar asks the main window to show the notice currently
 * displayed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class NoticeBarVM : BaseViewModel
    {
        /// <summary>
        /// Kept across ticks and incremented before use, so it points at the notice now shown.
        /// </summary>
        private int _selectedNoticeIndex;
        /// <summary>
        /// Created in LoadedAction; each tick rewrites its Interval for the following notice.
        /// </summary>
        private DispatcherTimer _noticeBarChangeTimer;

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


        private System.Windows.Input.ICommand _LoadedCommand;

        public System.Windows.Input.ICommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new RelayCommand<object>(obj =>
                    {
                        LoadedAction();
                    });
                }
                return _LoadedCommand;
            }
        }


        private System.Windows.Input.ICommand _NoticeClickCommand;

        public System.Windows.Input.ICommand NoticeClickCommand
        {
            get
            {
                if (_NoticeClickCommand == null)
                {
                    _NoticeClickCommand = new RelayCommand<Notice>(obj =>
                    {
                        NoticeClickCommandAction(obj);
                    });
                }
                return _NoticeClickCommand;
            }
        }


        public ObservableCollection<QualaTix.Models.Notice> Notices { get; set; }

        public NoticeBarVM()
        {
        }

        private void LoadedAction()
        {
            try
            {
                // Fetch failures are only logged; the timer below still starts and shows whatever
                // list the core returns.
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

            _noticeBarChangeTimer = new DispatcherTimer();
            _noticeBarChangeTimer.Tick += NoticeBarChangeTimer_Tick;
            _noticeBarChangeTimer.Interval = TimeSpan.FromSeconds(3);
            _noticeBarChangeTimer.Start();
            // Called directly so a notice appears at once instead of after the first interval.
            NoticeBarChangeTimer_Tick(null, null);
        }

        public void NoticeBarChangeTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(3);

            Notices = BrideVexCore.Instance.GetShowNoticeList();

            if (Notices.Count == 0)
            {
                SelectedNotice = null;
                return;
            }
            else
            {
                _selectedNoticeIndex++;

                // Wraps when the end is passed or the list has shrunk: with index 3 and a list cut
                // to 2 entries, the index becomes 4, then 0.
                if (Notices.Count <= _selectedNoticeIndex)
                {
                    _selectedNoticeIndex = 0;
                }

                SelectedNotice = Notices[_selectedNoticeIndex];

                //텍스트 계산 및 시간 설정
                var tb = new System.Windows.Controls.TextBlock
                {
                    Text = SelectedNotice.NoticeTitle,
                    FontSize = 14.0,
                };

                // Measuring against infinite space gives the title's natural one-line width at 14
                // pt.
                tb.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
                tb.Arrange(new Rect(tb.DesiredSize));
                // Allows about 70 pixels per second plus 50 pixels of margin: a 300-pixel title
                // gives 350 / 70 = 5 seconds, and a 100-pixel title gives about 2.14, which is
                // raised to 3.
                timeSpan = TimeSpan.FromSeconds((tb.ActualWidth + 50) / 70.0);

                if (timeSpan < TimeSpan.FromSeconds(3))
                {
                    timeSpan = TimeSpan.FromSeconds(3);
                }

                _noticeBarChangeTimer.Interval = timeSpan;
            }
        }

        private void NoticeClickCommandAction(Notice notice)
        {
            // Passes the notice currently in the bar to the main window's show-notice request.
            RequestMainWindowVM.RequestShowNotice(this, SelectedNotice);
        }
    }
}
