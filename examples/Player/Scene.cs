// The host's part: builds the game scene in code, as the engine would load it, and finds its
// buttons by path.
using System;
using System.Collections.Generic;
using System.Linq;
using DigIt;
using Obdatec;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scene {

    public static void Build (string xyxConfigUrl) {
        GameObject game = Root("GameManager");
        GameManager gameManager = game.AddComponent<GameManager>();
        // GameManager.StartLevel indexes themeList by a stage's theme number. Three themes cover
        // theme numbers 0 to 2.
        gameManager.themePack = ScriptableObject.CreateInstance<ThemePack>();
        gameManager.themePack.themeList = new List<Theme> { new Theme(), new Theme(), new Theme() };
        // The config URL comes from the XYX_CONFIG environment variable. It is set before
        // activation because XyxManager.Start downloads from it.
        Root("XyxManager").AddComponent<XyxManager>().configUrl = xyxConfigUrl;
        Root("Notifications").AddComponent<RSNotificationManager>();

        GameObject canvas = Root("Canvas");
        // The canvas takes the screen size, and View copies that size onto each view.
        canvas.transform.sizeDelta = new Vector2(Screen.width, Screen.height);
        UIManager ui = canvas.AddComponent<UIManager>();

        MainView main = View<MainView>(canvas, "Main");
        Transform box = main.container.transform;
        Add(box, "PlayButton", main.PlayButtonTapped);
        // GameManager.SetupMainMenu writes the level text into this button's label child, which
        // Add creates even with empty text.
        ui.levelButton = Add(box, "LevelButton", main.StageButtonTapped);
        Add(box, "ShopButton", main.ShopButtonTapped, "Shop");
        Add(box, "SettingsButton", main.SettingsButtonTapped, "Settings");

        GameView gameView = ui.gameView = View<GameView>(canvas, "Game");
        box = gameView.container.transform;
        ui.levelLabel = Label(box, "Level", "");
        ui.solutionsLabel = Label(box, "Solutions", "");
        // StartLevel calls CleanUp on this arrow, which deactivates the Arrow object.
        gameManager.solutionArrow = Child(box, "Arrow").AddComponent<SolutionArrow>();
        // Solution and Skip get no click listener here.
        gameView.solutionButton = Add(box, "Solution", null, "Solution");
        // SkipButton sits on the same object as the Skip button, so its Hide deactivates the
        // button itself.
        gameView.skipButton = Add(box, "Skip", null, "Skip").gameObject.AddComponent<SkipButton>();
        Add(box, "Back", gameView.BackButtonTapped, "Back");

        StageView stageView = View<StageView>(canvas, "Stages");
        ui.stageView = stageView;
        stageView.layout = stageView.container.AddComponent<LayoutGroup>();
        // The picker lives inside the stage view's Box, so it is shown only while that container
        // is active.
        StagePicker2 picker = stageView.stagePicker = Child(stageView.container.transform, "Picker").AddComponent<StagePicker2>();
        picker.rTRN = Child(picker.transform, "Pages").transform;
        picker.leftButton = Add(picker.transform, "Left", picker.LeftButtonTapped, "<");
        picker.rightButton = Add(picker.transform, "Right", picker.RightButtonTapped, ">");
        picker.closeButton = Add(picker.transform, "Close", stageView.Hide, "X");
        // Listeners run in the order they were added: the stage view is hidden first, then
        // HomeButtonTapped runs.
        picker.closeButton.onClick.AddListener(stageView.HomeButtonTapped);
        // The inactive page built by Page serves as the template for stage pages.
        picker.prefab = Page(picker.transform, stageView, ui);

        SettingsView settings = View<SettingsView>(canvas, "Settings");
        // Close hides the settings view, then runs its BackButtonTapped.
        Add(settings.container.transform, "Close", settings.Hide, "X").onClick.AddListener(settings.BackButtonTapped);

        LevelCompleteView complete = View<LevelCompleteView>(canvas, "Complete");
        ui.levelCompleteView = complete;
        box = complete.container.transform;
        complete.levelLabel = Label(box, "Level", "");
        complete.solvedLabel = Label(box, "Solved", "");
        Add(box, "Next", ui.NextLevelTapped, "Next level");
        Add(box, "Home", complete.HomeButtonTapped, "Home");
        GameObject promo = Child(box, "Promo");
        promo.AddComponent<RawImage>();
        promo.AddComponent<VideoPlayer>();
        // The promo object is both the PushItem's bindObj and its host.
        // LevelCompleteView.crossPromoEnabled therefore toggles this whole object, Button
        // included.
        complete.pushItem = promo.AddComponent<PushItem>();
        complete.pushItem.bindObj = promo;
        // Clicking the promo forwards to PushItem.OnClick.
        promo.AddComponent<Button>().onClick.AddListener(complete.pushItem.OnClick);

        PopupView popup = View<PopupView>(canvas, "Popup");
        box = popup.container.transform;
        popup.fade = Child(box, "Fade").AddComponent<Image>();
        popup.titleLabel = Label(box, "Title", "");
        popup.descriptionLabel = Label(box, "Description", "");
        popup.image = Child(box, "Image").AddComponent<Image>();
        // PopupView.Setup looks its image up by sprite name; a name missing from this list gives a
        // null sprite.
        popup.sprites.Add(new Sprite { name = "WellDone" });
        // OK and Cancel keep the Label child that Add created, so Setup can rewrite the button
        // texts.
        popup.okLabel = Add(box, "OK", popup.OkButtonTapped).GetComponentInChildren<Text>();
        popup.cancelLabel = Add(box, "Cancel", popup.CancelButtonTapped).GetComponentInChildren<Text>();

        // Roots are activated in creation order: GameManager, XyxManager, Notifications, Canvas.
        // The list is then cleared, so a later Build starts empty.
        foreach (GameObject root in roots) root.SetActive(true);
        roots.Clear();
    }

    // A stage page with its level cell and star particle, kept inactive as the prefab.
    static GameObject Page (Transform parent, StageView stageView, UIManager ui) {
        GameObject page = Child(parent, "Page");
        // An inactive page is skipped by Shown, so the template is never printed or tappable.
        page.SetActive(false);
        page.transform.sizeDelta = new Vector2(800, 1400);
        StageScript stage = page.AddComponent<StageScript>();
        Transform t = page.transform;
        // Both rTRN and container point at the page's own transform.
        stage.rTRN = page.transform;
        stage.container = t;
        stage.stageTitle = Label(t, "Title", "");
        stage.stageBody = Label(t, "Body", "");
        stage.illustration = Child(t, "Illustration").AddComponent<Image>();
        stage.background = Child(t, "Background").AddComponent<Image>();
        stage.lockImage = Child(t, "Lock").AddComponent<Image>();
        stage.lockImage.transform.sizeDelta = new Vector2(200, 200);
        stage.comingSoon = Child(t, "ComingSoon");
        stage.ComingSoonLabel = Label(stage.comingSoon.transform, "Label", "");
        stage.notifyButton = Add(t, "Notify", stage.NotifyButtonTapped, "Notify me").gameObject;
        // Next level hides the stage view first, then advances through UIManager.
        Button next = Add(t, "NextLevel", stageView.Hide, "Next level");
        next.onClick.AddListener(ui.NextLevelTapped);
        stage.nextLevelButton = next.gameObject;
        stage.levelGrid = Child(t, "Grid");

        GameObject cellObject = Child(stage.levelGrid.transform, "Cell");
        // The cell template stays inactive and becomes levelCellPrefab.
        cellObject.SetActive(false);
        LevelCellScript cell = cellObject.AddComponent<LevelCellScript>();
        // With no name, the Button goes on the cell object itself and no Label child is made. The
        // cell's path is therefore the Cell path.
        cell.button = Add(cellObject.transform, null, cell.ButtonTapped);
        cell.label = Label(cellObject.transform, "Label", "");
        // The solved mark is a label reading "solved", which LevelCellScript.UpdateCell switches
        // on or off.
        cell.solvedMark = Label(cellObject.transform, "Solved", "solved").gameObject;
        stage.levelCellPrefab = cellObject;

        StarParty party = stage.party = Child(t, "Party").AddComponent<StarParty>();
        party.rectTRN = party.transform;
        // The star party is aimed at the lock image's transform.
        party.partyTRN = stage.lockImage.transform;
        GameObject particle = Child(party.transform, "Particle");
        // The particle is kept inactive as the party's template.
        particle.SetActive(false);
        StarParticle star = particle.AddComponent<StarParticle>();
        star.rectTRN = particle.transform;
        star.star = Child(particle.transform, "Star").transform;
        star.tail = Child(particle.transform, "Tail").transform;
        party.particlePrefab = particle.transform;
        return page;
    }

    /// <summary>
    /// Filled by Root; Build activates these roots and empties the list at its end.
    /// </summary>
    static List<GameObject> roots = new List<GameObject>();

    // Roots stay inactive until the whole scene is built, as a loaded scene awakes only once filled.
    static GameObject Root (string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child (Transform parent, string name) {
        GameObject go = new GameObject(name);
        // New objects start active, but they show only once their root is activated.
        go.transform.SetParent(parent);
        return go;
    }

    static T View<T> (GameObject canvas, string name) where T : ViewScript, new() {
        GameObject go = Child(canvas.transform, name);
        // Each view takes the canvas size set in Build.
        go.transform.sizeDelta = canvas.transform.sizeDelta;
        T view = go.AddComponent<T>();
        // Box holds the view's content. Program.Print decides which views are showing by whether
        // this container is active.
        view.container = Child(go.transform, "Box");
        return view;
    }

    static Text Label (Transform parent, string name, string text) {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A button with a label; without a name the button goes on the parent itself.
    static Button Add (Transform parent, string name, UnityAction call, string text = "") {
        GameObject go = name == null ? parent.gameObject : Child(parent, name);
        Button button = go.AddComponent<Button>();
        if (call != null) button.onClick.AddListener(call);
        // The text sits on a child named Label; an empty text is not printed by Program.Print.
        if (name != null) Label(go.transform, "Label", text);
        return button;
    }

    /// Every shown object below t, depth first.
    public static IEnumerable<Transform> Shown (Transform t) {
        // An inactive object, or one scaled to zero along x, hides its whole subtree. This covers
        // level cells shrunk by HideNow.
        if (!t.gameObject.activeSelf || t.localScale.x == 0) return Enumerable.Empty<Transform>();
        // Depth first: the object itself, then each child's subtree in sibling order.
        return new[] { t }.Concat(t.Children().SelectMany(Shown));
    }

    /// The path of t; siblings of the same name are told apart by #1, #2, ...
    public static string PathOf (Transform t) {
        if (t.parent == null) return t.name;
        // Same-named siblings are numbered by their order among siblings of that name. For
        // example, the second Cell under Grid is Grid/Cell#2, while a unique name gets no suffix.
        Transform[] same = t.parent.Children().Where(c => c.name == t.name).ToArray();
        return PathOf(t.parent) + "/" + t.name + (same.Length > 1 ? "#" + (Array.IndexOf(same, t) + 1) : "");
    }

    public static bool Tap (string path) {
        // Picks the first shown object on that path that has a Button. A path to a label or to a
        // hidden button gives false.
        Button button = Engine.Roots().SelectMany(r => Shown(r.transform)).Where(t => PathOf(t) == path).Select(t => t.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) return false;
        // Runs the button's click handling directly, with no pointer event.
        button.OnPointerClick(null);
        return true;
    }
}
