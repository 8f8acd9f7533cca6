/*
 * Backs a password-change form. Every edit to the new or confirmation field compares the two and
 * sets PasswordErrorMessage and IsEnabled from the result. An "Alter" button command asks the core
 * singleton to change the password from the original and shows an alert. It then clears and saves
 * the stored auto-login settings, logs out, opens the login window and requests its own disposal.
 * Errors from these steps are logged and shown through ErrorMessage.
 */
using System;

using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;

namespace QualaTix.ViewModels
{
    public class ModifyPasswordVM : BaseViewModel
    {
        private string _OriginPassword;
        private string _NewPassword;
        private string _RePassword;

        private string _ErrorMessage;
        private string _PasswordErrorMessage;
        private bool _IsEnabled;

        public string OriginPassword
        {
            get { return _OriginPassword; }
            set
            {
                _OriginPassword = value;
                OnPropertyChanged("OriginPassword");
            }
        }

        public string NewPassword
        {
            get { return _NewPassword; }
            set
            {
                _NewPassword = value;
                OnPropertyChanged("NewPassword");

                // Both setters call the check, so IsEnabled stays current whichever field the user
                // edits last.
                CheckPassword();
            }
        }
        public string RePassword
        {
            get { return _RePassword; }
            set
            {
                _RePassword = value;
                OnPropertyChanged("RePassword");

                CheckPassword();
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public string PasswordErrorMessage
        {
            get { return _PasswordErrorMessage; }
            set
            {
                _PasswordErrorMessage = value;
                OnPropertyChanged("PasswordErrorMessage");
            }
        }
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        public ModifyPasswordVM()
        {

        }

        private void CheckPassword()
        {
            // This is a plain string comparison: two nulls or two equal strings pass, but null
            // against an empty string fails; IsEnabled keeps its default false until this first
            // runs.
            if (NewPassword != RePassword)
            {
                PasswordErrorMessage = "신규 비밀번화와 신규 비밀번호 확인이 일치하지 않습니다.";
                IsEnabled = false;
                return;
            }

            PasswordErrorMessage = string.Empty;
            IsEnabled = true;
        }

        /// <summary>
        /// The base handler runs first for every command; only "Alter" is handled here.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Alter")
            {
                try
                {
                    BrideVexCore.Instance.ChangePassword(OriginPassword, NewPassword);

                    BrideVexCore.Instance.AlertMessage = "비밀번호가 변경되었습니다.\r\n다시 로그인해 주세요.";
                    WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);

                    //자동로그인 정보 전체 초기화
                    QualaTix.ViewModels.Properties.Settings.Default.LoginPassword = string.Empty;
                    QualaTix.ViewModels.Properties.Settings.Default.IsAutoLogin = false;

                    // Save persists both cleared values; without it the old password would stay
                    // stored for the next launch.
                    QualaTix.ViewModels.Properties.Settings.Default.Save();

                    //비밀번호 변경 후 강제 로그아웃
                    try
                    {
                        BrideVexCore.Instance.Logout();
                    }
                    catch
                    {
                    }

                    // Whether or not Logout throws, the user is sent to the login window and this
                    // view model is disposed.
                    WindowManager.RequestShowWindow(typeof(LoginWindowVM), null, false);
                    RequestMainWindowVM.RequestDispose(this);
                }
                catch (RestApiException ex)
                {
                    // RestApiException is caught before the general case so its Code is logged
                    // too; in either case this view model stays open and shows the message.
                    Logger.Error("비밀번호 변경 실패 Code : {0}, Message : {1}", ex.Code, ex.Message);

                    this.ErrorMessage = ex.Message;
                }
                catch (Exception ex)
                {
                    Logger.Error("비밀번호 변경 실패 Message : {0}", ex.Message);

                    this.ErrorMessage = ex.Message;
                }
            }
        }
    }
}
