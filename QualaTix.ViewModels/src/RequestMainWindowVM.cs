/*
 * Routes requests from view models and background code to the main window through static events,
 * so that senders need no reference to the window. Each Request method writes a debug log entry
 * and then raises its matching event on the WPF UI thread through the application's Dispatcher.
 * Dispatcher.Invoke is synchronous, so the caller waits until every handler has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class RequestMainWindowVM
    {
        /// <summary>
        /// These events are static, so a subscriber stays referenced, and keeps receiving calls,
        /// until it unsubscribes.
        /// </summary>
        public static event RequestSelectedShowViewModelHandler OnSelectedShowViewModel;
        public static event RequestMainWindowVMHandler OnMainWindowVMPropertyChange;
        public static event RequestMainWindowVMHandler OnUpdateIncome;
        public static event RequestShowMessageBoxHandler OnShowMessageBox;
        public static event RequestShowNoticeHandler OnShowNotice;
        public static event RequestShowMessengerMessageHandler OnShowMessengerMessage;
        public static event RequestMainWindowVMHandler OnShowCardDeposit;
        public static event RequestShowToastPopupHandler OnShowToastPopup;
        public static event RequestMainWindowVMHandler OnReflash;
        public static event RequestMainWindowVMHandler OnDispose;

        /// <summary>
        /// The view model is named by its Type. The optional parameter is passed on unchanged, and
        /// it is null when the caller omits it.
        /// </summary>
        public static void RequestSelectedShowViewModel(object sender, Type viewModelType, object parameter = null)
        {
            Logger.Debug("RequestSelectedShowViewModel : " + viewModelType.ToString());
            // The null-conditional invoke turns the request into a no-op when nothing has
            // subscribed. When called from the UI thread, Invoke runs the lambda directly rather
            // than queueing it.
            Application.Current.Dispatcher.Invoke(()=>OnSelectedShowViewModel?.Invoke(sender, viewModelType, parameter));
        }

        public static void RequestMainWindowVMPropertyChange(object sender)
        {
            Logger.Debug("RequestMainWindowVMPropertyChange");
            Application.Current.Dispatcher.Invoke(()=>OnMainWindowVMPropertyChange?.Invoke(sender));
        }
        
        public static void RequestUpdateIncome(object sender)
        {
            Logger.Debug("RequestUpdateIncome");
            Application.Current.Dispatcher.Invoke(()=>OnUpdateIncome?.Invoke(sender));
        }

        public static void RequestShowMessageBox(object sender, string message, string caption = null)
        {
            Logger.Debug("RequestShowMessageBox");
            // Caption defaults to null, and the handler receives it as null when no caption is
            // given.
            Application.Current.Dispatcher.Invoke(()=>OnShowMessageBox?.Invoke(sender, message, caption));
        }


        public static void RequestShowNotice(object sender, Notice notice)
        {
            Logger.Debug("RequestShowNotice");
            Application.Current.Dispatcher.Invoke(()=>OnShowNotice?.Invoke(sender, notice));
        }

        public static void RequestShowMessengerMessage(object sender, ChatItem chatItem)
        {
            Logger.Debug("RequestShowMessengerMessage");
            Application.Current.Dispatcher.Invoke(()=>OnShowMessengerMessage?.Invoke(sender, chatItem));
        }

        public static void RequestShowCardDeposit(object sender)
        {
            Logger.Debug("RequestShowCardDeposit");

            Application.Current.Dispatcher.Invoke(()=> OnShowCardDeposit?.Invoke(sender));
        }

        public static void RequestShowToastPopup(object sender, ToastPopupType toastPopupType, string messgae)
        {
            Logger.Debug("RequestShowToastPopup");
            // Application.Current?. means this request is simply skipped when no WPF Application
            // object exists, rather than dereferencing null as the other methods do.
            Application.Current?.Dispatcher.Invoke(()=>OnShowToastPopup?.Invoke(sender, toastPopupType, messgae));
        }

        public static void RequestReflash(object sender)
        {
            Logger.Debug("RequestReflash");
            Application.Current.Dispatcher.Invoke(()=>OnReflash?.Invoke(sender));
        }

        public static void RequestDispose(object sender)
        {
            Logger.Debug("RequestDispose");
            // Like the others, this raises the event and waits for the handlers to finish before
            // returning to the caller.
            Application.Current.Dispatcher.Invoke(()=>OnDispose?.Invoke(sender));
        }
    }
}
