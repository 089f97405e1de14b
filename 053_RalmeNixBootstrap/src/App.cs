using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using AddinService.Utils;
using RalmeNix.Bootstrap.Manager;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Themes;
using MelroRex.LaunchUtils;

namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// The main program's application (ProgramManager.Startup runs it): exception handling, the
    /// launch chain's init stage, the login shell's language and the theme, then the loading window.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// 客户端版本
        /// </summary>
        public static readonly string VERSION = typeof(App).Assembly.GetName().Version.ToString();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Add-ins are loaded with Assembly.LoadFile (009), which looks for what they reference in
            // the program folder only: an add-in already loaded, or a dll in an add-in's folder, is
            // handed over here.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var name = new AssemblyName(args.Name).Name;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                var addinPath = AppDomain.CurrentDomain.BaseDirectory + "Addin";
                var file = loaded != null || !Directory.Exists(addinPath) ? null
                    : Directory.GetFiles(addinPath, name + ".dll", SearchOption.AllDirectories).FirstOrDefault();
                return loaded ?? (file == null ? null : Assembly.LoadFile(file));
            };

            string errorMessage;
            if (!new ExceptionManager().PartInit(out errorMessage))
            {
                Log.Write(Log.LogType.Error, errorMessage);
            }
            LauchProcessControl.LauchProcessControlStart();
            if (!LauchProcessControl.IninSystem(out errorMessage))
            {
                Log.Write(Log.LogType.Error, errorMessage, "App.IninSystem");
                MessageBox.Show(errorMessage);
                Shutdown();
                return;
            }
            LanguageUtils.LoadLanguage("RalmeNix.Bootstrap", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            ThemeFactory.LoadApplicationUIResource("SkyBlue");
            new LoadingWin().Show();
        }
    }
}
