namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// Contains information about a Ribbon control.
    /// </summary>
    public class MenuItemData : SplitButtonData
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="isApplicationMenu">If set to <c>true</c> [is application menu].</param>
        public MenuItemData(string key, bool isApplicationMenu)
            : base(key, isApplicationMenu)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        /// <param name="isApplicationMenu">If set to <c>true</c> [is application menu].</param>
        public MenuItemData(string key, string textKey, bool isApplicationMenu)
            : base(key, textKey, isApplicationMenu)
        {
        }
    }
}
