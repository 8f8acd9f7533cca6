/*
 * Plays notifications for order and delivery events in two ways. One is a short WAV sound, taken
 * either from embedded resources through a shared SoundPlayer or from the app's Resources\Sound
 * folder through a WPF MediaPlayer. The other is a Korean text-to-speech sentence built from an
 * order's address data. Both read shared settings (SoundSettingDic, TtsSettingList, the volume and
 * speed values) and keep one SoundPlayer and one SpeechSynthesizer across calls. The file path
 * blocks its caller until playback ends or _isMediaPlayerForceStop is set, and TTS blocks until
 * the sentence is spoken. The same file also sets waveOut volume and raises the call-forbid event
 * carrying call traffic data.
 */
using DocumentFormat.OpenXml.Office.Word;
using Microsoft.Speech.Synthesis;
using NAudio.Wave;
using System;
using System.Linq;
using System.Media;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using QualaTix.Common;
using QualaTix.Core.Properties;
using QualaTix.Models;


namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        /// <summary>
        /// 배달대행 콜 통화량
        /// </summary>
        public DeliveryCallTrafficData DeliveryCallTrafficData { get; set; }

        /// <summary>
        /// 알림 출력
        /// </summary>
        public void PlayAlarmSound(SoundVolumeType soundVolumeType, SoundType soundType, bool IsForcePlay = false)
        {
            // With no loaded sound settings, or no entry for this event below, the method returns
            // silently, even when IsForcePlay is set.
            if (SoundSettingDic == null)
            {
                return;
            }

            if (!SoundSettingDic.ContainsKey(soundType))
            {
                return;
            }

            SettingData alarmSetting = SoundSettingDic[soundType];

            // IsForcePlay plays the sound even when the event's alarm is switched off; it does not
            // bypass the missing-setting checks above.
            if (!IsForcePlay && !alarmSetting.IsChecked)
            {
                return;
            }

            Logger.Info("알림 출력 [{0}], AlarmSoundType : {1} ", soundType, alarmSetting.AlarmSoundType);

            string audioFileName = string.Empty;
            var alarmSoundType = alarmSetting.AlarmSoundType;

            // Each named alarm type maps to one fixed file. A type with no case here, such as
            // Default, leaves the name empty for now.
            switch (alarmSoundType)
            {
                case AlarmSoundType.DoriDori:
                    audioFileName = "sound_alarm_dori_dori.wav";
                    break;

                case AlarmSoundType.HappyDay:
                    audioFileName = "sound_alarm_happy_day.wav";
                    break;

                case AlarmSoundType.Newtrack:
                    audioFileName = "sound_alarm_newtrack.wav";
                    break;

                case AlarmSoundType.NewtrackChild:
                    audioFileName = "sound_alarm_newtrack_child.wav";
                    break;

                case AlarmSoundType.NewtrackLively:
                    audioFileName = "sound_alarm_newtrack_lively.wav";
                    break;

                case AlarmSoundType.ThreeBeat:
                    audioFileName = "sound_alarm_three_beat.wav";
                    break;

                case AlarmSoundType.Whistle:
                    audioFileName = "sound_alarm_whistle.wav";
                    break;

                case AlarmSoundType.Bell:
                    audioFileName = "sound_alarm_bell.wav";
                    break;

                case AlarmSoundType.Circle:
                    audioFileName = "sound_alarm_circle.wav";
                    break;

                case AlarmSoundType.HighDoorbell:
                    audioFileName = "sound_alarm_high_doorbell.wav";
                    break;

                case AlarmSoundType.LowDoorbell:
                    audioFileName = "sound_alarm_low_doorbell.wav";
                    break;

                case AlarmSoundType.Marimba:
                    audioFileName = "sound_alarm_marimba.wav";
                    break;

            }

            // The Default (narration) sound type does not map to one file. It picks a file per event, and an
            // event not listed here leaves the name empty.
            if (alarmSoundType == AlarmSoundType.Default)
            {
                switch (soundType)
                {
                    case SoundType.WaitRegister:
                        audioFileName = "sound_wait_register.wav";
                        break;

                    case SoundType.OrderReceive:
                        audioFileName = "sound_order_receive.wav";
                        break;

                    case SoundType.OrderEdit:
                        audioFileName = "sound_order_edit.wav";
                        break;

                    case SoundType.OrderCancel:
                        audioFileName = "sound_order_cancel.wav";
                        break;

                    case SoundType.DeliveryComplete:
                        audioFileName = "sound_delivery_complete.wav";
                        break;

                    case SoundType.DelayTimeChange:
                        audioFileName = "sound_delay_time_change.wav";
                        break;

                    case SoundType.DeliveryDelay:
                        audioFileName = "sound_delivery_delay.wav";
                        break;

                    case SoundType.PickupComplete:
                        audioFileName = "sound_pickup_complete.wav";
                        break;

                    case SoundType.NotEnoughCash:
                        audioFileName = "sound_not_enough_cash.wav";
                        break;

                    case SoundType.FoodOut:
                        audioFileName = "sound_food_out.wav";
                        break;

                    case SoundType.PickupTimeChange:
                        audioFileName = "sound_pickup_time_change.wav";
                        break;

                    case SoundType.CallCancel:
                        audioFileName = "sound_call_cancel.wav";
                        break;

                    case SoundType.ReceiveForbid:
                        audioFileName = "sound_receive_forbid.wav";
                        break;

                    case SoundType.TakeoutRegister:
                        audioFileName = "sound_takeout_register.wav";
                        break;

                    case SoundType.ExtraChargeChange:
                        audioFileName = "sound_extra_charge_change.wav";
                        break;

                    case SoundType.CallComplete:
                        audioFileName = "sound_call_complete.wav";
                        break;

                    case SoundType.ReserveRegister:
                        audioFileName = "sound_reserve_register.wav";
                        break;
                    case SoundType.SelfRegister:

                        audioFileName = "sound_self_register.wav";
                        break;
                    case SoundType.NewNotice:
                        audioFileName = "sound_new_notice.wav";
                        break;

                    case SoundType.NewMessage:
                        audioFileName = "sound_new_message.wav";
                        break;
                    case SoundType.CallChange:

                        audioFileName = "sound_call_change.wav";
                        break;
                }
            }

            // SelfVolumeNoneTts plays from embedded resources and ignores AlarmVolumeValue. It
            // returns before the empty-name check, the force-stop reset and the file lookup
            // further down.
            if (soundVolumeType == SoundVolumeType.SelfVolumeNoneTts)
            {
                if (_soundPlayer == null)
                {
                    _soundPlayer = new SoundPlayer();
                }

                // Clearing the stream first makes a failed lookup leave null rather than the
                // previous event's sound, so the null check below stops playback.
                _soundPlayer.Stream = null;

                try
                {
                    // Resource names carry no extension, so "sound_alarm_bell.wav" is looked up as
                    // "sound_alarm_bell". An exception here is only logged, and the null check
                    // then ends the call.
                    _soundPlayer.Stream = Resources.ResourceManager.GetStream(audioFileName.Replace(".wav", ""));
                }
                catch (Exception ex)
                {
                    Logger.Warning("ResourceManager.GetStream Error : {0}", ex);
                }

                if (_soundPlayer.Stream == null)
                {
                    Logger.Warning("알림 리소스를 찾을 수 없음 [{0}]. audioFileName : {1}", soundType, audioFileName);
                    return;
                }

                // PlaySync runs on a task, so this branch returns at once while the sound plays in
                // the background.
                Task.Factory.StartNew(() =>
               {
                   try
                   {
                       _soundPlayer.PlaySync();
                   }
                   catch (Exception ex)
                   {
                       Logger.Warning("soundPlayer.PlaySync() : {0}", ex);
                   }
               });
                return;
            }
            else
            {
                // Resetting the flag keeps a stop request left over from an earlier playback from
                // cutting this one short at once.
                _isMediaPlayerForceStop = false;
            }

            if (string.IsNullOrEmpty(audioFileName))
            {
                Logger.Warning("알림 파일 이름이 없음 [{0}]. audioFileName : {1}", soundType, audioFileName);
                return;
            }

            // The file is read from BaseDirectory\Resources\Sound, not from the embedded resources
            // used above.
            string audioFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sound", audioFileName); //앱 경로 + 파일 이름 (사용하려는 Wav 파일 명칭으로.)                                                                                                          

            if (!System.IO.File.Exists(audioFilePath))
            {
                Logger.Warning("알림 파일이 없음 [{0}]. audioFilePath : {1}", soundType, audioFilePath);
                return;
            }

            try
            {
                // A setting of 100 is rewritten to 99 on the property itself, so this branch never
                // plays above a volume of 0.99.
                if (AlarmVolumeValue == 100)
                {
                    AlarmVolumeValue = 99;
                }

                MediaPlayer sound = new MediaPlayer();
                sound.Open(new Uri(audioFilePath, UriKind.RelativeOrAbsolute));
                // SystemVolume plays at a fixed 0.99; every other type scales AlarmVolumeValue, so
                // 40 gives 0.4.
                sound.Volume = soundVolumeType == SoundVolumeType.SystemVolume ? 0.99 : AlarmVolumeValue / 100d;
                // MediaPlayer.Play returns at once, so the loop below is what keeps this method
                // busy until the sound ends.
                sound.Play();

                // The NAudio reader only supplies the file's total length; the sound itself comes
                // from the MediaPlayer.
                using (var reader = new AudioFileReader(audioFilePath))
                {
                    // Polls every 100 ms until the position is within 10 ms of the end. For a 2.5
                    // s file the loop ends once Position reaches 2.49 s, after about 25 polls.
                    // Setting _isMediaPlayerForceStop ends it sooner.
                    while (sound.Position + new TimeSpan(0, 0, 0, 0, 10) < reader.TotalTime)
                    {
                        if (_isMediaPlayerForceStop)
                            break;
                        System.Threading.Thread.Sleep(100);
                    }
                }

                // Close stops any remaining playback and releases the file, which matters when the
                // loop ended on a force stop.
                sound.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("알림 출력 오류 [{0}] : {1}", soundType, ex);
            }
        }

        /// <summary>
        /// TTS 출력
        /// </summary>
        /// <param name="soundType"></param>
        /// <param name="orderInfo"></param>
        public void PlayTtsSound(SoundType soundType, OrderInfo orderInfo, bool IsForcePlay = false)
        {
            // Without an order there is no address to speak, so nothing plays even when forced.
            if (orderInfo == null) return;

            var ttsSetting = TtsSettingList?.FirstOrDefault(t => t.SoundType == soundType);

            // Unless forced, the event needs a matching TTS setting that is checked; the first
            // setting with this SoundType wins.
            if (!IsForcePlay && (ttsSetting == null || ttsSetting.IsChecked == false))
            {
                return;
            }

            if (IsForcePlay)
            {
                // A forced call cancels speech queued by SpeakAsync on the existing synthesizer.
                // The Speak call below is synchronous and is not a SpeakAsync.
                _tts?.SpeakAsyncCancelAll();
            }

            try
            {
                if (_tts == null)
                {
                    _tts = new SpeechSynthesizer();
                }

                // Output device, volume, rate and voice are applied again on every call, so
                // setting changes take effect on the next message. Volume runs 0 to 100, and Rate
                // runs from -10 to 10.
                _tts.SetOutputToDefaultAudioDevice();
                _tts.Volume = IsTtsVolumeSystemSound ? 100 : TtsVolumeValue;
                _tts.Rate = TtsSpeedValue;
                // Where this Speech Platform voice is not installed, SelectVoice takes an installed
                // voice of its culture (ko-KR) or keeps the default one.
                _tts.SelectVoice("Microsoft Server Speech Text to Speech Voice (ko-KR, Heami)");

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // 오더가 새로 등록되었습니다.
                // 오더가 변경되었습니다.
                // 오더가 취소되었습니다.
                // 라이더가 픽업 완료하였습니다.
                // 라이더가 배송 완료하였습니다.
                // 라이더가 배송 지연하였습니다.
                // 라이더 출발 시간이 변경되었습니다.
                // 포장 시간이 변경되었습니다.

                sb.Append("오더가 ");
                // The sentence is joined in a fixed order: prefix, the event's Description text,
                // address, sub address, then the closing phrase. Each part after the description
                // is added only when its option is checked.
                sb.Append(soundType.Description());

                if (ttsSetting.IsAddressChecked)
                {
                    sb.Append(orderInfo.ShowAddress + " ");
                }

                if (ttsSetting.IsAddressSubChecked)
                {
                    sb.Append(orderInfo.OrderDestinationJibunAddressSub + " ");
                }

                if (ttsSetting.IsOrderStateChecked)
                {
                    sb.Append(" 되었습니다.");
                }

                // Speak blocks until the sentence is finished. A cancelled speech surfaces as
                // OperationCanceledException, which the first catch ignores without logging.
                _tts.Speak(sb.ToString());
                Logger.Info("TTS 출력 : {0}", soundType);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error("TTS 출력 오류 : {0}", ex);
            }
        }

        /// <summary>
        /// 시스템 볼륨 설정
        /// </summary>
        /// <param name="volume"></param>
        public void SetSoundVolume(int volume)
        {
            // Takes a 0 to 100 percent value and writes the same level to both channels.
            // waveOutSetVolume reads the left channel from the low word and the right channel from
            // the high word.
            uint NewVolume;

            try
            {
                // Scaling by 655 maps 100 to 65500 (0xFFDC), just under the 16-bit maximum. For
                // example, 50 becomes 32750 (0x7FEE), giving NewVolume 0x7FEE7FEE.
                volume *= 655;
                NewVolume = (uint)(volume & 0xFFFF | volume << 16);
                // Any failure of the volume call is swallowed by the empty catch, so callers get
                // no sign that the volume was not set.
                waveOutSetVolume(IntPtr.Zero, NewVolume);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 배달대행 수락 거부 시 High Level Case 이벤트 처리
        /// </summary>
        public event ShopReceiveCallForbidEventHandler ShopReceiveCallForbidEvent;

        /// <summary>
        /// 거부 시 High Level Case 이벤트 처리
        /// </summary>
        public void OnShopReceiveCallForbidEvent(DeliveryCallTrafficData deliveryCallTrafficData)
        {
            // Passes this core as the sender together with the given traffic data. With no
            // subscribers, nothing happens.
            ShopReceiveCallForbidEvent?.Invoke(this, deliveryCallTrafficData);
        }
    }
}
