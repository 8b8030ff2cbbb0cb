using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DigIt;
using Obdatec;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// The parts that game code calls, on objects made like the scene's, and the rules they rest on.
public class PartsTests : GameTest {

    // Runs frames in real time until done; a list that has not arrived yet reads as not done.
    static void Until (Func<bool> done) {
        // At most 500 frames and at least five seconds of real time before failing.
        for (int i = 0; i < 500; i++) {
            try { if (done()) return; } catch (NullReferenceException) { }
            Engine.Frame(1f / 60);
            Thread.Sleep(10);
        }
        Assert.Fail("timed out");
    }

    static StringWriter CaptureLog () {
        StringWriter log = new StringWriter();
        // Debug.Log writes to the console, so logged calls such as OpenURL land in this writer.
        Console.SetOut(log);
        return log;
    }

    [Fact]
    public void CrossPromotionTileShowsCachesReportsAndMovesOn () {
        // Port 0 lets the system pick a free port, which the listener then takes over.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        List<string> requests = new List<string>();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(host);
        server.Start();
        // Serves the item list at /config and "media" for any other path, recording every path
        // asked for.
        new Thread(() => {
            while (true) {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped, which ends this thread.
                try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                // The list is filled here and read by the test thread, so both sides lock it.
                lock (requests) requests.Add(context.Request.Url.AbsolutePath);
                byte[] body = System.Text.Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath != "/config" ? "media" :
                    "{\"lists\":[{\"key\":\"adlist\",\"items\":[" + Item(host, "a.png") + "," + Item(host, "b.mp4") + "]}]}");
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        try {
            Play(host + "config");
            Until(() => XyxManager.Instance.GetPushData(0, "adlist") != null);
            GameManager.instance.LevelCompleted();
            PushItem tile = LevelCompleteView.instance.pushItem;
            Until(() => tile.GetComponent<RawImage>().texture != null);
            Assert.Equal(1, tile.transform.localScale.x);
            // The cache file is named by the url's hash code, which .NET only keeps stable within
            // one process.
            Assert.True(File.Exists(tile.imageCachePath + (host + "a.png").GetHashCode() + ".png"));
            // Showing the tile reports its adShowUrl once.
            Until(() => Count(requests, "/show/a.png") == 1);

            StringWriter log = CaptureLog();
            Tap("Canvas/Complete/Box/Promo");
            Assert.Contains("OpenURL " + host + "link/a.png", log.ToString());
            // A tap opens the item's link and moves the tile on to the next item.
            Until(() => tile.transform.localScale.x == 1);
            VideoPlayer video = tile.GetComponent<VideoPlayer>();
            // The second item is a video, played from its cached file.
            Assert.True(video.enabled && video.url.EndsWith(".mp4") && File.Exists(video.url));
            Frames(0.1f);
            Assert.Same(video.texture, tile.GetComponent<RawImage>().texture);

            Tap("Canvas/Complete/Box/Promo");
            Until(() => tile.transform.localScale.x == 1 && !video.enabled);
            // The image was fetched once though shown twice; the second showing came from the
            // cache.
            Assert.Equal(1, Count(requests, "/a.png"));
            // The tap wrapped back to the first item, which reports its showing again.
            Until(() => Count(requests, "/show/a.png") == 2);
        } finally {
            server.Stop();
        }
    }

    static string Item (string host, string name) {
        // One item's JSON: an icon, a url hit on showing, and the link opened on a tap.
        return "{\"icon\":\"" + host + name + "\",\"adShowUrl\":\"" + host + "show/" + name + "\",\"link\":\"" + host + "link/" + name + "\"}";
    }

    static int Count (List<string> requests, string path) {
        lock (requests) return requests.Count(r => r == path);
    }

    [Fact]
    public void CrossPromotionIndexesGoBackOnDestroyButNotOnQuit () {
        string dir = Path.Combine(Application.persistentDataPath, "promo");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "a.png"), "image");
        string item = "{\"icon\":\"file://" + dir + "/a.png\",\"adShowUrl\":\"file://" + dir + "/a.png\",\"link\":\"\"}";
        File.WriteAllText(Path.Combine(dir, "config"), "{\"lists\":[{\"key\":\"adlist\",\"items\":[" + item + "," + item + "]}]}");
        Play("file://" + dir + "/config");
        XyxManager xyx = XyxManager.Instance;
        Until(() => xyx.GetPushData(1, "adlist") != null);
        GameManager.instance.LevelCompleted();
        Frames(0.1f);
        PushItem tile = LevelCompleteView.instance.pushItem;
        UnityEngine.Object.Destroy(tile.gameObject);
        Frames(0.1f);
        // After the destroy both indexes are free again; each call takes one, and -1 means none is
        // left.
        Assert.Equal(new[] { 1, 0, -1 }, new[] { xyx.GetEnablePushIndex("adlist"), xyx.GetEnablePushIndex("adlist"), xyx.GetEnablePushIndex("adlist") });
        xyx.PushToEnablePushData(0, "adlist");

        Engine.Quit();
        Play("file://" + dir + "/config");
        xyx = XyxManager.Instance;
        Until(() => xyx.GetPushData(1, "adlist") != null);
        // Both indexes are taken, so the completed level gets no promotion.
        xyx.GetEnablePushIndex("adlist");
        xyx.GetEnablePushIndex("adlist");
        GameManager.instance.LevelCompleted();
        Frames(0.1f);
        Assert.False(LevelCompleteView.instance.crossPromoEnabled);
        xyx.PushToEnablePushData(0, "adlist");
        LevelCompleteView.instance.pushItem.OnClick();
        // Quitting gives no index back, so the pool stays empty.
        Engine.Quit();
        Assert.Equal(-1, xyx.GetEnablePushIndex("adlist"));
    }

