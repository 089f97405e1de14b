/*
 * Scheme handler factory that returns a new JsRequestResourceHandler for every request, all
 * sharing one callback object while per-request state stays in each handler.
 */
using Xilium.CefGlue;

namespace WpfWebControl.jscallback
{
    public class JSSchemeHandlerFactory: CefSchemeHandlerFactory
    {
        JsHtmlCallBackBase _bindObj;
        public JSSchemeHandlerFactory(JsHtmlCallBackBase obj): base ()
        {
            _bindObj = obj;
        }
        protected override CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request)
        {
            return new JsRequestResourceHandler(_bindObj);
        }

        
    }
}
