using System.Windows;

// Generic.xaml of this assembly holds the default styles of its controls. There are no
// theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
