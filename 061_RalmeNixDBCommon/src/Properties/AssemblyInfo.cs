using System.Runtime.CompilerServices;

// The access classes and SQLiteHelper are internal; 022 (RalmeNix.BusinessFramework) is the part
// that uses them, and the tests reach them the same way.
[assembly: InternalsVisibleTo("RalmeNix.BusinessFramework")]
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
