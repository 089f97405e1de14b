using System.Runtime.CompilerServices;

// 019 (RalmeNix.BusinessCommon, the same code namespace) uses the launcher's SystemTimeService,
// ScreenCastService and RecordCommonService directly.
[assembly: InternalsVisibleTo("RalmeNix.BusinessCommon")]
