using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Mapomat.Tests")]
