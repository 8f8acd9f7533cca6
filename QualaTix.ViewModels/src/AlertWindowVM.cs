/*
 * Turns the shared core's alert text into bindable display lines: the constructor splits it by
 * line, picks a layout from marker phrases, and fills only the properties that layout uses,
 * leaving the rest null. Each setter raises a change notification under the property's own name so
 * bound views refresh.
 */
using QualaTix.Core;

namespace QualaTix.ViewModels
{
    public class AlertWindowVM: BaseViewModel
    {
        private string _FirstLine;
        public string FirstLine
        {
            get { return _FirstLine; }
            set
            {
                _FirstLine = value;
                OnPropertyChanged("FirstLine");
            }
        }

        private string _FirstRedLine;
        public string FirstRedLine
        {
            get { return _FirstRedLine; }
            set
            {
                _FirstRedLine = value;
                OnPropertyChanged("FirstRedLine");
            }
        }

        private string _SecondLine;
        public string SecondLine
        {
            get { return _SecondLine; }
            set
            {
                _SecondLine = value;
                OnPropertyChanged("SecondLine");
            }
        }
        private string _SecondRedLine;
        public string SecondRedLine
        {
            get { return _SecondRedLine; }
            set
            {
                _SecondRedLine = value;
                OnPropertyChanged("SecondRedLine");
            }
        }

        private string _SecondMinuteLine;
        public string SecondMinuteLine
        {
            get { return _SecondMinuteLine; }
            set
            {
                _SecondMinuteLine = value;
                OnPropertyChanged("SecondMinuteLine");
            }
        }

        private string _AlertMessage;
        public string AlertMessage
        {
            get { return _AlertMessage; }
            set
            {
                _AlertMessage = value;
                OnPropertyChanged("AlertMessage");
            }
        }
        public AlertWindowVM()
        {
            // Splitting on '\n' alone leaves a trailing '\r' on lines from CRLF text, which is why
            // the first line is stripped of it; even empty text yields one element, so index 0
            // always exists.
            string [] alertMessages = BrideVexCore.Instance.AlertMessage.Split('\n');
            // Branches are checked in order, so a first-line marker wins over a second-line
            // marker; here the second line is optional and becomes null when absent.
            if(alertMessages[0].Contains("접수 금지 지역") || alertMessages[0].Contains("지연 지역"))
            {
                FirstRedLine = alertMessages[0].Replace("\r", "");
                SecondLine = 1 < alertMessages.Length ? alertMessages[1] : null;
            }
            else if(1 < alertMessages.Length && alertMessages[1].Contains("접수금지"))
            {
                FirstLine = alertMessages[0].Replace("\r", "");
                SecondRedLine = alertMessages[1];
            }
            else if(1 < alertMessages.Length && alertMessages[0].Contains("지연시간"))
            {
                FirstLine = alertMessages[0].Replace("\r", "");
                // A second line of "15분" gives SecondRedLine "15", and SecondMinuteLine carries
                // the unit separately.
                SecondRedLine = alertMessages[1].Replace("분", "");
                SecondMinuteLine = "분";
            }
            else
            {
                // When no marker is recognised, the whole unsplit text is shown as one message.
                AlertMessage = BrideVexCore.Instance.AlertMessage;
            }
        }
    }
}
