using System.Runtime.CompilerServices;

// The tests register the factory as AddIn.Start does (Start itself loads WPF language resources).
[assembly: InternalsVisibleTo("RalmeNix.Tests")]
