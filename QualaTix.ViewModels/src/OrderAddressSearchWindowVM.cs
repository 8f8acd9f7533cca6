/*
 * Runs an address search dialog whose outcome is passed back through
 * BrideVexCore.Instance.SelectedAddressInfo. The constructor copies the shared SearchAddressString
 * into SearchText and searches immediately. Later searches come from the Search button or the text
 * box's SearchAddress command, and both call SearchAddress with the current SearchText. Results
 * replace AddressInfos and set IsShowResultNothing. Select stores the chosen row in the shared
 * slot, Input stores null there, and Close leaves the shared slot untouched.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class OrderAddressSearchWindowVM : BaseViewModel
    {
        private bool _IsSearchTextFocus;
        private bool _IsShowResultNothing;
        private string _SearchText;
        private AddressInfo _SelectedAddressInfo;
        private ObservableCollection<AddressInfo> _AddressInfos;
        private ICommand _TextBoxCommand;

        public bool IsSearchTextFocus
        {
            get
            {
                return _IsSearchTextFocus;
            }
            set
            {
                _IsSearchTextFocus = value;
                base.OnPropertyChanged("IsSearchTextFocus");
            }
        }

        public bool IsShowResultNothing
        {
            get
            {
                return _IsShowResultNothing;
            }
            set
            {
                _IsShowResultNothing = value;
                base.OnPropertyChanged("IsShowResultNothing");
            }
        }

        public string SearchText
        {
            get
            {
                return _SearchText;
            }
            set
            {
                _SearchText = value;
                base.OnPropertyChanged("SearchText");
            }
        }

        public AddressInfo SelectedAddressInfo
        {
            get
            {
                return _SelectedAddressInfo;
            }
            set
            {
                _SelectedAddressInfo = value;
                base.OnPropertyChanged("SelectedAddressInfo");
            }
        }

        public ObservableCollection<AddressInfo> AddressInfos
        {
            get
            {
                return _AddressInfos;
            }
            set
            {
                _AddressInfos = value;
                base.OnPropertyChanged("AddressInfos");
            }
        }

        /// <summary>
        /// The command is created on first read and then reused. Its parameter names the action,
        /// and only "SearchAddress" does anything.
        /// </summary>
        public ICommand TextBoxCommand
        {
            get
            {
                if (_TextBoxCommand == null)
                {
                    _TextBoxCommand = new RelayCommand<string>((obj) =>
                    {
                        TextBoxCommandAction(obj);
                    });
                }
                return _TextBoxCommand;
            }
        }

        public OrderAddressSearchWindowVM()
        {
            SearchText = BrideVexCore.Instance.SearchAddressString;
            SearchAddress(SearchText);
        }

        /// <summary>
        /// Requests focus on the search box once the base initialization has run.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            IsSearchTextFocus = true;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            
            // Input closes with a null selection, which differs from Close: after Close, the
            // shared slot keeps whatever value it already held.
            if(obj == "Input")
            {
                QualaTix.Core.BrideVexCore.Instance.SelectedAddressInfo = null;

                WindowClose();
                return;
            }
            else if(obj == "Close")
            {
                WindowClose();
                return;
            }
            else if (obj == "Search")
            {
                SearchAddress(SearchText);
                return;
            }
            else if(obj == "Select")
            {
                // With no row selected, Select does nothing and the window stays open.
                if (SelectedAddressInfo != null)
                {
                    QualaTix.Core.BrideVexCore.Instance.SelectedAddressInfo = SelectedAddressInfo;

                    WindowClose();
                }
            }
        }

        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);

            if (obj == "SearchAddress")
            {
                SearchAddress(SearchText);
            }
        }

        private void SearchAddress(string address)
        {
            // A null or empty query returns without touching AddressInfos or IsShowResultNothing.
            // If the initial SearchAddressString is empty, the list therefore stays null until a
            // search runs.
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            // If GetAddressList throws, AddressInfos is not reassigned, so the previous results
            // and flag stay in place; the error is only logged.
            try
            {
                AddressInfos = BrideVexCore.Instance.GetAddressList(address);

                // A null result and an empty list are both shown as "no results".
                if (AddressInfos == null || AddressInfos.Count < 1)
                {
                    IsShowResultNothing = true;
                }
                else
                {
                    IsShowResultNothing = false;
                }
            }
            catch(RestApiException e)
            {
                Logger.Error("주소 검색 오류 Code : {0}, Message : {1}", e.Code, e.Message);
            }
            catch(Exception e)
            {
                Logger.Error("주소 검색 오류 Message : {0}", e.ToString());
            }

        }
    }
}
