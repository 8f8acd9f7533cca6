/*
 * Lets the user pick and maintain a list of order memos, kept separately for delivery and takeout
 * as chosen by BrideVexCore.Instance.IsDeliveryMemo. The editable ShowMemoList is copied from the
 * matching application settings list. Additions and deletions change only that collection until
 * SetMemo writes it back and saves the settings. The chosen memo text leaves through
 * BrideVexCore.Instance.DeliveryMemo: SetMemo puts the selected memo's Content there, and Close
 * sets it to an empty string.
 */
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class OrderMemoWindowVM : BaseViewModel
    {
        private OrderMemoConfig _config;
        private MemoData _SelectedMemo;
        private ObservableCollection<MemoData> _ShowMemoList;
        private ObservableCollection<OrderMemoData> _MemoList;
        private ICommand _ListBoxItemButtonCommand;

        public MemoData SelectedMemo
        {
            get
            {
                return _SelectedMemo;
            }
            set
            {
                _SelectedMemo = value;
                base.OnPropertyChanged("SelectedMemo");
            }
        }

        public ObservableCollection<MemoData> ShowMemoList
        {
            get
            {
                return _ShowMemoList;
            }
            set
            {
                _ShowMemoList = value;
                base.OnPropertyChanged("ShowMemoList");
            }
        }

        public ObservableCollection<OrderMemoData> MemoList
        {
            get
            {
                return _MemoList;
            }
            set
            {
                _MemoList = value;
                base.OnPropertyChanged("MemoList");
            }
        }

        public ICommand ListBoxItemButtonCommand
        {
            get
            {
                if (_ListBoxItemButtonCommand == null)
                {
                    _ListBoxItemButtonCommand = new RelayCommand<object>((obj) =>
                    {
                        ListBoxItemButtonCommandAction(obj);
                    });
                }
                return _ListBoxItemButtonCommand;
            }
        }

        public OrderMemoWindowVM()
        {
            // Loads an OrderMemoConfig for the same delivery or takeout mode and exposes its
            // OrderMemoList as MemoList. ShowMemoList, not MemoList, is the collection the buttons
            // edit and save.
            _config = new OrderMemoConfig(BrideVexCore.Instance.IsDeliveryMemo);
            _config.IsDeliveryMemo = BrideVexCore.Instance.IsDeliveryMemo;
            _config.Load();

            MemoList = _config.OrderMemoList;

            ShowMemoList = BrideVexCore.Instance.IsDeliveryMemo ? new ObservableCollection<MemoData>(Properties.Settings.Default.DeliveryMemoList) : new ObservableCollection<MemoData>(Properties.Settings.Default.TakeoutMemoList);
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            
            if(obj == "Close")
            {
                BrideVexCore.Instance.DeliveryMemo = string.Empty;
                WindowClose();
                return;
            }
            else if(obj == "SetMemo")
            {
                // With nothing selected, DeliveryMemo keeps its previous value, yet the list is
                // still saved and the window closed.
                if(SelectedMemo != null)
                {
                    BrideVexCore.Instance.DeliveryMemo = SelectedMemo.Content;
                }

                if (BrideVexCore.Instance.IsDeliveryMemo)
                {
                    // A new List is built from the collection, so the settings hold their own list
                    // object rather than the ObservableCollection used here.
                    Properties.Settings.Default.DeliveryMemoList = new List<MemoData>(ShowMemoList);
                }
                else
                {
                    Properties.Settings.Default.TakeoutMemoList = new List<MemoData>(ShowMemoList);
                }
                Properties.Settings.Default.Save();
                WindowClose();
                return;
            }
            else if(obj == "AddMemo")
            {
                // AddMemo appends a blank MemoData. It persists only if SetMemo saves the list
                // afterwards.
                ShowMemoList.Add(new MemoData());
                return;
            }

            return;
        }

        private void ListBoxItemButtonCommandAction(object obj)
        {
            // Expects a Hashtable carrying the action under the key "Commnad", spelled as here,
            // and the MemoData under "Item". Other parameter types, a missing or non-MemoData
            // item, and any command other than Delete are ignored.
            if(obj is Hashtable)
            {
                Hashtable item = obj as Hashtable;
                string command = item["Commnad"].ToString();
                MemoData memoData = item["Item"] as MemoData;

                if (memoData == null)
                {
                    return;
                }

                Logger.Debug("배달 메모 리스트에서 {0} 동작을 감지했습니다. [{1}]", command, memoData);
                if (command == "Delete")
                {
                    // Removal changes only ShowMemoList; the settings keep the memo until SetMemo
                    // saves the list.
                    ShowMemoList.Remove(memoData);
                }
            }
            return;
        }
    }
}
