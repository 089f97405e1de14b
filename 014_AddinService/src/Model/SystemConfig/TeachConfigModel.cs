/*
 * Configures the teaching module's toolbar: which buttons appear on the base bar and in the
 * overflow, a per-button flag map, and mode flags. The constructor only clears the mode flags;
 * SetDefault fills in the module keys and both button lists, choosing a set by whether answer mode
 * is on, so callers that need buttons must call it. FillBasePath and FillMorePath start from a
 * fresh list, replacing rather than appending.
 */
using AddinService.Enum.Business;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace AddinService.Model.SystemConfig
{
    public class TeachConfigModel : ConfigModelBase
    {
        private bool _showResoureList = true;

        public List<ToolBarButtons> BasePath { get; set; }
        public List<ToolBarButtons> MorePath { get; set; }

        /// <summary>
        /// Neither the constructor nor SetDefault here assigns this map.
        /// </summary>
        public Dictionary<ToolBarButtons, bool> ButtonsUsefull { get; set; }
        public bool ShowResourceList
        {
            get
            {
                return _showResoureList;
            }
            set
            {
                _showResoureList = value;
            }
        }
        public TeachConfigModel() : base()
        {
            IsSmallModel = false;
            IsAnswerMode = false;
            SaveMark = false;
        }

        #region skip
        public bool IsSmallModel { get; set; }
        public bool SaveMark { get; set; }
        public bool IsAnswerMode { get; set; }
        #endregion

        /// <summary>
        /// Answer mode swaps Lock and Question for ClassTest on the base bar and leaves only Config
        /// in the overflow; otherwise the overflow also has StudentComment. Both base sets have
        /// eight buttons.
        /// </summary>
        public void SetDefault(bool isAnswerMode = false)
        {
            DisplayKey = "PrepareCenter_TeachCenter";
            ModuleKey = "S_Teaching";
            DescKey = "PrepareCenter_TeachCenterRemark";
            IsLoad = true;
            BasePath = new List<ToolBarButtons>();
            MorePath = new List<ToolBarButtons>();
            if (isAnswerMode)
            {
                FillBasePath(new List<ToolBarButtons>() { ToolBarButtons.Brush, ToolBarButtons.Eraser, ToolBarButtons.SeatTable, ToolBarButtons.ClassTest, ToolBarButtons.Reset, ToolBarButtons.ReturnBook, ToolBarButtons.DeskSystem, ToolBarButtons.EndClass });
                FillMorePath(new List<ToolBarButtons>() { ToolBarButtons.Config });
            }
            else
            {
                FillBasePath(new List<ToolBarButtons>() { ToolBarButtons.Brush, ToolBarButtons.Eraser, ToolBarButtons.Lock, ToolBarButtons.Question, ToolBarButtons.Reset, ToolBarButtons.ReturnBook, ToolBarButtons.DeskSystem, ToolBarButtons.EndClass });

                FillMorePath(new List<ToolBarButtons>() { ToolBarButtons.StudentComment, ToolBarButtons.Config });
            }
            ShowResourceList = true;
            SaveMark = false;
            IsAnswerMode = isAnswerMode;
            IsSmallModel = false;
        }

        public void FillBasePath(List<ToolBarButtons> buttons)
        {
            BasePath = new List<ToolBarButtons>();
            // Null or empty input leaves an empty list rather than null, so BasePath is never null
            // after this call.
            if (buttons == null || buttons.Count == 0)
            {
                return;
            }
            foreach (var button in buttons)
            {
                BasePath.Add(button);
            }
        }

        public void FillMorePath(List<ToolBarButtons> buttons)
        {
            MorePath = new List<ToolBarButtons>();
            if (buttons == null || buttons.Count == 0)
            {
                return;
            }
            foreach (var button in buttons)
            {
                MorePath.Add(button);
            }
        }
    }
}
