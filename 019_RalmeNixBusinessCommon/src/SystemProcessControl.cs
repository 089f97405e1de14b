namespace RalmeNix.BusinessCommon
{
    #region

    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using AddinService.Interface.Context;
    using AddinService.Model.Runtime;
    using RalmeNix.BusinessCommon.LoginServices;
    using RalmeNix.BusinessCommon.PropcessControl;
    using RalmeNix.BusinessCommon.RunTimeProcessPart;

    #endregion

    /// <summary>
    /// The system process control.
    /// </summary>
    public class SystemProcessControl
    {
        #region Static Fields

        /// <summary>
        /// 管理程序生命周期，启动之后所有的进程都已系统的生命周期为依据
        /// </summary>
        public static readonly TeachingProcessControl TeachingProcess = new TeachingProcessControl();

        /// <summary>
        /// The service config part.
        /// </summary>
        private static ServiceConfigPart serviceConfigPart;

        /// <summary>
        /// The os part.
        /// </summary>
        private static OSPart osPart;

        /// <summary>
        /// The user part.
        /// </summary>
        private static UserPart userPart;

        /// <summary>
        /// The project part.
        /// </summary>
        private static ProjectPart projectPart;

        /// <summary>
        /// The remote desk part.
        /// </summary>
        private static RemoteDeskPart remoteDeskPart;

        /// <summary>
        /// The xmpp part.
        /// </summary>
        private static XmppPart xmppPart;

        /// <summary>
        /// The screen cast part.
        /// </summary>
        private static ScreenCastPart screenCastPart;

        /// <summary>
        /// The answer device part.
        /// </summary>
        private static AnswerDevicePart answerDevicePart;

        /// <summary>
        /// The class shell part.
        /// </summary>
        private static ClassShellPart classShellPart;

        /// <summary>
        /// The _is started.
        /// </summary>
        private static bool _isStarted = false;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets or sets a value indicating whether is start teaching process.
        /// </summary>
        public static bool IsInStartTeachingProcess { get; set; }

        /// <summary>
        /// The system process control start.
        /// </summary>
        public static void SystemProcessControlStart()
        {
            // This guard makes a repeated start do nothing, so the parts are built only once. The
            // check and the set are not locked, so two threads starting at once could both get
            // past it.
            if (_isStarted)
            {
                return;
            }

            // The teaching process services are set up before any part is built, so a part that
            // registers itself while it is being built finds them ready.
            TeachingProcess.InitService();

            // The parts are kept in static fields so they live as long as the process; the order
            // they are built in is the order they are created in.
            serviceConfigPart = new ServiceConfigPart();
            osPart = new OSPart();
            userPart = new UserPart();
            projectPart = new ProjectPart();
            remoteDeskPart = new RemoteDeskPart();
            xmppPart = new XmppPart();
            screenCastPart = new ScreenCastPart();
            answerDevicePart = new AnswerDevicePart();
            classShellPart = new ClassShellPart();
            // This flag is set only after every part has been built, so an exception while
            // building leaves it false and the next call tries again.
            _isStarted = true;
        }

        /// <summary>
        /// The start teaching.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        /// <param name="error">
        /// The error.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public static bool StartTeaching(StartTeachingEventArgs args, out RuntimeErrorInfo error)
        {
            // A false return means the class did not start; the error holds the details.
            return TeachingProcess.StartClass(args, out error);
        }

        /// <summary>
        /// The finish class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public static bool FinishClass(IContext context, out string errorMessage)
        {
            // A false return means the class did not finish; errorMessage holds the reason.
            return TeachingProcess.FinishClass(context, out errorMessage);
        }

        /// <summary>
        /// The add part.
        /// </summary>
        /// <param name="part">
        /// The part.
        /// </param>
        public static void AddPart(object part)
        {
            // Parts added here join the same shared teaching process that the class start and end
            // steps use.
            TeachingProcess.AddPart(part);
        }

        /// <summary>
        /// The remove part.
        /// </summary>
        /// <param name="part">
        /// The part.
        /// </param>
        public static void RemovePart(object part)
        {
            TeachingProcess.RemovePart(part);
        }
        #endregion

    }
}
