/*
 * Displays an MQTT alarm about food cost. On "SendMessage" it opens the messaging view for the
 * alarm's message user and closes the window.
 */
using QualaTix.Core;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class FoodCostAlarmWindowVM : BaseViewModel
    {
        MqttAlarm _MqttAlarm;
        public MqttAlarm MqttAlarm
        {
            get { return _MqttAlarm; }
            set { _MqttAlarm = value; OnPropertyChanged("MqttAlarm"); }
        }

        public FoodCostAlarmWindowVM()
        {
            // The alarm is captured once from the core when the window is built; later alarms in
            // the core do not replace it.
            MqttAlarm = BrideVexCore.Instance.ShowMqttAlarm;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "SendMessage")
            {
                RequestMainWindowVM.RequestSelectedShowViewModel
                    (
                        this,
                        typeof(MessageMainVM),
                        MqttAlarm.MessageUserIdx
                    );

                WindowClose();
            }
        }
    }
}
