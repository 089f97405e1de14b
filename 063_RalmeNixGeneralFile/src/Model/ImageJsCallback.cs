/*
 * Receives calls from page script through the lowercase methods view, zoom and rotate, each taking
 * a string argument. It converts the argument and applies it to an ImageViewer on the UI thread
 * through DispatcherUtils.Invoke. The viewer is held through a WeakReference, so this callback
 * does not keep it alive. Once the viewer is collected, or if the argument is null or empty, calls
 * are ignored.
 */
using RalmeNix.GeneralFile.Control;
using MelroRex.LaunchUtils;
using System;
using WpfWebControl.jscallback;

namespace RalmeNix.GeneralFile.Model
{
    public class ImageJsCallback : JsHtmlCallBackBase
    {
        private readonly WeakReference _view;
        public ImageJsCallback(ImageViewer view)
        {
            _view = new WeakReference(view);
        }

        public void view(string index)
        {
            // Empty or null input returns before the viewer is even looked up.
            if (string.IsNullOrEmpty(index))
            {
                return;
            }
            var imageViewer = _view.Target as ImageViewer;
            if (imageViewer == null)
            {
                return;
            }

            DispatcherUtils.Invoke(()=>
            {
                imageViewer.CurrentIndex = StringUtils.ToInt(index);
            });
        }

        public void zoom(string ratio)
        {
            if (string.IsNullOrEmpty(ratio))
            {
                return;
            }
            double obj;
            // The TryParse result is ignored. Text that does not parse, such as "abc", leaves obj
            // at 0, so Ratio becomes 0. Parsing uses the current culture's decimal separator.
            double.TryParse(ratio, out obj);
            var imageViewer = _view.Target as ImageViewer;
            if (imageViewer == null)
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
                                       {
                                           imageViewer.Ratio = obj;
                                       });
        }

        public void rotate(string degree)
        {
            if (string.IsNullOrEmpty(degree))
            {
                return;
            }
            var imageViewer = _view.Target as ImageViewer;
            if (imageViewer == null)
            {
                return;
            }

            DispatcherUtils.Invoke(() =>{
                imageViewer.Degree = StringUtils.ToInt(degree);
            });
        }
    }
}
