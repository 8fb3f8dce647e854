using System.Runtime.CompilerServices;

// The added tests (tests/BackEnd.Tests) drive the provider's internal classes.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
