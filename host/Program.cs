using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start: plays Unity's part for the game's scripts. Reads commands, one a line, from
    /// standard input or from --script FILE; --data DIR is the persistent data folder.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = "save", script = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") dataPath = args[i + 1];
                else if (args[i] == "--script") script = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--script FILE]");
                    return 2;
                }
            }

            var session = new Session(dataPath);
            var input = script == null ? Console.In : new StringReader(File.ReadAllText(script));
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!session.Execute(line)) break;
            }
            return 0;
        }
    }
}
