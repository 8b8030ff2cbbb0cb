/*
 * Plays the screens of the game through its live scene with xUnit: the main menu, game, stage
 * picker, settings, level-complete and popup views. Each test first seeds PlayerPrefs or the local
 * stage data, then calls Play. It then drives the UI by tapping objects by hierarchy path or by
 * calling picker and manager methods directly. Results are read back from view containers,
 * UIManager.state, labels, transforms and PlayerPrefs. Prefs set before Play decide the starting
 * level and progress, so they must come first.
 */
using System;
using System.Linq;
using DigIt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// The screen jobs, played through the scene as examples/Player builds it.
public class ScreenTests : GameTest {
    /// <summary>
    /// Root path of the stage-picker pages; tests add a "#n" suffix, and here "#2" pairs with
    /// stageSections[1] and "#1" with stageSections[0].
    /// </summary>
    const string Pages = "Canvas/Stages/Box/Picker/Pages/Page(Clone)";

    /// <summary>
    /// Takes the first Text found under the object at the path. GameObject.Find returns null for a
    /// missing or inactive object, so a wrong path fails with a NullReferenceException rather than
    /// an assertion.
    /// </summary>
    static string Text (string path) { return GameObject.Find(path).GetComponentInChildren<Text>().text; }
    static StagePicker2 Picker { get { return StageView.instance.stagePicker; } }
    /// <summary>
    /// Checks activeSelf of the container only, so a view counts as shown even if a parent is
    /// inactive.
    /// </summary>
    static bool Shown (ViewScript view) { return view.container.activeSelf; }

    [Fact]
    public void StartUpShowsTheMainMenu () {
        Play();
        Assert.True(Shown(MainView.instance));
        Assert.False(Shown(GameView.instance) || Shown(StageView.instance) || Shown(PopupView.instance));
        Assert.Equal("开始游戏", Text("Canvas/Main/Box/PlayButton"));
        Assert.Equal("Level 1", Text("Canvas/Main/Box/LevelButton"));
    }

    [Fact]
    public void MenuNavigationGoesBackToTheLastMainOrStageView () {
        Play();
        Tap("Canvas/Main/Box/PlayButton");
        // Physics runs while the game view is up and is off again in the shop (checked further
        // down).
        Assert.True(Shown(GameView.instance) && Physics2D.autoSimulation);
        Assert.False(Shown(MainView.instance));
        Assert.Equal("Level 1", UIManager.instance.levelLabel.text);
        Assert.Equal("0", UIManager.instance.solutionsLabel.text);
        Tap("Canvas/Game/Box/Back");
        Assert.Equal(GameState.mainView, UIManager.state);
        Tap("Canvas/Main/Box/ShopButton");
        Assert.Equal(GameState.shopView, UIManager.state);
        Assert.False(Physics2D.autoSimulation);
        Tap("Canvas/Main/Box/SettingsButton");
        Assert.True(Shown(SettingsView.instance));
        Tap("Canvas/Settings/Box/Close");
        Assert.Equal(GameState.mainView, UIManager.state);
        Tap("Canvas/Main/Box/LevelButton");
        // The stage picker opens over the main menu, which stays shown.
        Assert.True(Shown(StageView.instance) && Shown(MainView.instance));
        Tap("Canvas/Main/Box/PlayButton");
        Tap("Canvas/Game/Box/Back");
        // Back from the game goes to the stage view because that was the last menu opened, not the
        // main menu.
        Assert.Equal(GameState.stageView, UIManager.state);
        Assert.True(Shown(StageView.instance));
        // Reporting the same stageView state again does not re-show a hidden picker; it is shown
        // again so its Close button can be tapped.
        StageView.instance.Hide();
        UIManager.StateDidChange(GameState.stageView);
        Assert.False(Shown(StageView.instance));
        StageView.instance.Show();
        Tap("Canvas/Stages/Box/Picker/Close");
        Assert.Equal(GameState.mainView, UIManager.state);
        Assert.False(Shown(StageView.instance));
    }

