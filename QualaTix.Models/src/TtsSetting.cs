namespace QualaTix.Models
{
    /// <summary>
    /// Only IsChecked raises change notification. The other properties do not update bound views
    /// when set in code.
    /// </summary>
    public class TtsSetting : NotifyPropertyChanged
    {
        /// <summary>
        /// 알림음 타입
        /// </summary>
        public SoundType SoundType { get; set; }
        /// <summary>
        /// 선택 여부
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 선택 여부
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                this._IsChecked = value;
                // The property name string must match exactly, or bindings miss the change.
                OnPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// TTS 주소 사용여부
        /// </summary>
        public bool IsAddressChecked { get; set; }
        /// <summary>
        /// TTS 세부 주소 사용 여부
        /// </summary>
        public bool IsAddressSubChecked { get; set; }

        /// <summary>
        /// TTS 콜 상태 사용 여부
        /// </summary>
        public bool IsOrderStateChecked { get; set; }
    }
}