    static SplitterPart Part (GameObject go) {
        // The scene's parts come with a renderer and an audio source, which the part's code uses.
        SplitterPart part = go.AddComponent<SplitterPart>();
        part.renderer = go.AddComponent<Renderer>();
        part.audioSource = go.AddComponent<AudioSource>();
        return part;
    }

    [Fact]
    public void SandBurstPlacesFragmentsInARingThatShrinkAndGo () {
        Play();
        GameManager.instance.StartLevel(4);
        GameObject splitter = new GameObject("Splitter");
        SplitterScript script = splitter.AddComponent<SplitterScript>();
        GameObject prefab = new GameObject("Part");
        prefab.transform.SetParent(splitter.transform);
        script.prefab = Part(prefab);
        // Six fragments placed between radius 1 and 3, as the range below allows.
        script.Init(6, 3);
        Transform[] parts = splitter.transform.Children().ToArray();
        Assert.Equal(6, parts.Length);
        Assert.All(parts, p => Assert.InRange(((Vector2)p.localPosition).magnitude, 0.99f, 3.01f));
        Assert.Equal(GameManager.instance.sandColor, parts[5].GetComponent<Renderer>().material.color);
        Frames(0.5f);
        Assert.All(parts, p => Assert.InRange(p.localScale.x, 0.0001f, 0.79f));
        Frames(1.6f);
        // Destroyed objects compare equal to null.
        Assert.True(splitter == null && parts.All(p => p == null));
    }

