using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// General settings page: the order-entry and order-list options the other screens read from
    /// the settings, and the alarm sounds and voice guidance Core plays. Each change is saved at once.
    /// </summary>
    public class MainSettingVM : BaseViewModel
    {
        /// <summary>
        /// SetSoundSettings runs before the subscriptions below because it adds the missing rows. A
        /// row added after subscribing would not be saved when changed.
        /// </summary>
        public MainSettingVM()
        {
            SetSoundSettings();
            // Core holds these same rows, so a row's change only needs saving.
            foreach (var alarm in AlarmSoundList) alarm.PropertyChanged += SoundSetting_PropertyChanged;
            foreach (var tts in TtsSoundList) tts.PropertyChanged += SoundSetting_PropertyChanged;
        }

        /// <summary>
        /// 메뉴 사용 여부
        /// </summary>
        public bool IsUseMenu
        {
            get => Settings.Default.IsUseMenu;
            set { Settings.Default.IsUseMenu = value; Save(); }
        }

        /// <summary>
        /// 포장 버튼 사용 여부
        /// </summary>
        public bool IsUseTakeOut
        {
            get => Settings.Default.IsUseTakeOut;
            set { Settings.Default.IsUseTakeOut = value; Save(); }
        }

        /// <summary>
        /// 자체배달 버튼 사용 여부
        /// </summary>
        public bool IsUseSelfDelivery
        {
            get => Settings.Default.IsUseSelfDelivery;
            set { Settings.Default.IsUseSelfDelivery = value; Save(); }
        }

        /// <summary>
        /// 배차 후 조리 사용 여부
        /// </summary>
        public bool IsUseOrderCookAfterCall
        {
            get => Settings.Default.IsUseOrderCookAfterCall;
            set { Settings.Default.IsUseOrderCookAfterCall = value; Save(); }
        }

        /// <summary>
        /// 묶음 접수 시 한 번에 접수 여부
        /// </summary>
        public bool IsUseOneClickReceive
        {
            get => Settings.Default.IsUseOneClickReceive;
            set { Settings.Default.IsUseOneClickReceive = value; Save(); }
        }

        /// <summary>
        /// 신규 오더의 기본 결제수단
        /// </summary>
        public OrderFoodPaymentType DefaultOrderFoodPaymentType
        {
            // The setter saves the member's name as text, and this getter reads it back by that
            // name.
            get => QualaTix.Common.SearchEnum<OrderFoodPaymentType>.FindForString(Settings.Default.DefaultOrderFoodPaymentType);
            set { Settings.Default.DefaultOrderFoodPaymentType = value.ToString(); Save(); }
        }

        /// <summary>
        /// 오더리스트 표시 방식
        /// </summary>
        public OrderListShowType OrderListShowType
        {
            get => Settings.Default.OrderListShowType;
            set { Settings.Default.OrderListShowType = value; Save(); }
        }

        /// <summary>
        /// 알림음 음량 방식
        /// </summary>
        public SoundVolumeType SoundVolumeType
        {
            get => Settings.Default.SoundVolumeType;
            set { Settings.Default.SoundVolumeType = value; Save(); }
        }

        /// <summary>
        /// 알림음 목록 (SoundType마다 한 줄, No는 SoundType 값)
        /// </summary>
        public List<SettingData> AlarmSoundList => Settings.Default.AlarmSoundList;

        /// <summary>
        /// 음성 안내 목록 (SoundType마다 한 줄)
        /// </summary>
        public List<TtsSetting> TtsSoundList => Settings.Default.TtsSoundList;

        /// <summary>
        /// 알림음 음량
        /// </summary>
        public int AlarmVolumeValue
        {
            get => Settings.Default.AlarmVolumeValue;
            set { Settings.Default.AlarmVolumeValue = value; Save(); }
        }

        /// <summary>
        /// 음성 안내 음량
        /// </summary>
        public int TtsVolumeValue
        {
            get => Settings.Default.TtsVolumeValue;
            set { Settings.Default.TtsVolumeValue = value; Save(); }
        }

        /// <summary>
        /// 음성 안내 속도
        /// </summary>
        public int TtsSpeedValue
        {
            get => Settings.Default.TtsSpeedValue;
            set { Settings.Default.TtsSpeedValue = value; Save(); }
        }

        /// <summary>
        /// Hands the saved alarm and voice choices to Core, which PlaySound reads; the main window
        /// does it too when it starts. An event with no saved row gets one: its alarm on with the
        /// first AlarmSoundType, its voice guidance off.
        /// </summary>
        internal static void SetSoundSettings()
        {
            var settings = Settings.Default;
            var core = BrideVexCore.Instance;
            foreach (SoundType soundType in Enum.GetValues(typeof(SoundType)))
            {
                // None is never given a row, so it has no alarm or voice entry.
                if (soundType == SoundType.None) continue;
                if (!settings.AlarmSoundList.Any(a => a.No == (int)soundType))
                    settings.AlarmSoundList.Add(new SettingData { No = (int)soundType, Title = soundType.Description(), IsChecked = true });
                if (!settings.TtsSoundList.Any(t => t.SoundType == soundType))
                    settings.TtsSoundList.Add(new TtsSetting { SoundType = soundType });
            }

            // ToDictionary throws if two rows share a No. The loop above adds a row only where
            // none matches, so it never creates a second one.
            core.SoundSettingDic = settings.AlarmSoundList.ToDictionary(a => (SoundType)a.No);
            core.TtsSettingList = settings.TtsSoundList;
            core.AlarmVolumeValue = settings.AlarmVolumeValue;
            core.TtsVolumeValue = settings.TtsVolumeValue;
            core.TtsSpeedValue = settings.TtsSpeedValue;
            // Only SystemVolume sets this. Every other SoundVolumeType leaves it false.
            core.IsTtsVolumeSystemSound = settings.SoundVolumeType == SoundVolumeType.SystemVolume;
        }

        private void SoundSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the property setters, a row change does not call SetSoundSettings or raise
            // PropertyChanged.
            Settings.Default.Save();
        }

        public override void Dispose()
        {
            base.Dispose();
            // The rows belong to Settings.Default and outlive this page. If the handlers stayed,
            // every closed page would stay reachable and save again on each row change.
            foreach (var alarm in AlarmSoundList) alarm.PropertyChanged -= SoundSetting_PropertyChanged;
            foreach (var tts in TtsSoundList) tts.PropertyChanged -= SoundSetting_PropertyChanged;
        }

        /// <summary>
        /// propertyName is filled with the calling property's name, so setting IsUseMenu raises
        /// PropertyChanged("IsUseMenu"). Every setter, the order-list ones too, hands the sound
        /// settings to Core again after saving.
        /// </summary>
        private void Save([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            Settings.Default.Save();
            SetSoundSettings();
            OnPropertyChanged(propertyName);
        }
    }
}
