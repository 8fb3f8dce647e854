using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BackEnd.Tests")]
[assembly: InternalsVisibleTo("SharePointAdministration.Example")]
