/*
 * Base class for the scene tests: each instance gets its own empty persistentDataPath folder,
 * English culture, cleared Android answers and a log listener. It starts with Restart(false),
 * which resets the engine and Preferences without building the scene. Dispose fails the test if
 * any exception was logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene, as a first start of the game, in its own persistentDataPath.
public class GameTest : IDisposable {
    protected readonly string path = Path.Combine(Path.GetTempPath(), "tattoo-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    protected TattooScene scene;

    public GameTest() {
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        AndroidJavaObject.answers.Clear();
        Application.logMessageReceived += OnLog;
        Restart(false);
    }

    // A new start of the game on the same persistentDataPath; static state is loaded anew.
    protected unsafe void Restart(bool withScene = true) {
        Engine.NewScene(path);
        // RunClassConstructor runs the static constructor at most once per process, so the next
        // line calls the type initializer again to reset the static state of Preferences on every
        // restart.
        RuntimeHelpers.RunClassConstructor(typeof(Preferences).TypeHandle);
        ((delegate*<void>) typeof(Preferences).TypeInitializer.MethodHandle.GetFunctionPointer())();
        if (withScene) {
            scene = TattooScene.Build();
            scene.Activate();
            // An empty command runs the scene once before the test acts.
            scene.Run("");
        }
    }

    protected string Run(string line) {
        return scene.Run(line);
    }

    protected static T Find<T>(string name) {
        return TattooScene.Find(name).GetComponent<T>();
    }

    protected DataSave Saved() {
        return (DataSave) PlayerPrefsSerializer.Load("data");
    }

    private void OnLog(string message, string stackTrace, LogType type) {
        log.Add(type + ": " + message);
    }

    public void Dispose() {
        Application.logMessageReceived -= OnLog;
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }
}
