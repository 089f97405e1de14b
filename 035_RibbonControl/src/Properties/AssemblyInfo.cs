using System.Windows;

// The controls that override DefaultStyleKey take their templates from Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
