/*
 * Loads this add-in's language resources for the current language, then registers a formula
 * service factory with the core; Dispose unregisters it. Each request through that factory creates
 * a new formula edit window.
 */
using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Formula.Controls;
using AddinService.Utils;

namespace RalmeNix.Formula
{
    public class Addin : IAddIn
    {
        public void Start()
        {
            // Language loading runs first, so the localized texts are in place before the factory
            // below is registered.
            LanguageUtils.LoadLanguage("RalmeNix.Formula", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IFormulaServiceFactory>(() => new FormulaServiceFactory(), null);
        }
        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IFormulaServiceFactory>(null);
        }

    }
    public class FormulaServiceFactory : IFormulaServiceFactory
    {
        public IFormulaEdit GetFormulaEditWindow()
        {
            return new FormulaEditWindow();
        }
    }
}
