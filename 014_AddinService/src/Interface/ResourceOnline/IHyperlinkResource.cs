/*
 * Hyperlink resource: a view, an upload gated by IsCanUpload, and a Dispose that does not come
 * from IDisposable.
 */
using System.Windows.Controls;


namespace AddinService.Interface.ResourceOnline
{
    public interface IHyperlinkResource
    {
        UserControl GetView();
        void Upload();
        bool IsCanUpload();
        void Dispose();
    }
}
