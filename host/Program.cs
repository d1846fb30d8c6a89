using System;

/// <summary>
/// Starts the game headless, then reads the host's commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.Write(Host.Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Host.Run(line));
            if (line.Trim() == "quit")
            {
                return;
            }
        }
        Console.Write(Host.Run("quit"));
    }
}
