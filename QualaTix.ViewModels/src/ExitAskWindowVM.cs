/*
 * Handles the exit confirmation window. "Exit" shuts down the whole WPF application and "Cancel"
 * closes only this window. A separate command reports clicks on advertisements to the core.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using QualaTix.Core;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    class ExitAskWindowVM : BaseViewModel
    {
        ICommand _AdvertiseClickCommand;
        /// <summary>
        /// Created lazily on first access and reused afterwards, so every binding shares the same
        /// RelayCommand instance.
        /// </summary>
        public ICommand AdvertiseClickCommand
        {
            get
            {
                if (_AdvertiseClickCommand == null)
                    _AdvertiseClickCommand = new RelayCommand<Advertise>((obj) => this.AdvertiseClickAction(obj));

                return _AdvertiseClickCommand;
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Exit")
            {
                Application.Current.Shutdown();
            }

            if (obj == "Cancel")
            {
                WindowClose();
            }
        }

        /// <summary>
        /// Null advertisements are ignored. A failure from the core is logged with its code for
        /// REST API errors and with the full exception text otherwise. Nothing is rethrown, so a
        /// failed click report leaves the window unaffected.
        /// </summary>
        void AdvertiseClickAction(Advertise advertise)
        {
            if (advertise == null)
                return;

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
    }
}
