using System;

/*
 * The example host: starts at HomePage, or at the scene named by its argument, then reads one
 * action a line from standard input until the input ends or the app quits.
 */
public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "HomePage");
        string line;
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            string output = host.Do(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }
}
