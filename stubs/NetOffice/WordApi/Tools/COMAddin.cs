// Stand-in for NetOffice.WordApi.Tools.COMAddin: the base of a Word COM add-in. Word connects it
// through IDTExtensibility2 (OnConnection with Word's Application, OnStartupComplete, …), asks it for
// its ribbon XML through IRibbonExtensibility (the embedded resource its CustomUI attribute names)
// and hands it the loaded ribbon through the XML's onLoad callback CustomUI_OnLoad. An exception in
// a connection call goes to OnError, as NetOffice does.
using System;
using System.IO;
using System.Linq;
using NetOffice.OfficeApi;
using NetOffice.Tools;

namespace NetOffice.WordApi.Tools
{
    public class COMAddin : COMObject, IDTExtensibility2, IRibbonExtensibility
    {
        /// <summary>The Word program the add-in is connected to.</summary>
        public Application Application { get; private set; }

        /// <summary>The ribbon, once Word has loaded it.</summary>
        public IRibbonUI RibbonUI { get; private set; }

        public event OnConnectionEventHandler OnConnection;
        public event OnStartupCompleteEventHandler OnStartupComplete;

        protected virtual void OnError(ErrorMethodKind methodKind, Exception exception)
        {
        }

        void IDTExtensibility2.OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                Application = (Application)application;
                var handler = OnConnection;
                if (handler != null)
                    handler(application, connectMode, addInInst, ref custom);
            }
            catch (Exception exception)
            {
                OnError(ErrorMethodKind.OnConnection, exception);
            }
        }

        void IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
            try
            {
                var handler = OnStartupComplete;
                if (handler != null)
                    handler(ref custom);
            }
            catch (Exception exception)
            {
                OnError(ErrorMethodKind.OnStartupComplete, exception);
            }
        }

        void IDTExtensibility2.OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
        {
            Application = null;
            RibbonUI = null;
        }

        void IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        void IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>The ribbon XML: the embedded resource named by the class's CustomUI attribute.</summary>
        public string GetCustomUI(string ribbonId)
        {
            try
            {
                var attribute = (CustomUIAttribute)Attribute.GetCustomAttribute(GetType(), typeof(CustomUIAttribute));
                if (attribute == null)
                    return null;
                var name = attribute.UseAssemblyNamespace ? GetType().Namespace + "." + attribute.Value : attribute.Value;
                var assembly = GetType().Assembly;
                name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == name)
                    ?? assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + attribute.Value));
                if (name == null)
                    throw new FileNotFoundException("The add-in holds no ribbon resource " + attribute.Value + ".");
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    return reader.ReadToEnd();
            }
            catch (Exception exception)
            {
                OnError(ErrorMethodKind.GetCustomUI, exception);
                return null;
            }
        }

        /// <summary>The ribbon's onLoad callback.</summary>
        public void CustomUI_OnLoad(IRibbonUI ribbonUI)
        {
            RibbonUI = ribbonUI;
        }
    }
}
