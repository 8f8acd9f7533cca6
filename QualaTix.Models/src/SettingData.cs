/*
 * Describes one numbered setting item with a title, width, visibility flags and alarm options;
 * items sort by No.
 */
using System;

namespace QualaTix.Models
{
    public class SettingData : NotifyPropertyChanged, IComparable
    {
        public int No { get; set; }
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public bool IsPin { get; set; }
        private bool _IsHide;
        public bool IsHide
        {
            // Unchecked items always read as hidden; the stored flag counts only while IsChecked
            // is true, and setting IsHide raises no notification.
            get { return IsChecked ? _IsHide : true; }
            set { _IsHide = value; }
        }
        public string Title { get; set; }
        public double Width { get; set; }
        private AlarmSoundType _AlarmSoundType;
        public AlarmSoundType AlarmSoundType
        {
            get { return _AlarmSoundType; }
            set
            {
                _AlarmSoundType = value;
                OnPropertyChanged("AlarmSoundType");
            }
        }
        public string NarrationText { get; set; } = string.Empty;

        /// <summary>
        /// Sorts ascending by No by subtraction, so 3 against 5 gives -2; an argument that is not a
        /// SettingData throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return No - ((SettingData)obj).No;
        }

        public override string ToString()
        {
            return $"No : {No}, Title : {Title}, IsChecked : {IsChecked}";
        }
    }
}
