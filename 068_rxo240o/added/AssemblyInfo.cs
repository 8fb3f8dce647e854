using System.Runtime.CompilerServices;

// The tests reach the provider behind its public classes, at the internal factory.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
