// Stand-in for the Sharpnado.Tabs.Maui package (not served here): its set-up call in MauiProgram.
// There are no platform renderers to register; the call loads the package, so that XAML read at
// run time finds its http://sharpnado.com types.
namespace Sharpnado.Tabs;

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseSharpnadoTabs(this MauiAppBuilder builder, bool loggerEnable)
    {
        return builder;
    }
}
