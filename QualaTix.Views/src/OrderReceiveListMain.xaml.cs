/*
 * Shows one of three order-list layouts in gdOrderList, picked by the text of tbOrderListShowType,
 * and fills the cancel-reason text box from a combo box choice. The radio buttons write their Tag
 * into that text box. Its TextChanged handler and the Loaded handler both call
 * SetOrderListShowType, which clears the grid and adds a newly built list control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QualaTix.Views
{
	public partial class OrderReceiveListMain : UserControl
	{
		public OrderReceiveListMain()
		{
			InitializeComponent();
		}

		void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			SetOrderListShowType();

			// Choosing the first item fills txtCancelReason through
			// cbCancelReason_SelectionChanged whenever this changes the index.
			this.cbCancelReason.SelectedIndex = 0;
		}

		private void cbCancelReason_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var comboBox = sender as ComboBox;

			if (comboBox != null)
			{
				var selectedValue = comboBox.SelectedValue;

				if(selectedValue != null)
				{
					// The cast assumes every item is a ContentControl, such as a ComboBoxItem; any
					// other item type throws here.
					var cancelReason = ((ContentControl)comboBox.SelectedValue).Content.ToString();

					// An item whose text contains this marker clears the box for free typing; any
					// other item's text is copied in as the reason.
					if(cancelReason.Contains("직접입력") == true)
					{
						this.txtCancelReason.Text = String.Empty;
					}
					else
					{
						this.txtCancelReason.Text = ((ContentControl)comboBox.SelectedValue).Content.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Each list-type radio button carries its type name in Tag. Writing it into the bound
		/// tbOrderListShowType hands it to the view model and rebuilds the list.
		/// </summary>
		private void rbOrderListShowType_Checked(object sender, RoutedEventArgs e)
		{
			tbOrderListShowType.Text = (string)((FrameworkElement)sender).Tag;
		}

		// List 표시 형식 설정에 따른 List 표시
		private void tbOrderListShowType_TextChanged(object sender, TextChangedEventArgs e)
		{
			SetOrderListShowType();
		}

		private void SetOrderListShowType()
		{
			// Clearing first keeps a single list view in the grid after each switch.
			if (this.gdOrderList.Children != null)
				this.gdOrderList.Children.Clear();

			var showType = tbOrderListShowType.Text;

			// Any other value, empty text included, leaves the grid empty.
			if (showType == "Detail")
			{
				// 상세 표시
				var listDetai = new OrderListDetail();

				// These bindings name no source, so they resolve against the DataContext the new
				// control inherits once it is added to the grid.
				var isManageQuickUseBinding = new Binding("ShopInfo.Authorities.ManageQuickUseYn");
				BindingOperations.SetBinding(listDetai, OrderListDetail.IsManageQuickUseProperty, isManageQuickUseBinding);

				var isManageVatSeparateDisplayBinding = new Binding("ShopInfo.Authorities.ManageVatSeparateDisplayYn");
				BindingOperations.SetBinding(listDetai, OrderListDetail.IsManageVatSeparateDisplayProperty, isManageVatSeparateDisplayBinding);

				this.gdOrderList.Children.Add(listDetai);
			}
			else if (showType == "Simple")
			{
				// 간략 표시
				this.gdOrderList.Children.Add(new OrderListSimple());
			}
			else if (showType == "Box")
			{
				// 상자 표시
				this.gdOrderList.Children.Add(new OrderListBox());
			}
		}
	}
}
