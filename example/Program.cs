// The start: does Unity's part for the game's scripts. It registers the scene builders, loads MainMenu and runs
// frames while it reads commands, one a line, from standard input or from the file named as its argument.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        Host.LoadScene("MainMenu");
        Host.Step();
        using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Host.HasQuit && (line = input.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Commands.Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"cannot run '{line}': {e.Message}");
            }
        }
    }
}
