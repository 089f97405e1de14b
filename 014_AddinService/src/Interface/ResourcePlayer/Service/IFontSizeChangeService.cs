/*
 * Runs the font-size change and exposes a settable Visibility for its control.
 */
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Service
{
    public interface IFontSizeChangeService
    {
        void Excute();

        Visibility Visibility { get; set; }
    }
}
