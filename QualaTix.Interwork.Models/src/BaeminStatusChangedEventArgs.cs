/*
 * Pairs an order number with its new BaeminOrderStatus as read-only event data, both set once in
 * the constructor.
 */
using System;

namespace QualaTix.Interwork.Models
{
	public class BaeminStatusChangedEventArgs : EventArgs
	{
		public string OrderNo { get; private set; }

		public BaeminOrderStatus OrderStatus
		{
			get;
			private set;
		}

		public BaeminStatusChangedEventArgs(string orderNo, BaeminOrderStatus orderStatus)
		{
			this.OrderNo = orderNo;
			this.OrderStatus = orderStatus;
		}
	}
}
