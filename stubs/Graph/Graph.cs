// Stand-in for Graph.exe, the oscillogram viewer that TCPOscReader03 starts with "osc/<name>"
// (a separate program, not rebuilt here). It draws nothing: it reads the .gra file named by its
// argument and writes one line, the file's name and how many data rows and channels it holds,
// to standard output and appended to Graph.log in the current folder.
using System;
using System.IO;
using System.Linq;

static class Graph
{
    static void Main(string[] args)
    {
        string[] rows = File.ReadAllLines(args[0]).Where(line => !line.StartsWith("#")).ToArray();
        int channels = rows.Length == 0 ? 0 : rows[0].Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
        string report = args[0] + ": " + rows.Length + " rows, " + channels + " channels";
        Console.WriteLine(report);
        File.AppendAllText("Graph.log", report + Environment.NewLine);
    }
}
