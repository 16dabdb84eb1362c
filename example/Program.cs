/*
 * Example: uses the library as a calling program would. It points the logger at a config folder,
 * writes trace lines, merges ranges and reads the servers for this workstation from connection.xml.
 */
using System;
using System.IO;
using SpeechMagic.InterActive.Internal;

namespace SpeechMagic.InterActive.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            string sBaseFolder = AppDomain.CurrentDomain.BaseDirectory;

            // No ini file is in the folder, so the default error log is set up.
            SmIaTrace.ConfigureLogger(sBaseFolder);
            SmIaTrace.SetLoggingPath(Path.Combine(sBaseFolder, "Logging"), "Example");
            SmIaTrace.Write("Example", "Main", "an information line", SmIaErrorLevel.Information);
            SmIaTrace.Write("Example", "Main", "a warning line", SmIaErrorLevel.Warning);
            SmIaTrace.Write("Example", "Main", "an error line", SmIaErrorLevel.Error);
            SmIaTrace.Write("Example", "Main", "a fatal line", SmIaErrorLevel.Fatal);
            Console.WriteLine("Error log folder: {0}", SmIaTrace.GetLogFilePath());
            foreach (string sFile in Directory.GetFiles(SmIaTrace.GetLogFilePath()))
            {
                Console.Write(File.ReadAllText(sFile));
            }

            OptimizedRanges ranges = new OptimizedRanges();
            ranges.AddRange(0, 4);
            ranges.AddRange(2, 6);
            ranges.AddRange(6, 9);
            ranges.AddRange(12, 15);
            foreach (OptimizedRanges.Range range in ranges)
            {
                Console.WriteLine("Merged range: {0}..{1}", range.Start, range.End);
            }

            SServerData[] aServers;
            new XmlConfiguration(Path.Combine(sBaseFolder, "connection.xml")).GetServerList(out aServers);
            foreach (SServerData server in aServers)
            {
                Console.WriteLine("Server for this workstation: {0}:{1} ({2})", server.name, server.port, server.alias);
            }
        }
    }
}