    [Fact]
    public void StageViewCentresOnTheLastStageAndSnapsAfterADrag () {
        // Level 7 falls on the third page, so the picker centres page index 2 at x = -2 * step,
        // where step is the spacing between two sections.
        PlayerPrefs.SetInt("level_id", 7);
        Play();
        Tap("Canvas/Main/Box/LevelButton");
        Assert.Equal(3, Picker.stageSections.Count);
        float step = Picker.stageSections[1].rTRN.anchoredPosition.x - Picker.stageSections[0].rTRN.anchoredPosition.x;
        Assert.Equal(-2 * step, Picker.rTRN.anchoredPosition.x, 1);
        // Cells on off-screen pages have scale 0, and cells on the centred page have scale 1.
        Assert.Equal(0, Picker.stageSections[0].cells[0].transform.localScale.x);
        Assert.Equal(1, Picker.stageSections[2].cells[0].transform.localScale.x);
        Assert.False(Picker.rightButton.gameObject.activeSelf);

        Picker.OnBeginDrag(new PointerEventData());
        // Ten drags of 10 px move the strip by exactly 100 px, so drag delta maps one to one.
        // Ending the drag snaps back to the same page.
        for (int i = 0; i < 10; i++) Picker.OnDrag(new PointerEventData { delta = new Vector2(10, 0) });
        Assert.Equal(-2 * step + 100, Picker.rTRN.anchoredPosition.x, 1);
        Picker.OnEndDrag(new PointerEventData());
        Frames(1);
        Assert.Equal(-2 * step, Picker.rTRN.anchoredPosition.x, 1);

        // Left moves one page: x goes from -2 * step to -step, and the cell scales swap between
        // pages 1 and 2.
        Tap("Canvas/Stages/Box/Picker/Left");
        Frames(1);
        Assert.Equal(-step, Picker.rTRN.anchoredPosition.x, 1);
        Assert.Equal(1, Picker.stageSections[1].cells[2].transform.localScale.x);
        Assert.Equal(0, Picker.stageSections[2].cells[0].transform.localScale.x);
        Tap("Canvas/Stages/Box/Picker/Left");
        // On the first page the Left button is hidden, just as Right is on the last.
        Assert.False(Picker.leftButton.gameObject.activeSelf);
    }

    [Fact]
    public void AQuickFlingPassesTheNearestPage () {
        PlayerPrefs.SetInt("level_id", 7);
        Play();
        Tap("Canvas/Main/Box/LevelButton");
        Picker.OnBeginDrag(new PointerEventData());
        // The same 100 px as the slow drag above, sent in a single event, moves on to page 1
        // instead of snapping back.
        Picker.OnDrag(new PointerEventData { delta = new Vector2(100, 0) });
        Picker.OnEndDrag(new PointerEventData());
        Assert.Equal(1, Picker.index);
    }

    [Fact]
    public void StagePagesShowLockedComingSoonUpdateAndTestStates () {
        Play();
        LocalDB.Stage[] stages = GameManager.instance.localDB.stages.ToArray();
        // State 1 marks stage 0 as a beta page. A release 100 s ahead makes stage 1 "coming soon",
        // and its countdown of 100 s reads 0:01:40, hence "0:01:".
        stages[0].state = 1;
        stages[1].release = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 100;
        Tap("Canvas/Main/Box/LevelButton");
        StageScript test = Picker.stageSections[0], soon = Picker.stageSections[1], locked = Picker.stageSections[2];
        Assert.Equal("Beta version", test.ComingSoonLabel.text);
        Assert.StartsWith("Here are some new levels", test.stageBody.text);
        Assert.True(locked.lockImage.gameObject.activeSelf);
        // A locked page shows its lock and a half-transparent illustration.
        Assert.Equal(0.5f, locked.illustration.color.a);
        Assert.True(soon.comingSoon.activeSelf && soon.notifyButton.activeSelf);
        Assert.False(soon.lockImage.gameObject.activeSelf);
        Assert.Contains("0:01:", soon.stageBody.text);
        Assert.DoesNotContain(soon.cells, c => c.button.interactable);

        // Asking for a notification hides the button and stores a device token.
        Tap(Pages + "#2/Notify");
        Assert.False(soon.notifyButton.activeSelf);
        Assert.NotEqual("", PlayerPrefs.GetString("device_token_hex"));
        // Once the release time has passed the page refreshes by itself. Only its first cell
        // becomes playable, since none of its levels are solved.
        stages[1].release = 0;
        Frames(0.2f);
        Assert.False(soon.comingSoon.activeSelf);
        Assert.Equal("", soon.stageBody.text);
        Assert.Equal(new[] { true, false, false }, soon.cells.Select(c => c.button.interactable));

        // A stage whose version is above LocalDB.VERSION asks for an update instead of showing a
        // lock. The picker is closed and reopened so the pages are rebuilt.
        stages[2].version = LocalDB.VERSION + 1;
        Tap("Canvas/Stages/Box/Picker/Close");
        Tap("Canvas/Main/Box/LevelButton");
        Assert.StartsWith("You need a newer version", Picker.stageSections[2].stageBody.text);
        Assert.False(Picker.stageSections[2].lockImage.gameObject.activeSelf);
    }

