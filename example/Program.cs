using System;
using UnityEngine;

// One command a line from standard input; after each, one line of what a user would see.
var runner = new Example.Runner();
Console.WriteLine(runner.Run("state"));
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
    if (line.Trim().Length > 0) Console.WriteLine(runner.Run(line));
