/*
 * Wraps one BaeminOrderInfo as read-only event data, stored by the constructor exactly as given,
 * null included.
 */
using System;

namespace QualaTix.Interwork.Models
{
	public class BaeminNewDeliveryEventArgs : EventArgs
	{
		public BaeminOrderInfo BaeminOrderInfo
		{
			get;
			private set;
		}

		public BaeminNewDeliveryEventArgs(BaeminOrderInfo baeminOrderInfo)
		{
			this.BaeminOrderInfo = baeminOrderInfo;
		}
	}
}
