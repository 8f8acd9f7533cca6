/*
 * Stores one customer's contact, address and usage data, and derives a short display address from
 * it. CustomerShowAddress removes a leading region prefix from both CustomerRoadAddress and
 * CustomerJibunAddress, then picks one or combines them according to the static
 * DefaultDestinationAddressType. Because that setting is static, it is shared by every instance,
 * so changing it changes how all customers display. The copy constructor duplicates another
 * customer by reflection over its settable public properties.
 */
using System;
using System.Linq;

namespace QualaTix.Models
{
    public class Customer
    {
        public string CustomerName { get; set; }
        public string CustomerTelNo { get; set; }
        public string CustomerRoadAddress { get; set; }
        public string CustomerRoadAddressSub { get; set; }
        public string CustomerJibunAddress { get; set; }
        public string CustomerJibunAddressSub { get; set; } = string.Empty;
        public double CustomerLat { get; set; }
        public double CustomerLng { get; set; }
        public string CustomerAddressCode { get; set; }
        public string CustomerAddressType { get; set; }
        public string CustomerMemo { get; set; }
        public int CustomerUseCount { get; set; }
        public DateTime CustomerFirstUseDate { get; set; }
        public DateTime CustomerLastUseDate { get; set; }

        /// <summary>
        /// Static, so a single assignment decides the address format for every Customer.
        /// </summary>
        public static DestinationAddressType DefaultDestinationAddressType { get; set; }

        /// <summary>
        /// Computed on each read from the two address fields; the setter discards any assigned
        /// value.
        /// </summary>
        public string CustomerShowAddress
        {
            get
            {
                string result = "";
                string[] strArr = null, strSubArr = null;

                string strMain = CustomerRoadAddress;
                string strSub = CustomerJibunAddress;

                // The prefix is stripped only when the address has more than two space-separated
                // tokens and the first token contains one of the listed region names. Otherwise
                // the address is kept whole.
                if (string.IsNullOrEmpty(strSub) == false)
                {
                    strSubArr = strSub.Split(' ');
                    if (2 < strSubArr.Length)
                    {
                        if (strSubArr[0].Contains("서울") == true
                            || strSubArr[0].Contains("부산") == true
                            || strSubArr[0].Contains("대구") == true
                            || strSubArr[0].Contains("인천") == true
                            || strSubArr[0].Contains("광주") == true
                            || strSubArr[0].Contains("대전") == true
                            || strSubArr[0].Contains("울산") == true
                            || strSubArr[0].Contains("세종") == true
                            || strSubArr[0].Contains("경기") == true
                            || strSubArr[0].Contains("강원") == true
                            || strSubArr[0].Contains("충북") == true
                            || strSubArr[0].Contains("충남") == true
                            || strSubArr[0].Contains("경북") == true
                            || strSubArr[0].Contains("경남") == true
                            || strSubArr[0].Contains("전북") == true
                            || strSubArr[0].Contains("전라") == true
                            || strSubArr[0].Contains("제주") == true
                            || strSubArr[0].Contains("충청") == true
                            || strSubArr[0].Contains("경상") == true
                            || strSubArr[0].Contains("전남") == true)
                        {
                            // Two rounds of cutting at the first space remove the first two
                            // tokens, e.g. "A B C D" becomes "C D". The token count above
                            // guarantees at least two spaces, so IndexOf always finds one here.
                            strSub = strSub.Substring(strSub.IndexOf(' ') + 1);
                            strSub = strSub.Substring(strSub.IndexOf(' ') + 1);
                        }
                    }
                }

                // Applies the same prefix stripping to the road address as was applied to the
                // jibun address above.
                if (string.IsNullOrEmpty(strMain) == false)
                {
                    strArr = strMain.Split(' ');
                    if (2 < strArr.Length)
                    {
                        if (strArr[0].Contains("서울") == true
                            || strArr[0].Contains("부산") == true
                            || strArr[0].Contains("대구") == true
                            || strArr[0].Contains("인천") == true
                            || strArr[0].Contains("광주") == true
                            || strArr[0].Contains("대전") == true
                            || strArr[0].Contains("울산") == true
                            || strArr[0].Contains("세종") == true
                            || strArr[0].Contains("경기") == true
                            || strArr[0].Contains("강원") == true
                            || strArr[0].Contains("충북") == true
                            || strArr[0].Contains("충남") == true
                            || strArr[0].Contains("경북") == true
                            || strArr[0].Contains("경남") == true
                            || strArr[0].Contains("전북") == true
                            || strArr[0].Contains("전라") == true
                            || strArr[0].Contains("제주") == true
                            || strArr[0].Contains("충청") == true
                            || strArr[0].Contains("경상") == true
                            || strArr[0].Contains("전남") == true)
                        {
                            strMain = strMain.Substring(strMain.IndexOf(' ') + 1);
                            strMain = strMain.Substring(strMain.IndexOf(' ') + 1);
                        }
                    }
                }

                DestinationAddressType defaultDestinationAddressType = DefaultDestinationAddressType;

                // Each mode prefers one address and falls back to the other when the preferred one
                // is empty. Any value not listed leaves the result as an empty string.
                switch (defaultDestinationAddressType)
                {
                    case DestinationAddressType.Jibun:
                        {
                            result = string.IsNullOrEmpty(strSub) == false ? strSub : (string.IsNullOrEmpty(strMain) == false ? strMain : "");
                            break;
                        }
                    case DestinationAddressType.Road:
                        {
                            result = string.IsNullOrEmpty(strMain) == false ? strMain : (string.IsNullOrEmpty(strSub) == false ? strSub : "");
                            break;
                        }
                    case DestinationAddressType.JibunRoad:
                        {
                            // With both present this gives "jibun(road)", e.g. "C D(E F)";
                            // otherwise it shows whichever address is non-empty.
                            result = string.IsNullOrEmpty(strSub) == false && string.IsNullOrEmpty(strMain) == false ? string.Format("{0}({1})", strSub, strMain)
                                : string.IsNullOrEmpty(strSub) == false ? strSub
                                : string.IsNullOrEmpty(strMain) == false ? strMain
                                : "";
                            break;
                        }
                    case DestinationAddressType.RoadJibun:
                        {
                            // The mirror of the case above: with both present this gives
                            // "road(jibun)".
                            result = string.IsNullOrEmpty(strSub) == false && string.IsNullOrEmpty(strMain) == false ? string.Format("{0}({1})", strMain, strSub)
                                : string.IsNullOrEmpty(strMain) == false ? strMain
                                : string.IsNullOrEmpty(strSub) == false ? strSub
                                : "";
                            break;
                        }
                    default:
                        break;
                }

                return result;
            }
            set
            {

            }
        }

        public Customer() { }
        /// <summary>
        /// Copies every public property that has a setter, so a new settable property is included
        /// without changing this constructor. Computed properties without a setter are skipped.
        /// </summary>
        public Customer(Customer customer)
        {
            foreach (System.Reflection.PropertyInfo item in typeof(Customer).GetProperties())
            {
                if (item.GetSetMethod() != null)
                {
                    item.SetValue(this, item.GetValue(customer, null), null);
                }
            }
        }
    }
}
