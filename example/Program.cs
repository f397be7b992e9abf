// The start: loads a level as the engine would and plays it from standard input, one command a line.
// dotnet run --project example -- Level1 [endless] [mouse]
using System;
using System.Linq;

Play.Start(args.FirstOrDefault() ?? "Level1", args.Contains("endless"), args.Contains("mouse"));
Console.WriteLine(Play.Spots());
Console.Write(Play.Screen());
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.WriteLine("> " + line);
    Play.Do(line);
    Console.Write(Play.Screen());
}
