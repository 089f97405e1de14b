// Stand-in for SpeechLib.SpVoiceClass and SpeechVoiceSpeakFlags (SAPI 5 COM interop): speaks text
// with the machine's default voice through System.Speech, which uses the same SAPI voices.
using System;
using System.Speech.Synthesis;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2
    }

    public class SpVoiceClass
    {
        private SpeechSynthesizer _synthesizer;

        private SpeechSynthesizer Synthesizer
        {
            get
            {
                if (_synthesizer == null)
                {
                    _synthesizer = new SpeechSynthesizer();
                    _synthesizer.SetOutputToDefaultAudioDevice();
                }
                return _synthesizer;
            }
        }

        /// <summary>SAPI's rate, -10 (slowest) to 10 (fastest), 0 normal.</summary>
        public void SetRate(int rate)
        {
            Synthesizer.Rate = Math.Max(-10, Math.Min(10, rate));
        }

        /// <summary>Speaks text: synchronously, or queued with SVSFlagsAsync; SVSFPurgeBeforeSpeak stops what is queued.</summary>
        public int Speak(string text, SpeechVoiceSpeakFlags flags)
        {
            if ((flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0)
            {
                Synthesizer.SpeakAsyncCancelAll();
            }
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            if ((flags & SpeechVoiceSpeakFlags.SVSFlagsAsync) != 0)
            {
                Synthesizer.SpeakAsync(text);
            }
            else
            {
                Synthesizer.Speak(text);
            }
            return 0;
        }
    }
}
