// The start: dotnet run --project example -- FILE plays the input script FILE on the game.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCRIPT (lines: wait S, press|release|tap P BUTTON, axis P Horizontal|Vertical V, show [WORD])");
            return 2;
        }
        Game.Start();
        using (StreamReader script = File.OpenText(args[0])) Game.Run(script, Console.Out);
        return 0;
    }
}
