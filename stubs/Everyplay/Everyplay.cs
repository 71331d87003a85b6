// Stands in for the Everyplay SDK (global Everyplay): video recording is not supported here.
public static class Everyplay
{
    public static bool IsSupported() { return false; }

    public static void PlayLastRecording() { }

    public static void StopRecording() { }
}
