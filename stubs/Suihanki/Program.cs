// Stand-in for the game that the stage editor's test play starts (../game/Suihanki.exe beside
// the editor's folder). The game is a host program and is not rebuilt: this one only records the
// arguments it was started with, one per line followed by an empty line, in started.txt beside it.
using System;
using System.IO;

static class Suihanki
{
    static void Main(string[] args)
    {
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt");
        File.AppendAllText(log, string.Join(Environment.NewLine, args) + Environment.NewLine + Environment.NewLine);
    }
}
