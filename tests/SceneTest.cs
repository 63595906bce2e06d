/*
 * Base for the scene tests: the constructor sends console output to a buffer that Output reads,
 * tests that need data call StartServer before StartScene, and Dispose resets the player, stops
 * any server and puts the console back.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The engine stand-in is one static player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene and types its commands; the console output is kept to read.
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    GameServer.Server server;

    protected SceneTest() => Console.SetOut(output);

    protected string Output => output.ToString();

    protected void StartServer()
    {
        // The server listens at the scene's own base URL from the config, with a trailing slash
        // added.
        string baseUrl = JsonDocument.Parse(File.ReadAllText("Resources/ApiConfig.json")).RootElement.GetProperty("baseUrl").GetString();
        server = new GameServer.Server(baseUrl + "/", "data.json");
    }

    protected void StartScene(int width = 1920, int height = 1080)
    {
        Screen.SetResolution(width, height, false);
        Example.BuildScene();
        // Runs a tenth of a second so the scene's startup has run before any commands are typed.
        EnginePlayer.Run(0.1f);
    }

    protected static void Type(params string[] lines)
    {
        foreach (string line in lines) Example.Do(line);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public void Dispose()
    {
        // A test that started no server leaves it null, hence the conditional dispose.
        EnginePlayer.Reset();
        server?.Dispose();
        Console.SetOut(console);
    }
}
