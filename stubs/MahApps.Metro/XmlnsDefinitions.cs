// Stand-in for the MahApps.Metro library: the XAML namespace under which the IODD Editor's XAML files
// reach its controls (xmlns:mah="http://metro.mahapps.com/winfx/xaml/controls").
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]
