using System.Runtime.CompilerServices;

// The tests reach the provider's internal classes (behind its licence check).
[assembly: InternalsVisibleTo("BackEnd.Tests")]
