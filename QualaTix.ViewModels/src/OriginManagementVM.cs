/*
 * Edits the origin label text: the constructor loads it from the application settings, and the
 * Save command writes it back and persists it before showing a completion toast.
 */
namespace QualaTix.ViewModels
{
    /// <summary>
    /// 원산지표시 관리에 대한 뷰모델입니다.
    /// </summary>
    public class OriginManagementVM : BaseViewModel
    {
        string _OriginText;
        public string OriginText { get => _OriginText; set { _OriginText = value; OnPropertyChanged("OriginText"); } }

        /// <summary>
        /// 생성자
        /// </summary>
        public OriginManagementVM() : base()
        {
            OriginText = Properties.Settings.Default.OriginText;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // 저장
            if (obj == "Save")
            {
                // Assigning the setting changes only the in-memory value; the Save call after it
                // persists the text for later constructor loads.
                Properties.Settings.Default.OriginText = OriginText;
                Properties.Settings.Default.Save();

                RequestMainWindowVM.RequestShowToastPopup(this, Models.ToastPopupType.Complete, "원산지 정보가 저장되었습니다.");
            }
        }
    }
}
