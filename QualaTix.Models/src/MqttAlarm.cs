/*
 * An alarm message carrying order, sender and cash-move data, plus a display form of the order
 * index.
 */
using System;

namespace QualaTix.Models
{
    public class MqttAlarm
    {
        public string AlarmType { get; set; }
        public string OrderIdx { get; set; }
        public string FromUserType { get; set; }
        public string FromUserIdx { get; set; }
        public string FromUserName { get; set; }
        public string FromUserTelNo { get; set; }
        public string MessageUserIdx { get; set; }
        public string MessageUserName { get; set; }
        public string MessageUserTelNo { get; set; }
        public int Cost { get; set; }
        public DateTime CashMoveDatetime { get; set; }

        /// <summary>
        /// When OrderIdx is longer than 8 characters, characters 1 to 6 are compared with today's
        /// yyMMdd: for a letter, six date digits and 001, another day gives the six digits, a dash
        /// and 001, while today gives just 001. Throws if OrderIdx is null.
        /// </summary>
        public string ShowOrderIdx
        {
            get
            {
                if (OrderIdx.Length > 8)
                {
                    if (OrderIdx.Substring(1, 6) != DateTime.Now.ToString("yyMMdd"))
                    {
                        return OrderIdx.Insert(7, "-").Substring(1);
                    }
                    else
                    {
                        return OrderIdx.Substring(7);
                    }
                }
                else
                {
                    return OrderIdx;
                }
            }
        }

        public MqttAlarm()
        {
        }
    }
}
