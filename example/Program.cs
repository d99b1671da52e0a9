// The start: loads the mod and a world, then runs the commands read from standard input, one a
// line, printing each command and what it shows. The mod's log lines print as they come.
using System;
using System.Globalization;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var game = new Example.Game();
game.Start();
Console.WriteLine(Example.Game.Usage);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Split('#')[0].Trim().Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    string shown = game.Run(line);
    if (shown.Length > 0) Console.WriteLine(shown);
}
