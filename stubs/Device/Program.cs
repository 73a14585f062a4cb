// The console start of the stand-in device: it launches the app and runs one command a line from standard
// input, printing the screen after each (the commands are listed in README.md).
using System;
using System.Text.RegularExpressions;

namespace StandIn
{
    public static class Program
    {
        /// <summary>Options: --server URL (the news server stand-in), --screen WIDTHxHEIGHT[@DENSITY], --log.</summary>
        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:5080";
            int width = 1080, height = 1920;
            float density = 3;
            bool log = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": server = args[++i]; break;
                    case "--log": log = true; break;
                    case "--screen":
                        var size = Regex.Match(args[++i], @"^(\d+)x(\d+)(?:@([\d.]+))?$");
                        if (!size.Success) return Usage();
                        width = int.Parse(size.Groups[1].Value);
                        height = int.Parse(size.Groups[2].Value);
                        if (size.Groups[3].Success) density = float.Parse(size.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    default: return Usage();
                }
            }
            var device = new Device(typeof(ZenriRen.MainActivity).Assembly, AppContext.BaseDirectory, server, width, height, density);
            if (log) device.Logger = line => Console.Error.WriteLine("log: " + line);
            Console.Write(device.Launch());
            string command;
            while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
            {
                if (command.Trim().Length == 0) continue;
                Console.WriteLine("> " + command.Trim());
                Console.Write(device.Run(command));
            }
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: Device [--server URL] [--screen WIDTHxHEIGHT[@DENSITY]] [--log]");
            return 2;
        }
    }
}
