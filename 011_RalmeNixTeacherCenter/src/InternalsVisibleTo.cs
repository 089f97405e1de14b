using System.Runtime.CompilerServices;

// The tests run 011's jobs through its internal lesson context (TeacherCenterBootstrapper).
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
