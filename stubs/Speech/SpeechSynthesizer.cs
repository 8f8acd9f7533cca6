// Stand-in for Microsoft.Speech.Synthesis.SpeechSynthesizer (Microsoft Speech Platform SDK, not served by any
// registry). It holds only the members QualaTix.Core calls and hands each one on to the framework's
// System.Speech.Synthesis.SpeechSynthesizer (Windows SAPI).
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Speech.Synthesis
{
    public sealed class SpeechSynthesizer : IDisposable
    {
        private readonly System.Speech.Synthesis.SpeechSynthesizer _synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();

        public int Volume
        {
            get { return _synthesizer.Volume; }
            set { _synthesizer.Volume = value; }
        }

        public int Rate
        {
            get { return _synthesizer.Rate; }
            set { _synthesizer.Rate = value; }
        }

        public void SetOutputToDefaultAudioDevice()
        {
            _synthesizer.SetOutputToDefaultAudioDevice();
        }

        /// <summary>
        /// Selects the named voice when it is installed. Speech Platform voice names such as
        /// "Microsoft Server Speech Text to Speech Voice (ko-KR, Heami)" are not SAPI desktop names, so
        /// otherwise an installed voice of the culture in the name's brackets is taken, and failing
        /// that the default voice stays selected.
        /// </summary>
        public void SelectVoice(string name)
        {
            var voices = _synthesizer.GetInstalledVoices().Where(v => v.Enabled).Select(v => v.VoiceInfo).ToList();
            if (voices.Any(v => v.Name == name))
            {
                _synthesizer.SelectVoice(name);
                return;
            }

            // An unknown name falls back to a voice of the bracketed culture, or keeps the current
            // one, where SAPI's SelectVoice throws.
            Match match = Regex.Match(name ?? string.Empty, @"\(([a-zA-Z]{2}-[a-zA-Z]{2})");
            if (!match.Success)
            {
                return;
            }

            var culture = new CultureInfo(match.Groups[1].Value);
            var voice = voices.FirstOrDefault(v => culture.Equals(v.Culture));
            if (voice != null)
            {
                _synthesizer.SelectVoice(voice.Name);
            }
        }

        public void Speak(string textToSpeak)
        {
            _synthesizer.Speak(textToSpeak);
        }

        public void SpeakAsyncCancelAll()
        {
            _synthesizer.SpeakAsyncCancelAll();
        }

        public void Dispose()
        {
            _synthesizer.Dispose();
        }
    }
}
