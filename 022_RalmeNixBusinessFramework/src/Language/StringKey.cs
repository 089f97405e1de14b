/*
 * Supplies the framework's user-facing messages and font-size labels in two languages. Each getter
 * reads LanguageBiz.LanguageType at the moment it is called. It returns the English text for en_US
 * and the Chinese text for any other language. Nothing is cached, so a language switch takes
 * effect on the next read. The class also implements INotifyPropertyChanged so that bound views
 * can be told to read these values again.
 */
using RalmeNix.BusinessFramework.BaseBusiness;
using AddinService.Enum;
using System.ComponentModel;

namespace RalmeNix.BusinessFramework.Language
{
    /// <summary>
    /// 字符串的Key
    /// </summary>
    internal class StringKey : INotifyPropertyChanged
    {
        /// <summary>
        /// 图片保存失败,请重试!
        /// </summary>        
        public string BusinessFramework_PictureTryAgain
        {
            get
            {
                // The language is read on every call rather than stored, so one StringKey instance
                // always follows the current language. Every getter below repeats this pattern.
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    // English is returned only for en_US. Every other LanguageType value falls
                    // through to the Chinese text.
                    return "Failed to save the picture. Please try again";
                }
                return "图片保存失败,请重试!";
            }
        }

        /// <summary>
        /// 在调用远程方法时，获取不到返回消息对象中的serverresult属性，请确认您传入的返回类型是否有错误!传入类型为
        /// </summary>        
        public string BusinessFramework_GetServerresultPropertyFailed
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    // Both variants stop mid-sentence, English with a trailing space and Chinese
                    // with 为. This lets a caller append a type's name directly to form the full
                    // message.
                    return "Failed to get the serverresult property of the message object returned while calling the remote method. Please check whether the return type you sent is correct or not. The type is ";
                }
                return "在调用远程方法时，获取不到返回消息对象中的serverresult属性，请确认您传入的返回类型是否有错误!传入类型为";
            }
        }

        /// <summary>
        /// 无法访问服务器，请检查网络
        /// </summary>        
        public string BusinessFramework_DonotHaveAccessToTheServer
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "The server is inaccessible, please check your network";
                }
                return "无法访问服务器，请检查网络";
            }
        }

        /// <summary>
        /// 没有获取到配置项的信息，请检查配置项
        /// </summary>        
        public string BusinessFramework_GetConfigDataResultEmpy
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "No data on config item is obtained, please check the config file.";
                }
                return "服务器连接失败，请检查网络是否正常！";
            }
        }

        /// <summary>
        /// 无法获取当前系统模块配置信息！
        /// </summary>        
        public string BusinessFramework_CanNotGetConfigInfoOfCurrSys
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "Unable to get the configuration information of the current system module";
                }
                return "无法获取当前系统模块配置信息！";
            }
        }

        /// <summary>
        /// 学段学科映射列表获取为空，请检查服务器的返回数据！
        /// </summary>        
        public string BusinessFramework_SubjectMappingListEmpty
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "No mapping list of stage and subject has been obtained, please check the returned data of server";
                }
                return "学段学科映射列表获取为空，请检查服务器的返回数据！";
            }
        }

        /// <summary>
        /// Aa 小
        /// </summary>        
        public string BusinessFramework_SmallFontSizeContent
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    // The three font-size labels share the "Aa " prefix. Only the size word after
                    // it changes with the language.
                    return "Aa Small";
                }
                return "Aa 小";
            }
        }

        /// <summary>
        /// Aa 中
        /// </summary>        
        public string BusinessFramework_MediumFontSizeContent
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "Aa Medium";
                }
                return "Aa 中";
            }
        }

        /// <summary>
        /// Aa 大
        /// </summary>        
        public string BusinessFramework_LargeFontSizeContent
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                {
                    return "Aa Large";
                }
                return "Aa 大";
            }
        }

        /// <summary>
        /// 属性值改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性值改变
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The event field is null when there are no subscribers, and this check avoids calling
            // it in that case. Nothing in this class raises the event on its own; a caller must
            // invoke this method.
            if (PropertyChanged != null)
            {
                // Args with a null or empty PropertyName tell data bindings that every property
                // changed. That suits a language switch, because every getter here may then return
                // new text.
                PropertyChanged(this, e);
            }
        }
    }    
}
