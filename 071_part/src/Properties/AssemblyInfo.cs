using System.Runtime.CompilerServices;

// The module's functions are all internal; the tests call them directly.
[assembly: InternalsVisibleTo("Program.Tests")]
