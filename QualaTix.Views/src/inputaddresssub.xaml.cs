/*
 * Implements an on-screen key pad for address entry that does not write into a text box itself but
 * synthesizes Windows keystrokes with keybd_event, so the characters land in whatever element
 * holds keyboard focus. Each button click is routed by the button's text label: digits, the dash,
 * space and the delete label send one virtual key, letter buttons and the "APT" button force
 * English input mode and type uppercase letters, and Korean word buttons force Hangul mode and
 * type the word's jamo keys for the IME to compose. Mode forcing goes through SetKeyboardLanguage,
 * which reads whether the application's IME is open and presses the Hangul toggle key only when
 * the current state differs from the one wanted. Every sequence pairs each key-down with a key-up,
 * and left Shift is held only around keys that need their shifted form. No state is kept between
 * clicks; the IME's open state is the only thing read and changed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Runtime.InteropServices;
using QualaTix.Common;
using System.Windows.Threading;

namespace QualaTix.Views
{
    /// <summary>
    /// InputAddressSub.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputAddressSub : UserControl
    {

        /// <summary>
        /// Target input modes for SetKeyboardLanguage: EN is reached when the IME reports closed
        /// (status 0), KR when it reports open (nonzero status); KR implicitly takes the value 1.
        /// </summary>
        private enum KeyboardLanguage
        {
            EN = 0,
            KR
        }

        /// <summary>
        /// Values for keybd_event's flags argument: zero synthesizes a key press and 0x0002
        /// (KEYEVENTF_KEYUP) a release, so every key below is sent as a down/up pair and none is
        /// left logically held after a click.
        /// </summary>
        private const int KEYEVENT_KEYDOWN = 0;
        private const int KEYEVENT_KEYUP = 0x0002;
        /// <summary>
        /// IME control message; it is sent with wParam 0x0005 (IMC_GETOPENSTATUS) to ask whether
        /// the IME is currently open.
        /// </summary>
        private const int WM_IME_CONTROL = 0x0283;

        #region KeyBoard

        /// <summary>
        /// Queues a synthetic keystroke into the system input stream; events are delivered in call
        /// order to whatever has focus when they are processed, not to this control in particular.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void keybd_event(uint vk, uint scan, uint flags, uint extraInfo);

        /// <summary>
        /// SendMessage is synchronous, so the IME status comes back before any toggle keystroke is
        /// queued.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        static extern short GetKeyState(int keyCode);

        /// <summary>
        /// Returns the default IME window owned by the given window; the status query is sent there
        /// rather than to the application window itself.
        /// </summary>
        [DllImport("imm32.dll")]
        static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);

        #endregion

        public InputAddressSub()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Brings the IME into the wanted mode by reading its open status and, only on a mismatch,
        /// pressing the Hangul toggle key once. It is called before every letter or Korean sequence
        /// so those keys are interpreted in the right mode regardless of what the user or an
        /// earlier click left behind.
        /// </summary>
        private void SetKeyboardLanguage(KeyboardLanguage keyboardLanguage)
        {
            IntPtr status = new IntPtr();
            // Finds this application's process from the app domain's friendly name with ".exe"
            // removed, e.g. "App.exe" becomes "App"; with several matches the first is used, and
            // with none the method returns without touching the IME.
            var ime = System.Diagnostics.Process.GetProcessesByName(AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "")).FirstOrDefault();
            if (ime != null)
            {
                // Zero means the IME is closed (Latin letters pass through), nonzero means it is
                // open and composing Hangul.
                status = SendMessage(ImmGetDefaultIMEWnd(ime.MainWindowHandle), WM_IME_CONTROL, new IntPtr(0x0005), new IntPtr(0));

                // Only a mismatch sends the toggle, because pressing it when already in the wanted
                // mode would flip to the wrong one. Worked cases: want KR with status 0 toggles;
                // want KR with status 1 sends nothing.
                if (keyboardLanguage == KeyboardLanguage.KR && status.ToInt32() == 0) //한글모드인데 status가 0인경우 한글로
                {
                    Console.WriteLine("keyboardLanguage == KeyboardLanguage.KR && status.ToInt32() == 0");
                    // 0x15 is VK_HANGUL; one press and release flips the IME between English and
                    // Hangul.
                    keybd_event(0x15, 0, KEYEVENT_KEYDOWN, 0);
                    keybd_event(0x15, 0, KEYEVENT_KEYUP, 0);
                }
                else if (keyboardLanguage == KeyboardLanguage.EN && status.ToInt32() != 0)//영문모드인데 status가 1인경우 영문으로
                {
                    // Same toggle in the other direction: want EN while the IME reports open, e.g.
                    // status 1, so one press closes it.
                    Console.WriteLine("keyboardLanguage == KeyboardLanguage.EN && status.ToInt32() != 0");
                    // Identical key pair to the KR branch; the branch chosen only decides whether
                    // the toggle is needed, not which key is pressed.
                    keybd_event(0x15, 0, KEYEVENT_KEYDOWN, 0);
                    keybd_event(0x15, 0, KEYEVENT_KEYUP, 0);
                }
            }
        }

        /// <summary>
        /// Types one uppercase English letter; vkCode is expected to be a letter key in 0x41–0x5A,
        /// whose virtual key codes equal the ASCII codes of 'A'–'Z'.
        /// </summary>
        private void SetUpperCaseAlphabet(uint vkCode)
        {
            // Forced first so a letter key is not taken as a Hangul jamo when the IME is open.
            SetKeyboardLanguage(KeyboardLanguage.EN);

            // With Caps Lock on, the plain key already yields uppercase, and adding Shift would
            // invert it to lowercase, so the key is sent alone and the method returns.
            if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled)
            {
                keybd_event(vkCode, 0, KEYEVENT_KEYDOWN, 0);
                keybd_event(vkCode, 0, KEYEVENT_KEYUP, 0);
                return;
            }

            // 0xA0 is left Shift (VK_LSHIFT). It must go down before the letter and come up after
            // the letter's release; e.g. vkCode 0x42 with Caps Lock off gives Shift↓ B↓ B↑ Shift↑
            // and types "B".
            keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
            keybd_event(vkCode, 0, KEYEVENT_KEYDOWN, 0);
            keybd_event(vkCode, 0, KEYEVENT_KEYUP, 0);
            keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
        }

        /// <summary>
        /// Routes a pad button click to its keystroke sequence by the button's label; a sender that
        /// is not a Button, non-string content, or a label without a case does nothing. Each case
        /// returns right after its sequence.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string keyStr;

            Button btn = sender as Button;
            if (btn != null)
                {
                // "as string" yields null for non-string content, and a null switch value matches
                // none of the cases.
                keyStr = btn.Content as string;
                switch (keyStr)
                {
                  // Types "APT" in uppercase by the same Caps Lock rule as SetUpperCaseAlphabet,
                  // but holds Shift once across all three letters; 0x41, 0x50 and 0x54 are A, P
                  // and T.
                  case "APT":
                      SetKeyboardLanguage(KeyboardLanguage.EN);
                      if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled)
                      {
                          keybd_event(0x41, 0, KEYEVENT_KEYDOWN, 0);
                          keybd_event(0x41, 0, KEYEVENT_KEYUP, 0);
                          keybd_event(0x50, 0, KEYEVENT_KEYDOWN, 0);
                          keybd_event(0x50, 0, KEYEVENT_KEYUP, 0);
                          keybd_event(0x54, 0, KEYEVENT_KEYDOWN, 0);
                          keybd_event(0x54, 0, KEYEVENT_KEYUP, 0);
                          return;
                      }
                      // Shift stays down for the whole word and is released after the last
                      // letter's key-up, so all three letters come out uppercase.
                      keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                      keybd_event(0x41, 0, KEYEVENT_KEYDOWN, 0);
                      keybd_event(0x41, 0, KEYEVENT_KEYUP, 0);
                      keybd_event(0x50, 0, KEYEVENT_KEYDOWN, 0);
                      keybd_event(0x50, 0, KEYEVENT_KEYUP, 0);
                      keybd_event(0x54, 0, KEYEVENT_KEYDOWN, 0);
                      keybd_event(0x54, 0, KEYEVENT_KEYUP, 0);
                      keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                      return;
                  // Sends Backspace (0x08) with no mode change, so it acts in whichever input mode
                  // is current, including on a syllable the IME is still composing.
                  case "지우기":
                         keybd_event(0x08, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x08, 0, KEYEVENT_KEYUP, 0);
                         return;
                  // Sends Space (0x20) without a mode change.
                  case "[공백]":
                         keybd_event(0x20, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x20, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Digit buttons send 0x30–0x39, the same codes as ASCII '0'–'9'; no mode switch
                  // is made because these keys give the same digits in English and Hangul modes.
                  case "0":
                         keybd_event(0x30, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x30, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // 0xBD is VK_OEM_MINUS, the unshifted minus key on US-style layouts.
                  case "-":
                         keybd_event(0xBD, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0xBD, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "6":
                         keybd_event(0x36, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x36, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "7":
                         keybd_event(0x37, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x37, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "9":
                         keybd_event(0x39, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x39, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "1":
                         keybd_event(0x31, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x31, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "2":
                         keybd_event(0x32, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x32, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "3":
                         keybd_event(0x33, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x33, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "4":
                         keybd_event(0x34, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x34, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "5":
                         keybd_event(0x35, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x35, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "8":
                         keybd_event(0x38, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x38, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Letter buttons A–G each pass their own virtual key code, leaving mode and case
                  // handling to SetUpperCaseAlphabet.
                  case "A":
                         SetUpperCaseAlphabet(0x41);
                         return;

                  case "B":
                         SetUpperCaseAlphabet(0x42);
                         return;

                  case "C":
                         SetUpperCaseAlphabet(0x43);
                         return;

                  case "D":
                         SetUpperCaseAlphabet(0x44);
                         return;

                  case "E":
                         SetUpperCaseAlphabet(0x45);
                         return;

                  case "F":
                         SetUpperCaseAlphabet(0x46);
                         return;

                  case "G":
                         SetUpperCaseAlphabet(0x47);
                         return;

                  // Korean word buttons switch to Hangul mode, then press the standard two-set
                  // layout key of each jamo and let the IME compose syllables; here E→ㄷ, H→ㅗ, D→ㅇ
                  // gives "동".
                  case "동":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Q→ㅂ, K→ㅏ, D→ㅇ composes "방".
                  case "방":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "집":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // C→ㅊ, M→ㅡ, D→ㅇ composes "층".
                  case "층":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Only two keys, G→ㅎ and H→ㅗ, because "호" has no final consonant.
                  case "호":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x47, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x47, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // W, L compose "지"; G first attaches ㅎ as a final consonant, and K moves it to
                  // start a new syllable, giving "지하".
                  case "지하":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x47, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x47, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // W→ㅈ, N→ㅜ, X→ㅌ, O→ㅐ, R→ㄱ: five keys the IME splits into the two syllables of
                  // "주택".
                  case "주택":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x58, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x58, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "단지":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // E K S form "단", then E H R form "독"; a repeated key in one word is pressed
                  // again in full down/up pairs.
                  case "단독":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "안집":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "안쪽":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         // Shift plus W gives the tense ㅉ, and Shift is held only around that key
                         // so the vowel keys on either side stay unshifted: D K S → "안", then ㅉ,
                         // H, R → "쪽".
                         keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "우측":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // H then K gives ㅗ followed by ㅏ, which the IME merges into the compound vowel
                  // ㅘ, so W H K types "좌" before C M R types "측".
                  case "좌측":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // C J T composes "첫" and W L Q composes "집"; the same first three keys start
                  // "첫방" and "첫번째".
                  case "첫집":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4C, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "첫방":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         return;

                  case "첫번째":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x43, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x43, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x54, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         // Shifted W gives ㅉ for the last syllable, then O→ㅐ completes "째" after C
                         // J T and Q J S type "첫번".
                         keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Differs from "첫번째" only in the first syllable, E N → "두"; the rest repeats the
                  // same Q J S and shifted-W/O keys.
                  case "두번째":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x51, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4A, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4F, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Two separate Shift holds: Shift+R gives ㄲ to begin "끝" (with M→ㅡ, X→ㅌ), and
                  // Shift+W gives ㅉ to begin "쪽" (with H→ㅗ, R→ㄱ).
                  case "끝쪽":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4D, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x58, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x58, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x57, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0xA0, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x48, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         return;

                  // Seven unshifted keys: R K → "가", D N S → "운", E P → "데", where P is ㅔ.
                  case "가운데":
                         SetKeyboardLanguage(KeyboardLanguage.KR);
                         keybd_event(0x52, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x52, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4B, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x44, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x4E, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x53, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x45, 0, KEYEVENT_KEYUP, 0);
                         keybd_event(0x50, 0, KEYEVENT_KEYDOWN, 0);
                         keybd_event(0x50, 0, KEYEVENT_KEYUP, 0);
                         return;
                }

            }
        }
    }
}
