// Stand-in for NetOffice.Tools (part of the NetOffice core assembly) and the IDTExtensibility2
// contract (Extensibility) through which an Office program connects a COM add-in: the attributes an
// add-in class carries, the registration enums and the connection calls.
using System;

namespace NetOffice.Tools
{
    public enum LoadBehavior
    {
        DoNotLoad = 0,
        LoadAtStartup = 3,
        LoadOnDemand = 9,
        LoadOnce = 16
    }

    public enum RegistrySaveLocation
    {
        LocalMachine = 0,
        CurrentUser = 1
    }

    public enum RegisterMode
    {
        Replace = 0,
        CallBefore = 1,
        CallAfter = 2,
        CallBeforeAndAfter = 3
    }

    public enum RegisterCall
    {
        Replace = 0,
        CallBefore = 1,
        CallAfter = 2
    }

    public enum InstallScope
    {
        System = 0,
        User = 1
    }

    public enum OfficeRegisterKeyState
    {
        NeedToCreate = 0,
        NeedToUpdate = 1
    }

    public enum OfficeUnRegisterKeyState
    {
        NeedToDelete = 0,
        NeedToSkip = 1
    }

    public enum RegisterErrorMethodKind
    {
        Register = 0,
        UnRegister = 1
    }

    public enum ErrorMethodKind
    {
        OnConnection = 0,
        OnDisconnection = 1,
        OnStartupComplete = 2,
        OnAddInsUpdate = 3,
        OnBeginShutdown = 4,
        GetCustomUI = 5,
        CTPFactoryAvailable = 6
    }

    /// <summary>How the Office program started the add-in (Extensibility's ext_ConnectMode).</summary>
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1,
        ext_cm_External = 2,
        ext_cm_CommandLine = 3,
        ext_cm_Solution = 4,
        ext_cm_UISetup = 5
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1
    }

    /// <summary>The calls an Office program makes on a COM add-in (Extensibility's IDTExtensibility2).</summary>
    public interface IDTExtensibility2
    {
        void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }

    public delegate void OnConnectionEventHandler(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);

    public delegate void OnStartupCompleteEventHandler(ref Array custom);

    [AttributeUsage(AttributeTargets.Class)]
    public class COMAddinAttribute : Attribute
    {
        public COMAddinAttribute(string name, string description, LoadBehavior loadBehavior)
        {
            Name = name;
            Description = description;
            LoadBehavior = loadBehavior;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public LoadBehavior LoadBehavior { get; private set; }
    }

    /// <summary>Names the ribbon XML, an embedded resource of the add-in's assembly; with
    /// useAssemblyNamespace the name is prefixed by the add-in class's namespace.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomUIAttribute : Attribute
    {
        public CustomUIAttribute(string value) : this(value, false)
        {
        }

        public CustomUIAttribute(string value, bool useAssemblyNamespace)
        {
            Value = value;
            UseAssemblyNamespace = useAssemblyNamespace;
        }

        public string Value { get; private set; }
        public bool UseAssemblyNamespace { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegistryLocationAttribute : Attribute
    {
        public RegistryLocationAttribute(RegistrySaveLocation value)
        {
            Value = value;
        }

        public RegistrySaveLocation Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CodebaseAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimestampAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterFunctionAttribute : Attribute
    {
        public RegisterFunctionAttribute(RegisterMode value)
        {
            Value = value;
        }

        public RegisterMode Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class UnRegisterFunctionAttribute : Attribute
    {
        public UnRegisterFunctionAttribute(RegisterMode value)
        {
            Value = value;
        }

        public RegisterMode Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterErrorHandlerAttribute : Attribute
    {
    }
}
