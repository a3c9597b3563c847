using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the host does: typed commands, with the console captured.</summary>
public static class Play
{
    static StringWriter output, errors;

    /// <summary>Starts the game at the main menu, with a seeded random generator.</summary>
    public static void Start(int seed = 1)
    {
        output = new StringWriter();
        errors = new StringWriter();
        System.Console.SetOut(output);
        System.Console.SetError(errors);
        Scenes.Start();
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>From the main menu, a new game through Loading into Level.</summary>
    public static void StartLevel(int seed = 1)
    {
        Start(seed);
        Run("click NewGame", "wait 5", "press Jump", "wait 0.1");
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Clear();
    }

    /// <summary>Runs the commands and returns what they printed, the console lines included.</summary>
    public static string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var c in commands) output.Write(Commands.Execute(c));
        return output.ToString().Substring(start);
    }

    public static string Output => output.ToString();
    public static string Errors => errors.ToString();

    public static void Clear()
    {
        output.GetStringBuilder().Clear();
        errors.GetStringBuilder().Clear();
    }

    public static GameObject Object(string name) => Commands.Find(name);

    public static T Get<T>(string name) where T : Component => Object(name).GetComponent<T>();

    public static Character Player => UnityEngine.Object.FindObjectOfType<Character>();

    /// <summary>Reads a private field of a script, as the inspector shows it.</summary>
    public static T Field<T>(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>Moves a thing there at once, as a test's shortcut for walking.</summary>
    public static void Teleport(string name, Vector3 position) => Object(name).transform.position = position;
}
