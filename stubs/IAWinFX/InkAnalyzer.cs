// Stand-in for IAWinFX's System.Windows.Ink.InkAnalyzer, StrokeType, AnalysisStatus and
// AnalysisAlternate: ink analysis runs on the Windows handwriting recognizers, a device this
// machine does not have, so an analysis of the strokes given is unsuccessful and has no alternates.
using System;
using System.Collections.Generic;

namespace System.Windows.Ink
{
    public enum StrokeType
    {
        Unspecified = 0,
        Writing = 1,
        Drawing = 2
    }

    public class AnalysisStatus
    {
        internal AnalysisStatus(bool successful)
        {
            Successful = successful;
        }

        public bool Successful { get; private set; }
    }

    public class AnalysisAlternate
    {
        public string RecognizedString { get; internal set; }
    }

    public class InkAnalyzer : IDisposable
    {
        private readonly StrokeCollection _strokes = new StrokeCollection();

        public void AddStrokes(StrokeCollection strokes, int languageId)
        {
            _strokes.Add(strokes);
        }

        public void SetStrokesType(StrokeCollection strokes, StrokeType type)
        {
        }

        public AnalysisStatus Analyze()
        {
            return new AnalysisStatus(false);
        }

        public List<AnalysisAlternate> GetAlternates()
        {
            return new List<AnalysisAlternate>();
        }

        public void Dispose()
        {
            _strokes.Clear();
        }
    }
}
