/*
 * Drives a small widget window that shows the shop logo and how many minutes remain before call
 * receiving is allowed again. The constructor copies the current traffic state from the core
 * singleton and subscribes to its forbid event. Each event replaces that state and recomputes the
 * countdown. Dispose must run to remove the subscription, or the singleton keeps this instance
 * reachable.
 */
using System;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class WidgetWindowVM : BaseViewModel
    {


        private int _ReceiveForbidCountDown;
        /// <summary>
        /// 남은 수신거부 카운트다운
        /// </summary>
        public int ReceiveForbidCountDown
        {
            get { return _ReceiveForbidCountDown; }
            set
            {
                _ReceiveForbidCountDown = value;
                OnPropertyChanged(nameof(ReceiveForbidCountDown));
            }
        }



        /// <summary>
        /// 로고 경로
        /// </summary>
        public string WidgetLogoPath
        {
            // Returns null when ShopInfo, the URL object or the path is missing, or when no file
            // exists at that path. File.Exists returns false for null, so the binding gets no
            // image instead of a broken path. No change notification is raised, so a new logo
            // appears only when the binding reads the property again.
            get
            {
                if (System.IO.File.Exists(ShopInfo?.LogoImgUrls?.LogoWidgetPath) == false)
                {
                    return null;
                }

                return ShopInfo.LogoImgUrls.LogoWidgetPath;
            }
        }


        private QualaTix.Models.DeliveryCallTrafficData _DeliveryCallTrafficData;
        /// <summary>
        /// 배달 콜 수신 상태정보 데이터
        /// </summary>
        public QualaTix.Models.DeliveryCallTrafficData DeliveryCallTrafficData
        {
            get { return _DeliveryCallTrafficData; }
            set
            {
                _DeliveryCallTrafficData = value;
                OnPropertyChanged(nameof(DeliveryCallTrafficData));
            }
        }

        public WidgetWindowVM() : base()
        {
            QualaTix.Core.BrideVexCore.Instance.ShopReceiveCallForbidEvent += Instance_ShopReceiveCallForbidEvent;

            DeliveryCallTrafficData = BrideVexCore.Instance.DeliveryCallTrafficData;
            UpdateReceiveForbidCountDown();
            
        }

        private void Instance_ShopReceiveCallForbidEvent(object sender, DeliveryCallTrafficData deliveryCallTrafficData)
        {
            DeliveryCallTrafficData = deliveryCallTrafficData;
            UpdateReceiveForbidCountDown();

           

        }


        /// <summary>
        /// The forbid period ends at LastUptDatetime plus ShopReceiveCallForbidApplyTime minutes.
        /// The remaining time is truncated to whole minutes and then shown one higher, which rounds
        /// it up. For example, 10 minutes applied with 3.5 minutes elapsed leaves 6.5, which
        /// truncates to 6 and is shown as 7.
        /// </summary>
        private void UpdateReceiveForbidCountDown()
        {
            if (DeliveryCallTrafficData.ShopReceiveCallForbid == true)
            {
                var day = DeliveryCallTrafficData.LastUptDatetime;
                var time = day.AddMinutes(DeliveryCallTrafficData.ShopReceiveCallForbidApplyTime) - DateTime.Now;
                int minute = (int)time.TotalMinutes;


                // When receiving is not forbidden or the period has ended, the countdown is not
                // reset and keeps its last value.
                if (0 < minute)
                {
                    ReceiveForbidCountDown = (minute + 1);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Without this removal, the core singleton's event keeps the disposed instance alive
            // and continues to invoke its handler.
            QualaTix.Core.BrideVexCore.Instance.ShopReceiveCallForbidEvent -= Instance_ShopReceiveCallForbidEvent;
        }
    }
}
