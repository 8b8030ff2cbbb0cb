using System;
using System.IO;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from clean PlayerPrefs and persistent data, with the previous scene quit.
public abstract class GameTest : IDisposable {
    protected GameTest () {
        // Quit first so the previous test's scene is gone before the paths and state it used are
        // reset.
        Engine.Quit();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests");
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        Application.platform = RuntimePlatform.Android;
        UIManager.state = GameState.mainView;
        NotificationServices.deviceToken = null;
    }

    public void Dispose () {
        Engine.Quit();
    }

    protected static void Frames (float seconds) {
        // Steps of a sixtieth of a second, so 0.1 seconds runs about six frames.
        for (float t = 0; t < seconds; t += 1f / 60) Engine.Frame(1f / 60);
    }

    protected static void Play (string xyxConfigUrl = null) {
        Scene.Build(xyxConfigUrl);
        Frames(0.1f);
    }

    protected static void Tap (string path) {
        // The path is the failure message, so a miss names the object not found.
        Assert.True(Scene.Tap(path), path);
        Frames(0.1f);
    }
}
