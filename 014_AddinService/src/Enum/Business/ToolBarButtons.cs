namespace AddinService.Enum.Business
{
    /// <summary>
    /// Explicit values keep saved toolbar settings stable. New buttons must take new numbers rather
    /// than reuse old ones.
    /// </summary>
    public enum ToolBarButtons
    {
        None = 0,
        Brush = 1,
        Eraser = 2,
        Magnify = 3,
        Spotlight = 4,
        Curtain = 5,
        Whiteboard = 6,
        PadSync = 7,
		Material = 8,
        SwitchBook = 9,
        Process = 10,
        Tasks = 11,
		ScreenCast = 12,
		GeoPanel = 13,
		MindMap = 14,
		Projection = 15,
		Question = 16,
		Lock = 17,
		Learn = 18,
		DeskSystem = 19,
		EndClass = 20,
		ScanCapture = 21,
		Reset = 22,
		ReturnBook = 23,
		PreviewPage = 24,
		NextPage = 25,
		WorksLibrary = 26,
		Calc = 27,
		Clock = 28,
		RaiseHand = 29,
		Vote = 30,
		RollCall = 31,
		StudentComment = 32,
		GroupComment = 33,
		Config = 34,
		SubjectTool=35,
		SmartExam=36,
		SeatTable=37,
		ClassTest = 38,
    }
}
