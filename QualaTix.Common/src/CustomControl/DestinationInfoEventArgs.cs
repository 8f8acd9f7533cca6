/*
 * Carries a destination string from the embedded map page and parses it into an AddressInfo,
 * reading seven '/'-separated 'key:value' segments by their position, not by their key.
 */
using System;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    public class DestinationInfoEventArgs : EventArgs
    {
        public string Data { get; set; }

        public AddressInfo DestinationInfo { get; set; }

        public DestinationInfoEventArgs(string data)
        {
            this.Data = data;
            AddressInfo info = new AddressInfo();
            var arr = data.Split('/');

            info.AddressBCode = arr[0].Split(':')[1];
            info.AddressHCode = arr[1].Split(':')[1];
            info.AddressBName = arr[2].Split(':')[1];
            info.AddressHName = arr[3].Split(':')[1];
            info.RoadAddressName = arr[4].Split(':')[1];
            // A coordinate that fails to parse becomes 0, so "lat:37.5" gives 37.5 but "lat:"
            // gives 0; only the text between the first and second ':' of a segment is kept.
            double.TryParse(arr[5].Split(':')[1], out double x);
            double.TryParse(arr[6].Split(':')[1], out double y);

            info.AddressLat = x;
            info.AddressLng = y;


            this.DestinationInfo = info;
        }
    }


}
