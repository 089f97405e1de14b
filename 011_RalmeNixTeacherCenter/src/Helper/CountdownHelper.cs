namespace RalmeNix.TeacherCenter.Helper
{
    /// <summary>
    /// The clock's count: TotalSecond is the time left and MaxSecond the time set. Counting down
    /// shows the time left; counting up (IsQueue, the clock's 正计时) shows the time gone by.
    /// </summary>
    public class CountdownHelper
    {
        public int TotalSecond { get; set; }

        public int MaxSecond { get; set; }

        public bool IsQueue { get; set; }

        public CountdownHelper(int totalSecond, bool isQueue)
        {
            TotalSecond = totalSecond;
            MaxSecond = totalSecond;
            IsQueue = isQueue;
        }

        /// <summary>
        /// One second of the clock; false when the time is already up.
        /// </summary>
        public bool ProcessCountDown()
        {
            if (TotalSecond <= 0)
                return false;
            TotalSecond--;
            return true;
        }

        private int ShownSecond
        {
            get { return IsQueue ? MaxSecond - TotalSecond : TotalSecond; }
        }

        public string GetMinute()
        {
            return string.Format("{0:D2}", ShownSecond / 60);
        }

        public string GetSecond()
        {
            return string.Format("{0:D2}", ShownSecond % 60);
        }
    }
}
