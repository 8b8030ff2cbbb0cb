// Runs the scene at 60 frames per second and reads typed commands:
// tap PATH, drag DX, wait SECONDS, complete, quit. After each one it prints the screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using DigIt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Each engine step advances one sixtieth of a second. The same value paces the loop against
    /// the wall clock and turns wait seconds into a frame count.
    /// </summary>
    const float FrameTime = 1f / 60;

    public static void Main () {
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Console reading runs on its own thread and feeds a queue, so the frame loop never blocks
        // waiting for input. The thread is a background thread, so it does not keep the process
        // alive after Main returns.
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            // At the end of input a quit is queued, so closing standard input ends the loop like a
            // typed quit.
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        Scene.Build(Environment.GetEnvironmentVariable("XYX_CONFIG"));
        // Counts the frames left before the screen is printed. Starting at 1 prints the freshly
        // built scene after the first frame.
        int framesToPrint = 1;
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++) {
            // A new command is taken only once the count is zero, that is, after the previous
            // command's screen has been printed.
            if (framesToPrint == 0 && commands.TryTake(out string command)) {
                // Splitting into at most two parts keeps everything after the first space as one
                // argument.
                framesToPrint = Run(command.Trim().Split(' ', 2));
                if (framesToPrint < 0) break;
            }
            Engine.Frame(FrameTime);
            // The print happens after the frame that brings the count to zero, so it shows the
            // state once the command's frames have run.
            if (framesToPrint > 0 && --framesToPrint == 0) Print();
            // Shows how far the loop is ahead of real time. For example, frame 60 is due at 1000
            // ms; if 950 ms have passed, the loop sleeps 50 ms. When the loop is behind, nothing
            // sleeps and frames run back to back.
            int ahead = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
        Engine.Quit();
    }

    // Carries out one command; gives the frames to run before the screen is printed, -1 to quit.
    static int Run (string[] command) {
        // A command with no argument gets an empty string.
        string argument = command.Length > 1 ? command[1] : "";
        switch (command[0]) {
            case "tap":
                // A failed tap still returns 1, so the unchanged screen is printed.
                if (!Scene.Tap(argument)) Console.WriteLine("no shown button at " + argument);
                return 1;
            case "drag":
                StagePicker2 picker = StageView.instance.stagePicker;
                float dx = float.Parse(argument, CultureInfo.InvariantCulture);
                picker.OnBeginDrag(new PointerEventData());
                // The drag is fed as ten equal steps between begin and end. For example, drag 500
                // sends ten moves of 50 along x.
                for (int i = 0; i < 10; i++) picker.OnDrag(new PointerEventData { delta = new Vector2(dx / 10, 0) });
                picker.OnEndDrag(new PointerEventData());
                return 1;
            case "wait":
                // Seconds become whole frames, truncated but never fewer than one. For example,
                // 0.5 gives 30 frames and 0.001 gives 1.
                return Math.Max(1, (int)(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime));
            case "complete":
                GameManager.instance.LevelCompleted();
                return 1;
            case "quit":
                return -1;
        }
        // An unknown command returns 0, so nothing is printed and the next command is read at
        // once.
        Console.WriteLine("commands: tap PATH, drag DX, wait SECONDS, complete, quit");
        return 0;
    }

    static void Print () {
        Transform canvas = GameObject.Find("Canvas").transform;
        // Names the canvas children whose view container is active.
        string views = string.Join(", ", canvas.Children().Where(t => t.GetComponent<ViewScript>().container.activeSelf).Select(t => t.name));
        Console.WriteLine("== state: " + UIManager.state + ", showing: " + views);
        // Walks every shown object under every root. Buttons print as bracketed paths that tap
        // accepts, with (closed) when not interactable. Non-empty texts print indented, with
        // newlines flattened onto one line.
        foreach (Transform t in Engine.Roots().SelectMany(r => Scene.Shown(r.transform))) {
            Button button = t.GetComponent<Button>();
            Text text = t.GetComponent<Text>();
            if (button != null) Console.WriteLine("  [" + Scene.PathOf(t) + "]" + (button.interactable ? "" : " (closed)"));
            if (text != null && text.text != "") Console.WriteLine("      " + text.text.Replace("\n", " "));
        }
    }
}
