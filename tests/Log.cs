using System;
using System.IO;
using Xunit;

// The engine and the game keep one scene and their singletons in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Captures what Debug prints while an action runs.</summary>
public static class Log
{
    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }
}

/// <summary>A test played from the start: the program's own scene, driven by its commands.</summary>
public abstract class SceneTests
{
    protected readonly GameScene scene = GameScene.Build();
    protected readonly Commands commands;

    protected SceneTests()
    {
        commands = new Commands(scene);
    }

    protected string Run(params string[] lines) => Log.Capture(() =>
    {
        foreach (string line in lines) commands.Execute(line);
    });
}
