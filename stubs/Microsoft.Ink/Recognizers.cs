// Stand-in for Microsoft.Ink's recognizer API (Recognizers, Recognizer, RecognizerContext, Ink,
// Strokes, RecognitionResult, RecognitionStatus): the handwriting recognizer is a device of the
// Windows Tablet PC components. This machine has none installed, so GetDefaultRecognizer fails as
// the library does when no recognizer exists for the language; ink loads and keeps its strokes.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Ink
{
    public enum RecognitionStatus
    {
        NoError = 0
    }

    public class Recognizers
    {
        /// <summary>Fails like the library on a machine with no recognizer for the language (lcid).</summary>
        public Recognizer GetDefaultRecognizer(int lcid)
        {
            throw new COMException("No handwriting recognizer is installed for language " + lcid + ".");
        }
    }

    public class Recognizer
    {
        public RecognizerContext CreateRecognizerContext()
        {
            return new RecognizerContext();
        }
    }

    public class RecognizerContext
    {
        public Strokes Strokes { get; set; }

        public RecognitionResult Recognize(out RecognitionStatus status)
        {
            status = RecognitionStatus.NoError;
            return new RecognitionResult(string.Empty);
        }
    }

    public class RecognitionResult
    {
        public RecognitionResult(string topString)
        {
            TopString = topString;
        }

        public string TopString { get; private set; }
    }

    /// <summary>Ink loaded from ISF bytes (as WPF's StrokeCollection.Save writes them).</summary>
    public class Ink
    {
        public Ink()
        {
            Strokes = new Strokes(new byte[0]);
        }

        public Strokes Strokes { get; private set; }

        public void Load(byte[] isf)
        {
            Strokes = new Strokes(isf ?? new byte[0]);
        }
    }

    public class Strokes
    {
        internal Strokes(byte[] isf)
        {
            Data = isf;
        }

        internal byte[] Data { get; private set; }
    }
}
