using System;
using System.IO;
using System.Linq;
using Xunit;

// The stand-in's engine is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/*
 * Tests act as a user does, through the host's scenes and actions, and read what show prints.
 */
public abstract class HostTest
{
    private static readonly string root = FindRoot();

    protected HostTest()
    {
        // Application.dataPath is Assets under the current directory.
        Directory.SetCurrentDirectory(root);
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    // Picks a dance on SelectDancePage by its option, and opens it.
    protected static Host Open(int option)
    {
        Host host = new Host("SelectDancePage");
        Screen(host, "pick dropdown " + option, "click btnView");
        return host;
    }

    // Carries out the actions, none of which may give an error, and returns what show prints.
    protected static string[] Screen(Host host, params string[] actions)
    {
        foreach (string action in actions)
        {
            Assert.Equal("", host.Do(action));
        }
        return host.Show().Split('\n');
    }

    // The line that starts with prefix, or null.
    protected static string Line(string[] screen, string prefix)
    {
        return screen.FirstOrDefault(line => line.StartsWith(prefix));
    }

    // An Assets folder of the test's own, made the data path.
    protected static string TempAssets()
    {
        string dir = Path.Combine(Path.GetTempPath(), "dances-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Assets"));
        Directory.SetCurrentDirectory(dir);
        return Path.Combine(dir, "Assets");
    }

    protected static void Write(string file, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }
}