    [Fact]
    public void ImpactSoundsFollowSpeedSurfaceAndSetting () {
        Play();
        GameObject go = new GameObject("Part");
        SplitterPart part = Part(go);
        part.size = 0.5f;
        AudioClip[] sand = { new AudioClip { length = 0.1f }, new AudioClip { length = 0.1f }, new AudioClip { length = 0.1f } };
        part.sandClips = sand;
        part.woodClips = new[] { new AudioClip { length = 0.1f } };
        Collider2D soil = new GameObject("Soil") { tag = "soil" }.AddComponent<Collider2D>();
        Collider2D wood = new GameObject("Wood") { tag = "wood" }.AddComponent<Collider2D>();
        Action<float, Collider2D> hit = (speed, collider) => go.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(speed, 0), collider = collider });

        // Just under 8 on soil and any speed on an untagged collider both stay silent.
        hit(7.9f, soil);
        hit(20, new GameObject("Rock").AddComponent<Collider2D>());
        Assert.False(part.audioSource.isPlaying);
        hit(20, soil);
        Assert.True(part.audioSource.isPlaying);
        Assert.Equal(0.2f, part.audioSource.volume, 3);
        Assert.Contains(part.audioSource.clip, sand);
        AudioClip last = part.audioSource.clip;
        // A clip still playing is not cut off by a new hit.
        hit(20, wood);
        Assert.Same(last, part.audioSource.clip);
        for (int i = 0; i < 10; i++) {
            Frames(0.2f);
            hit(8, soil);
            // Each new sand sound differs from the one before, so none plays twice in a row.
            Assert.NotSame(last, part.audioSource.clip);
            last = part.audioSource.clip;
        }
        Frames(0.2f);
        SettingsView.instance.soundOn = false;
        hit(20, wood);
        Assert.False(part.audioSource.isPlaying);
    }

    [Fact]
    public void AdsCallBackOnceWithSoundRestored () {
        List<bool> results = new List<bool>();
        ADManager.Instance.OpenAd("video", results.Add);
        Assert.Equal(new[] { true }, results);
        Assert.Equal(1, AudioListener.volume);
        // The callback was already made when the ad opened; a later result calls nothing.
        ADManager.Instance.VideoCallBack("video#True");
        Assert.Single(results);
        StringWriter log = CaptureLog();
        ADManager.Instance.OpenAd("banner", 360, 100, 10, 20, 720, 1280);
        // 720 by 1280 design units scale by 1.5 to the 1080 by 1920 screen: 360x100 at 10,20
        // becomes 540x150 at 15,30.
        Assert.Contains("banner 540x150 at 15,30", log.ToString());
        ADManager.Instance.CloseAd("banner");
        Assert.True(ADManager.Instance.IsAdReady("video") && ADManager.Instance.IsAdBeOpenInLevel("video", 3) && ADManager.Instance.IsAdTypeExist("video"));
        Assert.Equal("", ADManager.Instance.GetAdPositionParam("banner", "x"));
        Assert.Equal(-1, ADManager.Instance.GetVideoLimitOpenNum());
    }

    [Fact]
    public void AdsOnAWindowsPlayerWaitAndChainTheirCallbacks () {
        Application.platform = RuntimePlatform.WindowsPlayer;
        List<string> results = new List<string>();
        ADManager.Instance.OpenAd("video", r => results.Add("a" + r));
        ADManager.Instance.OpenAd("video", r => results.Add("b" + r));
        Assert.Empty(results);
        // Waiting callers are called in order with the one result.
        ADManager.Instance.VideoCallBack("video#false");
        Assert.Equal(new[] { "aFalse", "bFalse" }, results);
        ADManager.Instance.VideoCallBack("video#true");
        Assert.Equal(2, results.Count);
        // A result needs a '#' followed by a bool.
        Assert.ThrowsAny<Exception>(() => ADManager.Instance.VideoCallBack("video"));
        Assert.Throws<FormatException>(() => ADManager.Instance.VideoCallBack("video#yes"));
    }

    // The signed area the triangles cover; each comes out clockwise, so it is negative.
    static float Area (Vector2[] p, int[] t) {
        float sum = 0;
        for (int i = 0; i < t.Length; i += 3) {
            Vector2 a = p[t[i]], b = p[t[i + 1]], c = p[t[i + 2]];
            // Half the cross product of two edges; clockwise gives a negative value.
            sum += ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
        }
        return sum;
    }

    [Fact]
    public void TriangulatorCoversAConcavePolygon () {
        Vector2[] l = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        int[] triangles = new Triangulator(l).Triangulate();
        // A six-point polygon gives four triangles of three indices each.
        Assert.Equal(12, triangles.Length);
        Assert.Equal(-3, Area(l, triangles), 3);
    }

    [Fact]
    public void TriangulatorTakesEitherWindingAndRefusesDegenerateInput () {
        Vector2[] clockwise = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        Triangulator triangulator = new Triangulator(clockwise);
        int[] triangles = triangulator.Triangulate();
        // The input's signed area; clockwise input makes it negative.
        Assert.Equal(-1, triangulator.area);
        Assert.Equal(6, triangles.Length);
        Assert.Equal(-1, Area(clockwise, triangles), 3);
        // Fewer than three points, or three points on one line, give no triangles.
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 1) }).Triangulate());
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2) }).Triangulate());
    }

    [Fact]
    public void ScrollToCellBringsTheCellIntoViewWithinTheContent () {
        Play();
        Tap("Canvas/Main/Box/LevelButton");
        RectTransform content = StageView.instance.layout.transform;
        content.sizeDelta = new Vector2(1080, 3000);
        LevelCellScript cell = StageView.instance.stagePicker.stageSections[0].cells[2];
        cell.transform.localPosition = new Vector3(0, -900, 0);
        cell.transform.parent.localPosition = new Vector3(0, -300, 0);
        StageView.instance.ScrollToCell(cell);
        StageView.instance.Show();
        Frames(0.1f);
        // The cell lies at -1200 in the content: -900 within a parent at -300.
        Assert.Equal(240, content.anchoredPosition.y, 1);
        cell = StageView.instance.stagePicker.stageSections[0].cells[2];
        cell.transform.localPosition = new Vector3(0, -9000, 0);
        StageView.instance.ScrollToCell(cell);
        StageView.instance.Show();
        Frames(0.1f);
        // A cell far past the end stops at 3000, the content's height.
        Assert.Equal(3000, content.anchoredPosition.y, 1);
    }

    [Fact]
    public void SmallScriptsCopyTheVideoFrameAndHideTheCohortMenu () {
        GameObject go = new GameObject("Video");
        VideoPlayer video = go.AddComponent<VideoPlayer>();
        RawImage image = go.AddComponent<RawImage>();
        go.AddComponent<test>();
        GameObject menu = new GameObject("Cohort");
        menu.AddComponent<TriggerCohortMenu>();
        Frames(0.05f);
        // With no url the player has no texture, so nothing is copied yet.
        Assert.Null(image.texture);
        Assert.False(menu.activeSelf);
        video.url = "clip.mp4";
        Frames(0.05f);
        Assert.Same(video.texture, image.texture);
    }

    [Fact]
    public void LocalDBLocksStagesUnlocksLevelsAndReportsEachNextStageOnce () {
        LocalDB db = LocalDB.Load();
        Assert.False(db.IsStageLocked(db.stages[0]));
        Assert.True(db.IsStageLocked(db.stages[1]));
        // On a fresh database only level 1 is open.
        Assert.Equal(new[] { true, false, false, false }, new[] { 1, 2, 3, 4 }.Select(db.IsLevelUnlocked));
        Assert.True(db.SetLevelSolved(1));
        // A level reports being solved only the first time.
        Assert.False(db.SetLevelSolved(1));
        Assert.True(db.IsLevelUnlocked(2));
        Assert.Equal(0, db.NextStageWillBeUnlocked());
        db.SetLevelSolved(2);
        db.SetLevelSolved(3);
        Assert.Equal(2, db.NextStageWillBeUnlocked());
        // A stage about to be unlocked is reported once, then 0.
        Assert.Equal(0, db.NextStageWillBeUnlocked());
        Assert.True(db.IsLevelUnlocked(4));
        Assert.False(db.IsLevelUnlocked(5));
        // The last level has no next level and returns itself.
        Assert.Equal(new[] { 4, 9 }, new[] { db.GetNextLevel(3), db.GetNextLevel(9) });
        // A level outside every stage maps to stage 0.
        Assert.Equal(new[] { 2, 0 }, new[] { db.GetStageIDforLevel(5), db.GetStageIDforLevel(42) });
        db.stages[2].release = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 100;
        db.SetLevelSolved(7);
        Assert.Equal(6, db.GetNumberOfStageLevels());
        // With stage 2 released 100 seconds ahead, the counts give 6 levels and 3 solved, so
        // solved level 7 is not counted.
        Assert.Equal(3, db.GetNumberOfSolvedLevels());
    }
}
