/*
 * Base for the test classes. The constructor sends console output to a buffer and loads a seeded
 * scene. The helpers drive that scene with text commands and look up live objects, and Count
 * searches the buffer.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Each access searches the scene again, so after a reload these return the new objects.
    /// </summary>
    protected Player player => Object.FindObjectOfType<Player>();
    protected MainCanvas canvas => Object.FindObjectOfType<MainCanvas>();
    protected Titan titan => Object.FindObjectsOfType<Titan>()[0];

    public Game()
    {
        Console.SetOut(output);
        Load();
    }

    protected static void Load()
    {
        Random.InitState(1);
        Program.Load();
        Run("wait 2");
    }

    protected static void Run(params string[] lines) => Program.Run(lines);

    protected static void WaitUntil(Func<bool> condition)
    {
        // Polls with at most 600 single waits, then fails the test if the condition still does not
        // hold.
        for (int i = 0; i < 600 && !condition(); i++)
        {
            Run("wait 1");
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Pieces minus one equals the number of matches: two matches split the text into three pieces.
    /// </summary>
    protected int Count(string text) => output.ToString().Split(text).Length - 1;

    protected void Teleport(float x, float y) => player.transform.position = new Vector3(x, y, 0);
}
