using AddinService.Enum;
using RalmeNix.HttpCommom.Language;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class LanguageBiz
    {
        /// <summary>
        /// Holds no state of its own. Reads and writes go straight through to LanguageTypeStorage.
        /// </summary>
        public static LanguageType LanguageType
        {
            get { return LanguageTypeStorage.LanguageType; }
            set { LanguageTypeStorage.LanguageType = value; }
        }
    }
}
