using System.Runtime.CompilerServices;

// The HTTP jobs are internal; the business framework (022) drives them, and the tests run them
// against the portal stand-in.
[assembly: InternalsVisibleTo("RalmeNix.BusinessFramework")]
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
