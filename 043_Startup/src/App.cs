/*
 * Shows a splash screen, looks for RalmeNix.exe in the folder of the running executable, starts it
 * with at most the first command-line argument, and then ends this process. Any failure to find or
 * start the program is swallowed, so the launcher exits either way.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Reflection;
using System.IO;


namespace Startup
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            SplashScreen splashScreen = new SplashScreen("SplashScreen.png");
            try
            {
                // With autoClose true, the splash screen closes by itself once the application has
                // loaded.
                splashScreen.Show(true);
            }
            catch (Exception)
            {
                // If showing fails, the splash screen fades out over ten seconds.
                splashScreen.Close(new TimeSpan(0, 0, 10));
            }

            var entryAssembly = Assembly.GetEntryAssembly();                             //获得当前可执行程序集
            string assemblyPath = entryAssembly.Location;                                         //获得程序集路径
            FileInfo fi = new FileInfo(assemblyPath);                              //获得程序集信息
            if (fi.Directory != null)
            {
                string path = fi.Directory.FullName + @"\RalmeNix.exe";             //重新定位到主程序位置
                try
                {
                    if (File.Exists(path) != true)
                    {
                        // This is caught by the empty handler below, so a missing program simply
                        // leads to exit.
                        throw new Exception("主程序未发现");
                    }
                    if (e.Args.Length > 0)
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = "\"" + path + "\"";
                        // Only the first argument is forwarded, and any further arguments are
                        // dropped.
                        p.StartInfo.Arguments = e.Args[0];
                        p.Start();
                    }
                    else
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = "\"" + path + "\"";
                        p.Start();
                    }
                }
                catch (Exception)
                {
                }
            }
            // This exit code is 0 whether or not the main program started.
            Environment.Exit(0);
        }
    }
}
