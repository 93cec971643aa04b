/*
 * The start: builds the scene, then runs each line of standard input as a command.
 */
using System;

public static class Program
{
    public static void Main()
    {
        Commands commands = new Commands(GameScene.Build());
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) commands.Execute(line);
    }
}
