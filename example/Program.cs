using System;

// The start: loads the game scene, then runs one command a line from standard input.
var session = new Session();
Console.WriteLine("Game scene loaded. " + Session.Help);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.Write(session.Do(line));
}
