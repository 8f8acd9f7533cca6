/*
 * Keeps a list of order memo entries in an XML file in the application's base directory, with
 * separate delivery and takeout files chosen by the constructor flag. Save drops entries with
 * empty Memo, adds three default entries if none remain, then serializes. Load reads the file back
 * and falls back to Save when the file is missing or unreadable. Each OrderMemoData holds a
 * pending edit apart from its stored Memo until its own Save copies it over.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
	[Serializable]
	[XmlRoot("OrderMemoConfig", Namespace = "OrderMemo", IsNullable = false)]
	public class OrderMemoConfig
	{
		[XmlIgnore]
		public bool IsDeliveryMemo { get; set; }

		[XmlIgnore]
		public string ConfigFileName { get; set; }

		public ObservableCollection<OrderMemoData> OrderMemoList { get; set; }

		public OrderMemoConfig() { }

		/// <summary>
		/// ConfigFileName is set only here. The parameterless constructor used by XmlSerializer
		/// leaves it null, so Save and Load need an instance built this way.
		/// </summary>
		public OrderMemoConfig(bool isDeliveryMemo)
		{
			IsDeliveryMemo = isDeliveryMemo;
			ConfigFileName = IsDeliveryMemo ? "DeliveryMemoConfig.xml" : "TakeoutMemoConfig.xml";
			OrderMemoList = new ObservableCollection<OrderMemoData>();
		}

		public bool Save()
		{
			//  정리
			ObservableCollection<OrderMemoData> tmp = new ObservableCollection<OrderMemoData>();
			foreach (OrderMemoData data in OrderMemoList)
			{
				if (string.IsNullOrEmpty(data.Memo))
				{
					continue;
				}
				tmp.Add(data);
			}
			// Filtering into a new collection avoids changing OrderMemoList while the loop
			// enumerates it, which would throw.
			OrderMemoList = tmp;

			if (OrderMemoList.Count < 1)
			{
				if (IsDeliveryMemo)
				{
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "문 앞에 두고 가주세요."
					});
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "초인종 누르지 말아 주세요."
					});
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "도착하기 전에 전화해주세요."
					});
				}
				else
				{
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "음식 바로 준비"
					});
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "일회용품 불필요."
					});
					OrderMemoList.Add(new OrderMemoData()
					{
						Memo = "일회용품 필요."
					});
				}
			}

			try
			{
				using (StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + ConfigFileName))
				{
					System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(OrderMemoConfig));
					xs.Serialize(sw, this);
				}

				return true;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}
		}

		public bool Load()
		{
			if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + ConfigFileName))
			{
				Logger.Info("{0} 파일 없음.", ConfigFileName);
                return Save();
			}

			try
			{
				using (StreamReader sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + ConfigFileName))
				{
					System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(OrderMemoConfig));
					OrderMemoConfig config = (OrderMemoConfig)xs.Deserialize(sr);
					// Only the list is copied. IsDeliveryMemo and ConfigFileName are XmlIgnore, so
					// this instance keeps its own values.
					OrderMemoList = config.OrderMemoList;
				}

				return true;
			}
			catch (Exception e)
			{
				Logger.Error("Xml Config Load Fail! : {0}", e);
                // A file that fails to parse is overwritten by the current list, or by defaults if
                // that list is empty.
                return Save();
			}
		}
	}

	public class OrderMemoData : NotifyPropertyChanged
	{
		public string Memo { get; set; }

		string _EditMemo;
		[XmlIgnore]
		public string EditMemo
		{
			get
			{
				// Until an edit is made, or after it is cleared to empty, EditMemo reads as Memo.
				if (string.IsNullOrEmpty(_EditMemo))
					return Memo;
				else
					return _EditMemo;
			}
			set
			{
				_EditMemo = value;
				OnPropertyChanged("IsCanSave");
			}
		}

		[XmlIgnore]
		public bool IsCanSave
		{
			get
			{
				// A blank entry becomes saveable once text is typed. Otherwise the edit must
				// differ: Memo "a" and EditMemo "a" give false.
				if (string.IsNullOrEmpty(Memo))
					return !string.IsNullOrEmpty(EditMemo);
				else
					return EditMemo != Memo;
			}
		}

		public void Save()
		{
			// _EditMemo stays set, but it now equals Memo, so IsCanSave reads false.
			Memo = EditMemo;
			OnPropertyChanged("IsCanSave");
		}
	}
}
