// Stand-in for the Sharpnado.Tabs.Maui package (not served here): the XAML namespace http://sharpnado.com.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs")]
