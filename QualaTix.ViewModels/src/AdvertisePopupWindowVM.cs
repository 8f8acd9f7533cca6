using System;
using System.Windows;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using Properties = QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// This is the popup that shows an advertisement. It reports ad clicks and can be hidden for
    /// the rest of the day.
    /// </summary>
    internal class AdvertisePopupWindowVM : BaseViewModel
    {
        private ICommand _AdvertiseClickCommand;

        public ICommand AdvertiseClickCommand
        {
            get
            {
                // The command is created lazily on first access and then reused.
                if (_AdvertiseClickCommand == null)
                {
                    _AdvertiseClickCommand = new RelayCommand<Advertise>((obj) =>
                    {
                        AdvertiseClickAction(obj);
                    });
                }

                return _AdvertiseClickCommand;
            }
        }

        /// <summary>
        /// View에서 버튼 클릭 시 기능 추가, RelayCommand 대체 Method
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "TodayNoShow")
            {
                // Only the current time is stored here, and the settings are saved right away so
                // the choice survives a restart. Any comparison against this date happens
                // elsewhere.
                Properties.Settings.Default.TodayNoShowDate = DateTime.Now;
                Properties.Settings.Default.Save();
                WindowClose();
            }
            else if (obj == "Close")
            {
                WindowClose();
            }
        }

        /// <summary>
        /// 광고 클릭 시 이벤트
        /// </summary>
        private void AdvertiseClickAction(Advertise advertise)
        {
            // A null ad from the view is ignored.
            if(advertise == null)
            {
                return;
            }

            Logger.Info("AdvertiseClickAction : {0}", advertise.AdvertiseSeq);
            // Click reporting errors are only logged, so a failure never interrupts the user or
            // closes the popup.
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

    }
}
