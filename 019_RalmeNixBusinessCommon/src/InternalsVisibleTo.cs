using System.Runtime.CompilerServices;

// The tests run 019's jobs through the internal services its parts call (TeachLoginService, …).
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
