// Stand-in for the CommunityToolkit.Maui package (not served here): a short message at the bottom of the screen.
namespace CommunityToolkit.Maui.Alerts;

/// <summary>There is no screen here: Show writes the message as one line, "[Snackbar] message", on standard output.</summary>
public class Snackbar
{
    private readonly string _message;

    private Snackbar(string message) => _message = message;

    public static Snackbar Make(string message) => new(message);

    public Task Show()
    {
        Console.WriteLine($"[Snackbar] {_message.ReplaceLineEndings(" ")}");
        return Task.CompletedTask;
    }
}
