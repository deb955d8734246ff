// The start: does Unity's part for the game's scripts. It builds the scenes in code, loads
// "LoadScene" as Unity's first scene, runs the frame loop and reads typed commands (see
// Commands.cs) from standard input or from the file named on its command line.
//   Example [COMMAND_FILE] [--report URL] [--data DIR]
// --report (or GAME_REPORT_SERVER): the report server's base address, 127.0.0.1:5080 by default;
// --data (or GAME_DATA_PATH): the folder of the save and the settings.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string file = null, report = null, data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--report" && i + 1 < args.Length)
                report = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length)
                data = args[++i];
            else
                file = args[i];
        }
        Game.Start(data, report);
        using (TextReader input = file != null ? File.OpenText(file) : Console.In)
            Commands.Run(input, Console.Out);
        return 0;
    }
}
