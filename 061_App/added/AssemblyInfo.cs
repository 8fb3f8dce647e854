using System.Runtime.CompilerServices;

// The tests of the part (tests/BackEnd.Tests/Provider061) start behind the licence check, through the internal classes.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
