using System;

namespace RalmeNix.LaunchMVVM.Utils
{
    /// <summary>
    /// The messenger as its colleagues see it (see Messanger).
    /// </summary>
    public interface IMessanger
    {
        void Register(string message, Action callback, object owner);

        void Register<T>(string message, Action<T> callback, object owner);

        void UnRegister(string message, object owner);

        void NotifyColleagues(string message);

        void NotifyColleagues(string message, object parameter);

        void NotifyColleagues<T>(string message, T parameter);
    }
}
