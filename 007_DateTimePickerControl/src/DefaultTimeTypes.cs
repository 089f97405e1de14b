namespace DateTimePickerControl
{
    /// <summary>
    /// 默认显示时间
    /// </summary>
    public enum DefaultTimeTypes
    {
        CurrentTime,
        FirstTimeInTomorrow,
        LastestTimeInTomorrow
    }
}
