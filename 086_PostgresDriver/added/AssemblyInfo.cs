using System.Runtime.CompilerServices;

// The added tests (tests/BackEnd.Tests) drive the driver's internal classes.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
