// Stand-in for the Plugin.Maui.Audio package: not the real library.
// It plays no sound; Play reports on standard output.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

/// <summary>
/// The real IAudioPlayer also has Pause, Stop, Volume and Dispose; this stub has only Play.
/// </summary>
public interface IAudioPlayer
{
    void Play();
}

public class AudioManager : IAudioManager
{
    public IAudioPlayer CreatePlayer(Stream audioStream)
    {
        ArgumentNullException.ThrowIfNull(audioStream);
        return new AudioPlayer(audioStream);
    }
}

public class AudioPlayer : IAudioPlayer
{
    private readonly long length;

    public AudioPlayer(Stream audioStream)
    {
        ArgumentNullException.ThrowIfNull(audioStream);
        length = audioStream.CanSeek ? audioStream.Length - audioStream.Position : CountBytes(audioStream);
        audioStream.Dispose();
    }

    public void Play() => Console.WriteLine($"[Audio] play ({length} bytes)");

    private static long CountBytes(Stream stream)
    {
        var buffer = new byte[8192];
        long total = 0;
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            total += read;
        return total;
    }
}
