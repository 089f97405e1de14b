namespace RalmeNix.MicroCurriculum
{
    using AddinService.Utils;
    using RalmeNix.Core.Interface.Addin;
    using RalmeNix.BusinessCommon;

    /// <summary>
    /// The micro-course add-in registers no service factory: its views and converters are found by
    /// the task player's and the resource flow's scans, which start it through its manifest (named
    /// by the assembly name) before they create one of its types.
    /// </summary>
    public class Addin : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.MicroCurriculum", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
        }

        public void Dispose()
        {
        }
    }
}
