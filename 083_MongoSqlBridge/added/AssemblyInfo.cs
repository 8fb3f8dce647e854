using System.Runtime.CompilerServices;

// the tests reach the provider's internal classes (behind its licence check)
[assembly: InternalsVisibleTo("BackEnd.Tests")]