    [Fact]
    public void LevelCellsFollowProgressAndPlayTheirLevel () {
        PlayerPrefs.SetInt("solved_1", 1);
        Play();
        Tap("Canvas/Main/Box/LevelButton");
        LevelCellScript[] cells = Picker.stageSections[0].cells.ToArray();
        // With level 1 solved, cells 1 and 2 are playable and only cell 1 shows the solved mark.
        Assert.Equal(new[] { true, true, false }, cells.Select(c => c.button.interactable));
        Assert.Equal(new[] { true, false, false }, cells.Select(c => c.solvedMark.activeSelf));
        Tap(Pages + "#1/Grid/Cell(Clone)#2");
        Assert.Equal(GameState.gameView, UIManager.state);
        Assert.Equal(2, GameManager.instance.playerData.level_id);
        Assert.False(Shown(StageView.instance));
        Assert.Equal("Level 2", UIManager.instance.levelLabel.text);
    }

    [Fact]
    public void FinishingAStageUnlocksTheNextOne () {
        // Levels 1 and 2 are solved, so completing level 3 finishes the first page's three cells.
        PlayerPrefs.SetInt("solved_1", 1);
        PlayerPrefs.SetInt("solved_2", 1);
        PlayerPrefs.SetInt("level_id", 3);
        Play();
        Tap("Canvas/Main/Box/PlayButton");
        GameManager.instance.LevelCompleted();
        Frames(0.1f);
        Assert.True(Shown(StageView.instance));
        // The picker opens on the finished page at x = 0. After a delay it slides to the next page
        // at x = -(pos1 - pos0), unlocks it and shows its next-level button.
        Assert.Equal(0, Picker.rTRN.anchoredPosition.x, 1);
        StageScript page = Picker.stageSections[1];
        Assert.False(page.nextLevelButton.activeSelf);
        Frames(2.5f);
        Assert.Equal(-Picker.stageSections[1].rTRN.anchoredPosition.x + Picker.stageSections[0].rTRN.anchoredPosition.x, Picker.rTRN.anchoredPosition.x, 1);
        Assert.False(page.lockImage.gameObject.activeSelf);
        Assert.True(page.nextLevelButton.activeSelf);
        Assert.True(page.party.transform.Children().Count() > 1);
    }

    [Fact]
    public void StarBurstFliesOutAndGoes () {
        Play();
        Tap("Canvas/Main/Box/LevelButton");
        StarParty party = Picker.stageSections[0].party;
        party.amount = 5;
        // With amount 5, Show(2) scales the burst by 2 and leaves 6 children: the 5 stars plus the
        // one child that is still there once they are gone.
        party.Show(2);
        Assert.Equal(2, party.transform.localScale.x);
        Assert.Equal(6, party.transform.Children().Count());
        StarParticle star = party.transform.Children().Last().GetComponent<StarParticle>();
        Vector3 start = star.rectTRN.position;
        Frames(0.2f);
        Assert.NotEqual(start, star.rectTRN.position);
        Assert.True(star.transform.localScale.x < 1 && star.tail.localScale.y > 0);
        Frames(6.5f);
        Assert.Single(party.transform.Children());

        // With both flags set, re-enabling the party moves it under the game view and spawns the
        // burst again.
        party.playOnEnable = party.moveOnEnable = true;
        party.gameObject.SetActive(false);
        party.gameObject.SetActive(true);
        Assert.Equal(GameView.instance.transform, party.transform.parent);
        Assert.Equal(6, party.transform.Children().Count());
    }

