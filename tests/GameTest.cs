using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test gets its own data folder (Application.persistentDataPath) and
/// boots the game through the start's own code (GameHost), as a player's run does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter screen = new StringWriter();

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Engine.output = screen;
        // A run of the program starts with Steam's stats as Steam keeps them: here, none.
        Steamworks.SteamUserStats.ResetAll();
    }

    /// <summary>Boots the first scene, as the start does.</summary>
    protected void Boot()
    {
        GameHost.Boot();
        // A new run of the program starts with no progress: the game keeps it in statics, which
        // outlive a test.
        GameDataCenter.ResetAllGameAttribute();
    }

    /// <summary>Boots, then has the game load that scene and runs its first frame.</summary>
    protected void BootInto(SceneType scene)
    {
        Boot();
        SceneManager.instance.LoadLevel(scene);
        GameHost.Wait(1);
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static SceneType scene { get { return (SceneType)Engine.sceneIndex; } }

    /// <summary>Runs frames until the condition holds (at most max frames); true if it held.</summary>
    protected static bool WaitFor(Func<bool> condition, int max = 1200)
    {
        for (int i = 0; i < max && !condition(); i++)
            GameHost.Wait(1);
        return condition();
    }

    protected static void AssertNoExceptions() { Assert.Empty(Engine.exceptions); }

    /// <summary>The instance field of that name (any visibility) on the target's type or its bases.</summary>
    private static FieldInfo Field(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return f;
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Reads an instance field of a game object, as the scene or the game's own code sees it.</summary>
    protected static object Get(object target, string field) { return Field(target, field).GetValue(target); }

    protected static T Get<T>(object target, string field) { return (T)Get(target, field); }

    /// <summary>Writes an instance field of a game object, as the scene would hold it.</summary>
    protected static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

    public void Dispose()
    {
        Engine.Reset();
        Engine.output = Console.Out;
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
