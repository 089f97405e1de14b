using System;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace WinFormLib
{
    /// <summary>
    ///Microsoft.Office.Interop.PowerPoint EApplication 事件需要自行实现的接口
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("914934C2-5A91-11CF-8700-00AA0060263B")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4112)))]
    public interface EApplication
    {
        //
        // 摘要:
        //     Occurs when one of the following events occurs:A single slide is deselected.
        //     Any slide is deselected.More than one slide is selected.
        //
        // 参数:
        //   Sel:
        //     请参阅 Selection。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2001)]
        void WindowSelectionChange([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Selection Sel);

        //
        // 摘要:
        //     Occurs when a slide is right-clicked in normal view or an object is right-clicked
        //     in slide view.
        //
        // 参数:
        //   Sel:
        //     请参阅 Selection。
        //Cancel: [In, Out] Boolean
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2002)]
        void WindowBeforeRightClick([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Selection Sel, [In, Out] ref bool Cancel);

        //
        // 摘要:
        //     Occurs before the ppAction property for an object is set to ppActionRunSlideShow
        //     because of a double-click packaged with PowerPoint Viewer. This event returns
        //     the current slide selection, allows the setting of Cancel to True in order
        //     to suppress a default action.
        //
        // 参数:
        //   Sel:
        //     请参阅 Selection。
        //Cancel: [In, Out] Boolean
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2003)]
        void WindowBeforeDoubleClick([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Selection Sel, [In, Out] ref bool Cancel);

        //
        // 摘要:
        //     Occurs immediately before a presentation is closed.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2004)]
        void PresentationClose([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs after a presentation has been saved.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2005)]
        void PresentationSave([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs after a presentation has been opened.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2006)]
        void PresentationOpen([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);
        /// <summary>
        /// This new-presentation notice and AfterNewPresentation (DispId 2020) are separate
        /// entries. A sink implementing this interface has to provide both, even if one of them is
        /// left empty. Merging them or deleting either member changes the contract the connection
        /// point expects, and the subscription can then fail or misroute calls. The Pres argument
        /// is marshalled in only as an interface pointer. Keeping a reference to it after the
        /// handler returns holds a live object in the application, which can keep that application
        /// running until the reference is released.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2007)]
        void NewPresentation([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs after a new slide has been created. When a slide or multiple slides are
        //     created or pasted, the NewSlide event occurs once for every slide created or
        //     pasted.
        //
        // 参数:
        //   Sld:
        //     请参阅 Slide。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2008)]
        void PresentationNewSlide([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Slide Sld);

        //
        // 摘要:
        //     Occurs when a presentation window is activated. Returns the activated presentation
        //     window. If there is more than one window in the presentation, this event occurs
        //     when switching between windows.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        //
        //   Wn:
        //     请参阅 DocumentWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2009)]
        void WindowActivate([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres, [In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn);

        //
        // 摘要:
        //     Occurs after a window is deactivated. Returns the presentation object and the
        //     window that was deactivated. This event occurs when switching between windows.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        //
        //   Wn:
        //     请参阅 DocumentWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2010)]
        void WindowDeactivate([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres, [In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn);

        //
        // 摘要:
        //     Occurs after a slide show is run.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2011)]
        void SlideShowBegin([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn);

        //
        // 摘要:
        //     Occurs when the next builds on the current slide in a running slide show are
        //     presented. Returns a SlideShowWindow that represents the slide show on which
        //     the event occurred. Each build can be separately processed when this event
        //     occurs. It takes its cue from the presenter's mouse clicks or other input.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2012)]
        void SlideShowNextBuild([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn);

        //
        // 摘要:
        //     Occurs when the next slide is presented in a running slide show. Returns a SlideShowWindow
        //     object that represents the slide show on which the event occurred.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2013)]
        void SlideShowNextSlide([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn);

        //
        // 摘要:
        //     Occurs when a running slide show ends. If you use next builds in a slide show,
        //     the SlideShowEnd event refers to the end of the build, not the entire slide
        //     show. Returns a Presentation object that represents the slide show on which
        //     the event occurred.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2014)]
        void SlideShowEnd([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);
        /// <summary>
        /// Printing is reported with only the Presentation and no Cancel flag, unlike
        /// PresentationBeforeSave and the window click notices that take Cancel by reference. A
        /// handler here therefore cannot stop the print job; it can only react to it. As with every
        /// member of this interface, the InternalCall attribute and the DispId must stay exactly as
        /// declared. Editing either attribute breaks how the runtime maps the dispatch call onto
        /// this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2015)]
        void PresentationPrint([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs when a slide is selected, deselected, or when the selection is cleared
        //     in normal view or slide view. Returns a SlideRange object that represents the
        //     slide or slide range that is currently selected or the last slide selected
        //     when the selection has been cleared. Does not occur when switching between
        //     views.
        //
        // 参数:
        //   SldRange:
        //     请参阅 SlideRange。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2016)]
        void SlideSelectionChanged([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideRange SldRange);
        /// <summary>
        /// Color scheme notices arrive with the slide range they apply to, not with the
        /// presentation, so a handler that needs the owning presentation has to reach it through
        /// that range. The DispId, not the method name, is what the application uses to route the
        /// call through IDispatch. Renumbering or reusing 2017 would send this notice to the wrong
        /// handler or drop it silently. The numbers in this interface run 2001 to 2024 with no
        /// gaps, and every one is fixed by the application's own event interface rather than by
        /// this declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2017)]
        void ColorSchemeChanged([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideRange SldRange);

        //
        // 摘要:
        //     发生在保存 Microsoft PowerPoint 演示文稿之前。
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。这是要保存的演示文稿。
        //
        //Cancel: [In, Out] Boolean
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2018)]
        void PresentationBeforeSave([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres, [In, Out] ref bool Cancel);

        //
        // 摘要:
        //     Occurs after each animation step has played in a running slide show. Returns
        //     a SlideShowWindow that represents the running slide show and an Effect that
        //     represents the animation step that just played. This event occurs once for
        //     each step of an animation of more than one step.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        //
        //   nEffect:
        //     请参阅 Effect。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2019)]
        void SlideShowNextClick([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn, [In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Effect nEffect);

        //
        // 摘要:
        //     Occurs after a new presentation has been created. For example, a new presentation
        //     can be created using the New method or the Add method.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2020)]
        void AfterNewPresentation([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs after a presentation has been opened.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2021)]
        void AfterPresentationOpen([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres);

        //
        // 摘要:
        //     Occurs when PowerPoint detects a change that was made to a shared presentation
        //     by someone on the network. Also occurs when the presentation is saved.
        //
        // 参数:
        //   Pres:
        //     请参阅 Presentation。
        //
        //   SyncEventType:
        //     请参阅 MsoSyncEventType。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2022)]
        void PresentationSync([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.Presentation Pres, [In] Microsoft.Office.Core.MsoSyncEventType SyncEventType);

        //
        // 摘要:
        //     Occurs when the effect sequence for the current slide in a running slide show
        //     begins. Returns a SlideShowWindow that represents the slide show on which the
        //     event occurred.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2023)]
        void SlideShowOnNext([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn);

        //
        // 摘要:
        //     Occurs when the effect sequence for the previous slide in a running slide show
        //     begins. Returns a SlideShowWindow that represents the slide show on which the
        //     event occurred.
        //
        // 参数:
        //   Wn:
        //     请参阅 SlideShowWindow。
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2024)]
        void SlideShowOnPrevious([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn);
    }
}