    [Fact]
    public void CompletingALevelThenNextOrHome () {
        Play();
        Tap("Canvas/Main/Box/PlayButton");
        GameManager.instance.LevelCompleted();
        // The first completion shows the complete view with cross-promotion and turns off the
        // solution button until the next level starts.
        Assert.True(Shown(LevelCompleteView.instance) && LevelCompleteView.instance.crossPromoEnabled);
        Assert.Equal("Level 1", LevelCompleteView.instance.levelLabel.text);
        Assert.Equal("1", LevelCompleteView.instance.solvedLabel.text);
        Assert.False(GameView.instance.solutionButton.interactable);
        Tap("Canvas/Complete/Box/Next");
        Assert.Equal(2, GameManager.instance.playerData.level_id);
        Assert.True(Shown(GameView.instance) && GameView.instance.solutionButton.interactable);
        Assert.False(Shown(LevelCompleteView.instance) || GameView.instance.skipButton.isShowing);
        Assert.Equal("Level 2", UIManager.instance.levelLabel.text);
        // Completing level 2 and going Home moves the menu's level button on to Level 3.
        GameManager.instance.LevelCompleted();
        Tap("Canvas/Complete/Box/Home");
        Assert.Equal(GameState.mainView, UIManager.state);
        Assert.False(Shown(LevelCompleteView.instance));
        Assert.Equal("Level 3", Text("Canvas/Main/Box/LevelButton"));
    }

    [Fact]
    public void TheLastSolveAsksForNotificationsAtMostThreeTimes () {
        // Levels 1 to 8 are solved and level 9 is current. Resetting solved_9 each round makes
        // every completion count as a fresh solve.
        for (int i = 1; i < 9; i++) PlayerPrefs.SetInt("solved_" + i, 1);
        PlayerPrefs.SetInt("level_id", 9);
        Play();
        for (int i = 1; i <= 4; i++) {
            PlayerPrefs.SetInt("solved_9", 0);
            GameManager.instance.LevelCompleted();
            // The notification popup shows on the first three of four completions, and
            // cross-promotion stays off each time.
            Assert.Equal(i <= 3, Shown(PopupView.instance));
            Assert.False(LevelCompleteView.instance.crossPromoEnabled);
            if (i <= 3) Tap("Canvas/Popup/Box/Cancel");
        }
        // Clearing the notif_request counter brings the popup back. Accepting it stores a device
        // token, and after that the popup stays hidden even with the counter cleared again.
        PlayerPrefs.SetInt("notif_request", 0);
        PlayerPrefs.SetInt("solved_9", 0);
        GameManager.instance.LevelCompleted();
        Assert.Equal("Congratulations", PopupView.instance.titleLabel.text);
        Tap("Canvas/Popup/Box/OK");
        Assert.NotEqual("", PlayerPrefs.GetString("device_token_hex"));
        PlayerPrefs.SetInt("notif_request", 0);
        PlayerPrefs.SetInt("solved_9", 0);
        GameManager.instance.LevelCompleted();
        Assert.False(Shown(PopupView.instance));
    }

    [Fact]
    public void AShownViewFadesToHalfAlpha () {
        Play();
        PopupView.instance.Show();
        Frames(0.5f);
        // Halfway through the fade the alpha is strictly between 0 and 0.5, and it settles at
        // exactly 0.5.
        Assert.InRange(PopupView.instance.fade.color.a, 0.01f, 0.49f);
        Frames(0.6f);
        Assert.Equal(0.5f, PopupView.instance.fade.color.a);
    }
}
