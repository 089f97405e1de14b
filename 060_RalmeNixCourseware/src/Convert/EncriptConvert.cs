/*
 * Maps an item to a bool flag about its encryption state, with a separate test for each of four
 * item types. HotPointInfo and BookHot are tested for the state string "4", StorageResource for
 * isEncrypt "1", and resource for the string form of EncryptStateEnum.failure. Any other type, or
 * null, gives false.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using MelroRex.LaunchUtils;
using RalmeNix.Courseware.Service;

namespace RalmeNix.Courseware.Convert
{
    public class EncriptConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (value is AddinService.Model.BusinessModel.HotPointFile.HotPointInfo)
                {
                    AddinService.Model.BusinessModel.HotPointFile.HotPointInfo info = value as AddinService.Model.BusinessModel.HotPointFile.HotPointInfo;
                    //认证失败或无线无法联网
                    if (info.CoursewareInfo == null || info.CoursewareInfo.EncryptState != "4")
                        return false;
                    return true;
                }
                else if (value is BookHot)
                {
                    BookHot host = value as BookHot;
                    if ((host.encryptStates == "4"))    //4为失败
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (value is StorageResource)
                {
                    StorageResource obj = value as StorageResource;
                    // Only an isEncrypt of exactly "1" yields true; null, empty or any other text
                    // already fails the first test, so the result is false.
                    if ((obj.isEncrypt != "1") || string.IsNullOrEmpty(obj.isEncrypt))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is resource)
                {
                    resource obj = value as resource;
                    // The enum member is turned into text by EnumToString before the comparison,
                    // so isEncrypt must hold exactly that text to yield true.
                    if ((obj.isEncrypt == MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.EncryptStateEnum.failure)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
