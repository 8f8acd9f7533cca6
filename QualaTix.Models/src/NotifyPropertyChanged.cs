/*
 * Base class that raises PropertyChanged; OnPropertyChanged defaults the name to the calling
 * member and does nothing without subscribers.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QualaTix.Models
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
