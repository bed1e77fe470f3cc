// Stand-in for the Xceed.Wpf.Toolkit assembly, written for this client: only the members the client calls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
