/*
 * Loads cash movement records for a chosen date range through BrideVexCore and shows them in a
 * list that can be filtered by movement type. GetCashHistory is the central step: it replaces
 * CashHistoryData, rebuilds the displayed list, rebuilds the incoming and outgoing filter lists,
 * and recomputes the totals. Button actions set SearchStartDate and SearchEndDate before calling
 * it. CashFilterCommandAction later narrows the display using the IsChecked flags of those
 * filters. Excel export always writes the full fetched records, not the filtered view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
	/// <summary>
	/// View model that holds the last fetched data, the filtered display list and the filter lists,
	/// all updated together by GetCashHistory.
	/// </summary>
	public class CashHistoryVM : BaseViewModel
	{
		#region 
		/// <summary>
		/// Starts true because the constructor also starts with the one-week range.
		/// </summary>
		private bool _IsToWeek = true;
		private bool _IsToMonth;
		private bool _IsTo3Month;
		private bool _IsCashIn = true;
		private bool _IsCashOut = true;
		/// <summary>
		/// Signed net sum: incoming amounts are added and outgoing amounts subtracted, so it can go
		/// negative; a long gives more room than the int count.
		/// </summary>
		private long _TotalCost;
		private int _TotalCount;
		private DateTime _SearchStartDate;
		private DateTime _SearchEndDate;
		private CashHistoryData _CashHistoryData;
		/// <summary>
		/// Display copy of CashHistoryData.CashHistory; filtering replaces this list and leaves the
		/// fetched data unchanged.
		/// </summary>
		private ObservableCollection<CashHistory> _ShowCashHistoryList;
		/// <summary>
		/// Holds one entry per distinct CashMoveType among incoming (CashGubunType.D) records;
		/// CashOutFilterList does the same for all other records.
		/// </summary>
		private ObservableCollection<CashFilter> _CashInFilterList;
		private ObservableCollection<CashFilter> _CashOutFilterList;

		private ICommand _CashFilterCommand;
		#endregion

		#region Propertys
		public bool IsToWeek
		{
			get => _IsToWeek;
			set
			{
				_IsToWeek = value;
				OnPropertyChanged(nameof(IsToWeek));
			}
		}
		public bool IsToMonth
		{
			get => _IsToMonth;
			set
			{
				_IsToMonth = value;
				OnPropertyChanged(nameof(IsToMonth));
			}
		}
		public bool IsTo3Month
		{
			get => _IsTo3Month;
			set
			{
				_IsTo3Month = value;
				OnPropertyChanged(nameof(IsTo3Month));
			}
		}
		public bool IsCashIn
		{
			get => _IsCashIn;
			set
			{
				_IsCashIn = value;
				OnPropertyChanged(nameof(IsCashIn));
			}
		}
		public bool IsCashOut
		{
			get => _IsCashOut;
			set
			{
				_IsCashOut = value;
				OnPropertyChanged(nameof(IsCashOut));
			}
		}
		public long TotalCost
		{
			get => _TotalCost;
			set
			{
				_TotalCost = value;
				OnPropertyChanged(nameof(TotalCost));
			}
		}
		public int TotalCount
		{
			get => _TotalCount;
			set
			{
				_TotalCount = value;
				OnPropertyChanged(nameof(TotalCount));
			}
		}
		public DateTime SearchStartDate
		{
			get => _SearchStartDate;
			set
			{
				_SearchStartDate = value;
				OnPropertyChanged(nameof(SearchStartDate));
			}
		}
		public DateTime SearchEndDate
		{
			get => _SearchEndDate;
			set
			{
				_SearchEndDate = value;
				OnPropertyChanged(nameof(SearchEndDate));
			}
		}
		public CashHistoryData CashHistoryData
		{
			get => _CashHistoryData;
			set
			{
				_CashHistoryData = value;
				OnPropertyChanged(nameof(CashHistoryData));
			}
		}
		public ObservableCollection<CashHistory> ShowCashHistoryList
		{
			get => _ShowCashHistoryList;
			set
			{
				_ShowCashHistoryList = value;
				OnPropertyChanged(nameof(ShowCashHistoryList));
			}
		}
		public ObservableCollection<CashFilter> CashInFilterList
		{
			get => _CashInFilterList;
			set
			{
				_CashInFilterList = value;
				OnPropertyChanged(nameof(CashInFilterList));
			}
		}
		public ObservableCollection<CashFilter> CashOutFilterList
		{
			get => _CashOutFilterList;
			set
			{
				_CashOutFilterList = value;
				OnPropertyChanged(nameof(CashOutFilterList));
			}
		}

		public ICommand CashFilterCommand
		{
			get
			{
				// Created on first access and then reused; the command argument is ignored.
				if (_CashFilterCommand == null)
				{
					_CashFilterCommand = new RelayCommand<object>(obj =>
					{
						CashFilterCommandAction();
					});
				}
				return _CashFilterCommand;
			}
		}


		#endregion

		#region Constructor

		public CashHistoryVM()
		{
			// AddDays(-6) plus today gives seven calendar days, e.g. run on the 10th it starts on
			// the 4th at the current time of day.
			SearchStartDate = DateTime.Now.AddDays(-6);
			SearchEndDate = DateTime.Now;
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Loads data for the default week range when the view model is initialised.
		/// </summary>
		public override void AcyncInitializeData()
		{
			base.AcyncInitializeData();
			GetCashHistory();
		}

		/// <summary>
		/// Each range button resets both dates relative to now and then refetches; the -29 and -89
		/// offsets give 30 and 90 days including today.
		/// </summary>
		protected override void ButtonAction(string obj)
		{
			base.ButtonAction(obj);

			switch (obj)
			{
				case "ToWeek":
					SearchStartDate = DateTime.Now.AddDays(-6);
					SearchEndDate = DateTime.Now;
					GetCashHistory();
					break;
				case "ToMonth":
					SearchStartDate = DateTime.Now.AddDays(-29);
					SearchEndDate = DateTime.Now;
					GetCashHistory();
					break;
				case "To3Month":
					SearchStartDate = DateTime.Now.AddDays(-89);
					SearchEndDate = DateTime.Now;
					GetCashHistory();
					break;
				// Uses whatever dates are currently bound, so the calendar must update
				// SearchStartDate and SearchEndDate before this action arrives.
				case "CalendarSearch":
					GetCashHistory();
					break;
				case "SaveExcel":
					// For a range from 4 March 2024 to 10 March 2024 the name ends in
					// 240304-240310.
					string sheetName = $"캐시 내역 {SearchStartDate:yyMMdd}-{SearchEndDate:yyMMdd}";
					// Each entry maps a CashHistory property, found by its name string, to one
					// sheet column; renaming a property breaks its column.
					ExcelColumnData[] columnNames =
					{
						new ExcelColumnData()
						{
							ColumnName = "구분",
							PropretyName = "CashGubunString",
							ColumnType = typeof(string),
							ColumnWidth = 20
						},
						new ExcelColumnData()
						{
							ColumnName = "날짜",
							PropretyName = "CashRegDatetime",
							ColumnType = typeof(DateTime),
							ColumnWidth = 20,
							CellContentType = CellContentType.DateTime
						},
						new ExcelColumnData()
						{
							ColumnName = "대상",
							PropretyName = "TargetName",
							ColumnType = typeof(string),
							ColumnWidth = 20,
						},
						new ExcelColumnData()
						{
							ColumnName = "항목",
							PropretyName = "CashMoveTypeName",
							ColumnType = typeof(string),
							ColumnWidth = 20
						},
						new ExcelColumnData()
						{
							ColumnName = "금액",
							PropretyName = "SignCashTotalCost",
							ColumnType = typeof(int),
							ColumnWidth = 20,
							CellContentType = CellContentType.Currency
						},
						new ExcelColumnData()
						{
							ColumnName = "잔액",
							PropretyName = "CashUserBalanceCost",
							ColumnType = typeof(int),
							ColumnWidth = 20,
							CellContentType = CellContentType.Currency
						}
					};
					try
					{
						// Exports every fetched record, so filter checkboxes have no effect on the
						// file; the alert is shown only when SaveExcel returns true.
						if (ExcelHelper<CashHistory>.SaveExcel(sheetName, columnNames, this.CashHistoryData.CashHistory, null))
						{
							BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
							// Showing the window is routed through the application dispatcher so
							// it runs on the UI thread.
							Application.Current.Dispatcher.Invoke(() =>
							{
								WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
							});

						}
					}
					catch (Exception ex)
					{
						Logger.Error("엑셀 저장에 실패 하였습니다. Message : {0}", ex.ToString());
						RequestMainWindowVM.RequestShowMessageBox(this, Resources.ExcelSaveError, "엑셀 저장에 실패 하였습니다.");
					}
					break;
			}
		}
		#endregion

		#region Methods
		private void GetCashHistory()
		{
			try
			{
				// On any exception CashHistoryData keeps its previous value, and the early returns
				// below leave the list, filters and totals unchanged.
				CashHistoryData = BrideVexCore.Instance.GetCashHistory(SearchStartDate, SearchEndDate, "");
			}
			catch (RestApiException rex)
			{
				Logger.Error("캐시내역 조회 오류 Code : {0}, Message : {1}", rex.Code, rex.Message);
				RequestMainWindowVM.RequestShowMessageBox(this, rex.Message, "캐시내역 조회 오류");
				return;
			}
			catch (Exception ex)
			{
				Logger.Error("캐시내역 조회 오류 Message : {0}", ex.ToString());
				RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "캐시내역 조회 오류");
				return;
			}
			// Every filter is rebuilt as checked, so a fresh fetch always shows all records.
			ShowCashHistoryList = new ObservableCollection<CashHistory>(CashHistoryData.CashHistory);
			// Existing filter collections are cleared and reused rather than replaced, so they
			// keep the same instances.
			if (CashInFilterList != null)
			{
				CashInFilterList.Clear();
			}
			else
			{
				CashInFilterList = new ObservableCollection<CashFilter>();
			}

			if (CashOutFilterList != null)
			{
				CashOutFilterList.Clear();
			}
			else
			{
				CashOutFilterList = new ObservableCollection<CashFilter>();
			}

			// Adds a filter only for a move type not yet seen on that side, so three incoming
			// records of one type produce one filter.
			foreach (var cashHistory in CashHistoryData.CashHistory)
			{
				if (cashHistory.CashGubun == CashGubunType.D)
				{
					CashFilter item = CashInFilterList.FirstOrDefault((item) => { return item.CashMoveType == cashHistory.CashMoveType; });
					if (item == null)
					{
						item = new CashFilter() { CashMoveType = cashHistory.CashMoveType };
						CashInFilterList.Add(item);
					}
				}
				else
				{
					CashFilter item = CashOutFilterList.FirstOrDefault((item) => { return item.CashMoveType == cashHistory.CashMoveType; });
					if (item == null)
					{
						item = new CashFilter() { CashMoveType = cashHistory.CashMoveType };
						CashOutFilterList.Add(item);
					}
				}
			}

			// TotalCount and TotalCost cover all fetched records, regardless of later filtering;
			// e.g. incoming 5000 and outgoing 2000 give TotalCost 3000 and TotalCount 2.
			TotalCost = 0;
			TotalCount = CashHistoryData.CashHistory.Count;
			foreach (var cashHistory in CashHistoryData.CashHistory)
			{
				if (cashHistory.CashGubun == CashGubunType.D)
					TotalCost += cashHistory.CashTotalCost;
				else
					TotalCost -= cashHistory.CashTotalCost;
			}
		}

		/// <summary>
		/// Rebuilds the display from the full fetched data and keeps only records whose move-type
		/// filter is checked; it needs GetCashHistory to have run first.
		/// </summary>
		private void CashFilterCommandAction()
		{
			ObservableCollection<CashHistory> tempCashHistoryList = new ObservableCollection<CashHistory>();
			// Empties the current display collection and then assigns a new one below, which
			// raises a property change for bindings.
			ShowCashHistoryList.Clear();
			foreach (var cashHistory in CashHistoryData.CashHistory)
			{
				if (cashHistory.CashGubun == CashGubunType.D)
				{
					CashFilter item = CashInFilterList.FirstOrDefault((item) => { return item.CashMoveType == cashHistory.CashMoveType; });
					if (item != null)
					{
						if (item.IsChecked)
						{
							tempCashHistoryList.Add(cashHistory);
						}
					}
					else
					{
						// Incoming records whose type has no filter entry are still shown.
						tempCashHistoryList.Add(cashHistory);
					}
				}
				else
				{
					// Any movement that is not CashGubunType.D is treated as outgoing here,
					// matching the split in GetCashHistory.
					CashFilter item = CashOutFilterList.FirstOrDefault((item) => { return item.CashMoveType == cashHistory.CashMoveType; });
					// Outgoing records are shown only when a matching filter exists and is
					// checked. GetCashHistory creates an entry for each fetched type, so each
					// record normally has one.
					if (item != null)
					{
						if (item.IsChecked)
						{
							tempCashHistoryList.Add(cashHistory);
						}
					}
				}
			}
			ShowCashHistoryList = new ObservableCollection<CashHistory>(tempCashHistoryList);
		}
		#endregion
	}

	/// <summary>
	/// Checkbox model for one movement type in the incoming or outgoing filter lists.
	/// </summary>
	public class CashFilter
	{
		public CashMoveType CashMoveType { get; set; }
		/// <summary>
		/// Defaults to checked so that newly built filters hide nothing.
		/// </summary>
		public bool IsChecked { get; set; } = true;
		public override string ToString()
		{
			// Shows the enum member name of the movement type as display text.
			return CashMoveType.ToString();
		}
	}
}
