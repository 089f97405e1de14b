/*
 * Turns a record type code and a status code into a localized progress label: not started, in
 * progress or ended. Each group of record types reads the status codes its own way, so the same
 * status can mean different stages. For example, status "1" is in progress for type "0" but ended
 * for type "5".
 */
using RalmeNix.GlobalLanguage;
using System;
using System.Windows.Data;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 判断记录状态
    /// </summary>
    public class RecordTypeStatusConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With fewer than two values the result is an empty string rather than a label.
            if (values == null || values.Length < 2)
            {
                return string.Empty;
            }

            string recordType = values[0].ToString();
            // A null status becomes an empty string, which lands in the last branch of every
            // group. For type "0" that reads as ended, for type "2" as in progress and for type
            // "4" as not started.
            string status = values[1] == null ? "" : values[1].ToString();
            // This initial label is also the result for any record type code not listed, such as
            // "7".
            string result = LanguageFactory.GetStringByKey("GlobalLanguage_InProgress");
            switch (recordType)
            {
                case "0":
                case "1":
                case "8":
                    if (status == "0")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_NotStarted");
                    }
                    else if (status == "1")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_InProgress");
                    }
                    else
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_Ended");
                    }
                    break;
                // Here status "2" gives Ended and "3" gives NotStarted; any other status, for
                // example "0", gives InProgress.
                case "2":
                case "3":
                    if (status == "2")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_Ended");
                    }
                    else
                    {
                        if (status == "3")
                        {
                            result = LanguageFactory.GetStringByKey("GlobalLanguage_NotStarted");
                        }
                        else
                        {
                            result = LanguageFactory.GetStringByKey("GlobalLanguage_InProgress");

                        }
                    }
                    break;
                // For type "4", only "1" is in progress and "3" is ended; "0", "2" and anything
                // else read as not started.
                case "4":
                    if (status == "1")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_InProgress");
                    }
                    else if (status == "3")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_Ended");
                    }
                    else
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_NotStarted");
                    }
                    break;
                // For types "5" and "6", status "0" already means in progress, and anything other
                // than "0" or "1" shows not started.
                case "5":
                case "6":
                    if (status == "0")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_InProgress");
                    }
                    else if (status == "1")
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_Ended");
                    }
                    else
                    {
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_NotStarted");
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IMultiValueConverter 成员
    }

}
