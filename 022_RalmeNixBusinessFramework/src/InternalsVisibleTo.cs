using System.Runtime.CompilerServices;

// 019 and 042 drive the business layer through its internal classes (ContextManager, BusinessCore,
// AppConfigBiz, ServiceManager, …); the tests run its jobs as they do.
[assembly: InternalsVisibleTo("RalmeNix.BusinessCommon")]
[assembly: InternalsVisibleTo("RalmeNix.BusinessLaunchCommon")]
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
