using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon.Language;
namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// Model for buttons that are displayed in the Ribbon.
    /// </summary>
    public class ButtonData : ControlData
    {
        /// <summary>
        /// Constructs a button data model with a key.
        /// 图形按钮
        /// </summary>
        /// <param name="key">Unique key</param>
        public ButtonData(string key): base(key)
        {
            // Key is set again here after the base constructor. This class's Key hides any Key
            // member on the base.
            Key = key;
        }

        /// <summary>
        /// Constructs a button data model with a key and a display string.
        /// </summary>
        /// <param name="key">Unique key</param>
        /// <param name="textKey">The text-key for the label that's displayed with the ribbon button</param>
        public ButtonData(string key,string textKey): base(key,textKey)
        {
            Key = key;
            TextKey = textKey;
        }

        /// <summary>
        /// Auto-property that raises no change notification.
        /// </summary>
        public string Key
        {
            get;
            set;
        }

    }

}
