/*
 * Loads the "RalmeNix.Topic" language resources for the language that the shared language service
 * currently reports when the add-in starts.
 */
namespace RalmeNix.Topic
{
    using AddinService.Utils;
    using RalmeNix.Core.Interface.Addin;
    using RalmeNix.BusinessCommon;
    public class Addin : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.Topic", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
        }

        public void Dispose()
        {
        }
    }
}
