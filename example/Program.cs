/*
 * Starts the game as Unity would and reads one command a line from standard input (see README).
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = 1;
        int at = Array.IndexOf(args, "--seed");
        if (at >= 0 && at + 1 < args.Length) seed = int.Parse(args[at + 1]);

        Host.Start(seed);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = Host.Execute(line);
            if (answer.Length > 0) Console.WriteLine(answer);
        }
    }
}
