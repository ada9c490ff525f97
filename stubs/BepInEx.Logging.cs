// Stand-in for BepInEx.Logging: a log source that writes to the console.
namespace BepInEx.Logging;

public class ManualLogSource
{
    private readonly string source;
    public ManualLogSource(string sourceName) => source = sourceName;
    public void LogWarning(object data) => System.Console.WriteLine("[Warning:" + source + "] " + data);
}
