using System.Runtime.CompilerServices;

// The tests start behind the provider's licence check, through its internal classes.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
