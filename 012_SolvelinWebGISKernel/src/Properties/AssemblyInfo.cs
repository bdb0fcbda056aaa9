using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Mapomat.Tests")]
