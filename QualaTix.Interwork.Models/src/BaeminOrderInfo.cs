/*
 * Holds one order as a record that cannot change after construction; the constructor stores every
 * string and number as given and turns only the two coordinate strings into doubles.
 */
using System;

namespace QualaTix.Interwork.Models
{
	public class BaeminOrderInfo
	{
		public string OrderNo { get; private set; }

		public string RoadNameAddress { get; private set; }

		public string Address { get; private set; }

		public string AddressDetail { get; private set; }

		public string PhoneNo { get; private set; }

		public double Latitude { get; private set; }

		public double Longitude { get; private set; }

		public string Title { get; private set; }

		public int Quantity { get; private set; }

		public int Amount { get; private set; }

		public BaeminPaymentType PaymentType
		{
			get;
			private set;
		}

		public string Memo { get; private set; }

		public BaeminOrderInfo(string orderNo, string roadNameAddress, string address, string addressDetail, string phoneNo, string latitude, string longitude, string title, int quantity, int amount, BaeminPaymentType paymentType, string memo)
		{
			double num = 0.0;
			this.OrderNo = orderNo;
			this.RoadNameAddress = roadNameAddress;
			this.Address = address;
			this.AddressDetail = addressDetail;
			this.PhoneNo = phoneNo;
			// A latitude that does not parse as a double under the current culture, including null
			// or empty text, becomes 0.0; for example "37.5" gives 37.5 and "abc" gives 0.0.
			this.Latitude = (double.TryParse(latitude, out num) ? Convert.ToDouble(latitude) : 0.0);
			// Longitude follows the same rule, so an unreadable value is stored as 0.0 rather than
			// throwing.
			this.Longitude = (double.TryParse(longitude, out num) ? Convert.ToDouble(longitude) : 0.0);
			this.Title = title;
			this.Quantity = quantity;
			this.Amount = amount;
			this.PaymentType = paymentType;
			this.Memo = memo;
		}
	}
}
