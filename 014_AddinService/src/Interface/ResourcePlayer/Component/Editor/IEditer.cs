/*
 * Save and save-as contract: each action has its own Can...Execute check and Visibility. SaveAs
 * optionally calls back with success, the resulting ResourceInfo and a string.
 */
using System;
using AddinService.Model.Resource;
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IEditer
    {
        void Save();
        bool CanSaveExecute();

        void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null);
        bool CanSaveAsExecute();

        string GetSaveAsDefaultName();
        string GetSaveAsDiagTitle();
        Visibility SaveAsState { get; set; }

        Visibility SaveState { get; set; }
        int MaxLength { get; }
    }
}
