// The host's part of the engine: it builds the scenes and prefabs that the scripts load by name (engine assets, never written as scene files).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Each Build method lays out one scene from nothing, adding the components and filling the script
/// fields its scripts read; Register hands the four builders to Engine, and Tile and LevelButton
/// make prefabs kept in script fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Open edges of each tile prefab, numbered 1..6 clockwise from the top; the index is the id
    /// that level files use.
    /// </summary>
    public static readonly int[][] TileEdges =
    {
        new int[0], new[] { 4 }, new[] { 4 }, new[] { 1, 4 }, new[] { 1, 3 }, new[] { 1, 2 }, new[] { 1, 3, 5 },
        new[] { 1, 2, 4 }, new[] { 1, 3, 4 }, new[] { 1, 2, 3 }, new[] { 1, 2, 4, 5 }, new[] { 1, 2, 3, 5 },
        new[] { 1, 2, 3, 4 }, new[] { 1, 2, 3, 4, 5, 6 }, new[] { 4 }
    };

    /// <summary>
    /// Passes each builder to Engine without calling it; Program.Start runs this before its first
    /// LoadScene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(NAMES.SCENE_INTRO, BuildIntro);
        Engine.RegisterScene(NAMES.SCENE_SECTION, BuildSection);
        Engine.RegisterScene(NAMES.SCENE_LEVEL, BuildLevel);
        Engine.RegisterScene(NAMES.SCENE_PLAY, BuildPlay);
    }

    private static void BuildIntro()
    {
        // Only this builder creates the Managers object and the EventSystem; the section, level
        // and play scenes add none of their own.
        GameObject managers = Obj("Managers", null);
        managers.AddComponent<DataLoader>();
        SoundManager sound = managers.AddComponent<SoundManager>();
        sound.ASClick = Obj("Click", managers.transform).AddComponent<AudioSource>();
        sound.ASGameOver = Obj("GameOver", managers.transform).AddComponent<AudioSource>();
        sound.ASLevelComplete = Obj("LevelComplete", managers.transform).AddComponent<AudioSource>();
        managers.AddComponent<AnalyticImplAppMetrica>();
        managers.AddComponent<AnalyticImplDevToDev>();
        managers.AddComponent<AnalyticImplFirebase>();
        managers.AddComponent<AnalyticsManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<InAppManager>();

        GameObject events = Obj("EventSystem", null);
        events.AddComponent<EventSystem>();
        events.AddComponent<DragCorrector>();

        GameObject intro = Obj("Intro", null);
        Pic(intro, "intro-background");
        UIIntroControl control = intro.AddComponent<UIIntroControl>();
        // PanelLake starts in Idle and PanelText in Hide, so Look lists the lake but leaves out
        // PanelText, BtnText and its label, and taps cannot reach BtnText, until another state is
        // played on AnimPanelText.
        control.AnimPanelLake = Anim(Obj("PanelLake", intro.transform), "Idle");
        Pic(control.AnimPanelLake.gameObject, "lake-wizard");
        control.AnimPanelText = Anim(Obj("PanelText", intro.transform), "Hide");
        GameObject btnText = Obj("BtnText", control.AnimPanelText.transform);
        btnText.AddComponent<Button>();
        GameObject label = Obj("Label", btnText.transform);
        Anim(label, "Idle");
        label.AddComponent<Text>();
        control.AnimBlackScreen = BlackScreen(intro.transform);
    }

    private static void BuildSection()
    {
        GameObject menu = Obj("IslandMap", null);
        Pic(menu, "map-background");
        UISectionScript script = menu.AddComponent<UISectionScript>();
        // One in-app type per island, by index: islands 1 and 2 get None, islands 3 and 4 get
        // Island03 and Island04.
        eInAppType[] inApps = { eInAppType.None, eInAppType.None, eInAppType.Island03, eInAppType.Island04 };
        for (int i = 0; i < 4; i++)
        {
            // x = -150 + 100·i puts the islands at -150, -50, 50 and 150 on the row y = 0, with
            // SectionID 1 to 4 and name keys island_1_name to island_4_name.
            Button island = Btn("Island" + (i + 1), menu.transform, "island-" + (i + 1), -150f + 100f * i, 0f);
            UISection section = island.gameObject.AddComponent<UISection>();
            section.SectionID = i + 1;
            section.InAppType = inApps[i];
            island.gameObject.AddComponent<UIFloatAnimation>();
            Label("Name", island.transform, "island_" + (i + 1) + "_name");
        }
        script.SpriteSoundOn = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        script.SpriteSoundOff = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_OFF);
        script.BtnSound = Btn("BtnSound", menu.transform, NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        script.BtnRemoveAds = Btn("BtnRemoveAds", menu.transform, "button-remove-ads");
        Label("Label", script.BtnRemoveAds.transform, "btn_remove_ads");
        script.BtnRestorePurchase = Btn("BtnRestorePurchase", menu.transform, "button-restore");
        Label("Label", script.BtnRestorePurchase.transform, "btn_restore_purchase");
        script.TxtVersion = Obj("TxtVersion", menu.transform).AddComponent<Text>();

        GameObject toast = Obj("Toast", menu.transform);
        Anim(toast, "Hide");
        script.Toast = toast.AddComponent<UIToastMessage>();
        script.Toast.msg = Obj("Message", toast.transform).AddComponent<Text>();

        // The purchase dialog starts hidden; once its Animator is in Show, Program.OpenDialog
        // treats it as covering the screen, so only BtnBuy and BtnClose stay reachable.
        GameObject purchase = Dialog("DialogPurchase", menu.transform, "dialog_purchase_title");
        script.dialogPurchase = purchase.AddComponent<UIDialogPurchase>();
        script.dialogPurchase.txtPrice = Obj("TxtPrice", purchase.transform).AddComponent<Text>();
        script.dialogPurchase.btnBuy = Btn("BtnBuy", purchase.transform, "button-buy", label: "btn_buy");
        script.dialogPurchase.btnClose = Btn("BtnClose", purchase.transform, "button-close");
        script.AnimBlackScreen = BlackScreen(menu.transform);
    }

    private static void BuildLevel()
    {
        GameObject menu = Obj("LevelMenu", null);
        UILevelScript script = menu.AddComponent<UILevelScript>();
        script.SectionBg = Pic(Obj("SectionBg", menu.transform), "level-bg");
        // Enumerable.Range(1, 4) yields 1 to 4, so bgList holds level-bg-1 to level-bg-4, apart
        // from the level-bg sprite SectionBg starts with.
        script.bgList = Enumerable.Range(1, 4).Select(i => new Sprite("level-bg-" + i)).ToArray();
        script.GridContainer = Obj("Grid", menu.transform).AddComponent<GridLayoutGroup>();
        // Both level buttons are built with no parent and handed to Engine.MakePrefab; the Grid
        // itself starts with no children.
        script.levelButtonPrefabs = new[] { LevelButton("level-button-1"), LevelButton("level-button-2") };
        script.BtnBack = Btn("BtnBack", menu.transform, "button-back");

        GameObject pauseMenu = Obj("SoundMenu", menu.transform);
        // The object named SoundMenu carries the UIPauseMenu and starts in Hide, so its BtnSound
        // is neither listed nor reachable until Show is played on it.
        Animator soundMenu = Anim(pauseMenu, "Hide");
        UIPauseMenu sound = pauseMenu.AddComponent<UIPauseMenu>();
        sound.SpriteSoundOn = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        sound.SpriteSoundOff = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_OFF);
        sound.BtnSound = Btn("BtnSound", pauseMenu.transform, NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        // As an editor-set listener would be.
        Button btnMenu = Btn("BtnMenu", menu.transform, "button-menu");
        // Three listeners go on BtnMenu in this order: playing Show on the SoundMenu animator,
        // which lifts the Hide that Look and Reachable skip, then sound.Show and
        // sound.checkSoundState.
        btnMenu.onClick.AddListener(() => soundMenu.Play("Show"));
        btnMenu.onClick.AddListener(sound.Show);
        btnMenu.onClick.AddListener(sound.checkSoundState);
        script.AnimBlackScreen = BlackScreen(menu.transform);
    }

    private static GameObject LevelButton(string sprite)
    {
        // The Text child gets no UILocale, so its content is left to the code that uses the
        // prefab.
        Button button = Btn("LevelButton", null, sprite);
        button.gameObject.AddComponent<UILevelButton>();
        Obj("Text", button.transform).AddComponent<Text>();
        return Engine.MakePrefab(button.gameObject);
    }

    private static void BuildPlay()
    {
        GameObject root = Obj("GamePlay", null);
        Image background = Pic(Obj("Background", root.transform), "play-bg");
        Transform soilRoot = Obj("SoilRoot", root.transform).transform;
        Button btnPause = Btn("BtnPause", root.transform, "button-pause");
        Text txtTarget = Obj("TxtTarget", root.transform).AddComponent<Text>();
        Text txtLevel = Obj("TxtLevel", root.transform).AddComponent<Text>();

        // Every dialog comes from Dialog, so each starts in Hide with a background and a localized
        // title; Look and Reachable skip them until Show is played.
        GameObject over = Dialog("DialogGameOver", root.transform, "dialog_game_over_title");
        UIDialogGameOver gameOver = over.AddComponent<UIDialogGameOver>();
        gameOver.btnReplay = Btn("BtnReplay", over.transform, "button-replay", label: "btn_replay");
        gameOver.btnHome = Btn("BtnHome", over.transform, "button-home", label: "btn_home");

        GameObject done = Dialog("DialogLevelComplete", root.transform, "dialog_level_complete_title");
        UIDialogLevelComplete complete = done.AddComponent<UIDialogLevelComplete>();
        complete.txtMessage = Obj("TxtMessage", done.transform).AddComponent<Text>();
        complete.btnNextLevel = Btn("BtnNextLevel", done.transform, "button-next", label: "btn_next_level");
        complete.btnHome = Btn("BtnHome", done.transform, "button-home", label: "btn_home");
        complete.btnReplay = Btn("BtnReplay", done.transform, "button-replay", label: "btn_replay");

        GameObject notice = Dialog("DialogNewFunction", root.transform, "dialog_new_feature_title");
        UIDialogNewFunction newFunction = notice.AddComponent<UIDialogNewFunction>();
        newFunction.txtMessage = Obj("TxtMessage", notice.transform).AddComponent<Text>();
        newFunction.txtTarget = Label("TxtTarget", notice.transform, "new_feature_target");
        newFunction.btnPlay = Btn("BtnPlay", notice.transform, "button-play", label: "btn_play");

        GameObject pauseDialog = Dialog("DialogPause", root.transform, "dialog_pause_title");
        UIDialogPause pause = pauseDialog.AddComponent<UIDialogPause>();
        pause.SpriteSoundOn = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        pause.SpriteSoundOff = new Sprite(NAMES.SPRITE_NAME_BUTTON_SOUND_OFF);
        pause.btnContinue = Btn("BtnContinue", pauseDialog.transform, "button-play", label: "btn_continue");
        pause.btnMap = Btn("BtnMap", pauseDialog.transform, "button-map", label: "btn_map");
        pause.btnSound = Btn("BtnSound", pauseDialog.transform, NAMES.SPRITE_NAME_BUTTON_SOUND_ON);
        pause.btnReplay = Btn("BtnReplay", pauseDialog.transform, "button-replay", label: "btn_replay");

        GameObject rate = Dialog("DialogRateMe", root.transform, "dialog_rate_me_title");
        UIDialogRateMe rateMe = rate.AddComponent<UIDialogRateMe>();
        // Only the lit star sprite goes to the dialog; the five stars start on star-dark, each
        // with an Animator in Idle and its own UIRateMeStars.
        rateMe.SpriteStarLight = new Sprite("star-light");
        for (int i = 1; i <= 5; i++)
        {
            Button star = Btn("Star" + i, rate.transform, "star-dark");
            Anim(star.gameObject, "Idle");
            star.gameObject.AddComponent<UIRateMeStars>();
        }
        rateMe.btnClose = Btn("BtnClose", rate.transform, "button-close");

        GameObject tutorialDialog = Dialog("DialogTutorial", root.transform, "dialog_tutorial_title");
        UIDialogTutorial tutorial = tutorialDialog.AddComponent<UIDialogTutorial>();
        string[] tutorials = { "Level1-19Tutorial", "Level3-1Tutorial", "Level4-1Tutorial" };
        tutorial.Tutorials = tutorials.Select(name =>
        {
            GameObject page = Obj(name, tutorialDialog.transform);
            // The key is cut from the page name between Level and the first capital T, with - made
            // _: Level1-19Tutorial has its T at 9, so Substring(5, 4) is 1-19 and the key
            // tutorial_1_19; Level3-1Tutorial gives tutorial_3_1.
            Label("Text", page.transform, "tutorial_" + name.Substring(5, name.IndexOf('T') - 5).Replace('-', '_'));
            GameObject pointer = Obj("Pointer", page.transform);
            Pic(pointer, "tutorial-pointer");
            MoveTool move = pointer.AddComponent<MoveTool>();
            move.From = new Vector2(0f, 0f);
            move.To = new Vector2(0f, 60f);
            return page;
        }).ToArray();
        tutorial.btnPlay = Btn("BtnPlay", tutorialDialog.transform, "button-play", label: "btn_play");

        Animator blackScreen = BlackScreen(root.transform);

        // Added last, so that their Awake runs after the dialogs'.
        UIGamePlay ui = root.AddComponent<UIGamePlay>();
        ui.AnimBlackScreen = blackScreen;
        // Range(1, 3) gives play-bg-1 to play-bg-3, besides the play-bg the Background image
        // starts with; bgImage is that same Image.
        ui.bgList = Enumerable.Range(1, 3).Select(i => new Sprite("play-bg-" + i)).ToArray();
        ui.bgImage = background;
        // Every public field of NAMES named SPRITE_DIRTY_… or SPRITE_PURIFIER_… becomes one sprite
        // named by its value; GetValue(null) needs static or const fields, the cast needs strings,
        // and GetFields does not promise declaration order.
        ui.Sprites = typeof(NAMES).GetFields()
            .Where(f => f.Name.StartsWith("SPRITE_DIRTY_") || f.Name.StartsWith("SPRITE_PURIFIER_"))
            .Select(f => new Sprite((string)f.GetValue(null))).ToArray();
        ui.btnPause = btnPause;
        ui.TxtTargetCount = txtTarget;
        ui.currentLevelText = txtLevel;
        GameScript game = root.AddComponent<GameScript>();
        game.SoilRoot = soilRoot;
        // One prefab per TileEdges entry, so soilPrefab[id] is the tile for level-file id id, 0 to
        // 14.
        game.soilPrefab = Enumerable.Range(0, TileEdges.Length).Select(Tile).ToArray();
    }

    /// <summary>
    /// A tile prefab: edge k's collider sits 65.5 from the centre at 90° − 60°·(k − 1), and
    /// "dirty&lt;n&gt;" is the marker of the n-th collider.
    /// </summary>
    private static GameObject Tile(int id)
    {
        // Ids 0 to 2 take the named sprites, 14 takes door and every other id pipe-<id>; id 7, for
        // example, gets pipe-7.
        string[] sprites = { "empty", "sprout-pot", "water-source" };
        Button button = Btn("Tile" + id, null, id < sprites.Length ? sprites[id] : id == 14 ? "door" : "pipe-" + id);
        GameObject tile = button.gameObject;
        Soil soil = tile.AddComponent<Soil>();
        // Ids 0, 1 and 2 all get soilID 0 and differ only in sprite and edges; ids 3 and up keep
        // their own id.
        soil.soilID = id <= 2 ? 0 : id;
        soil.hasWaterImg = Pic(Obj("Water", tile.transform), "water").gameObject;
        soil.hasWaterImg.SetActive(false);
        Obj("extra", soil.hasWaterImg.transform);
        soil.noWaterImg = Pic(Obj("NoWater", tile.transform), "no-water").gameObject;
        Obj("extra", soil.noWaterImg.transform);
        soil.sproutImg = Obj("Sprout", tile.transform);
        soil.sproutImg.SetActive(false);
        Pic(Obj("dry", soil.sproutImg.transform), "sprout-dry");
        Pic(Obj("fresh", soil.sproutImg.transform), "sprout-fresh");
        // Pump and Purifier are built inactive on every tile; only id 14 gets a Fan, built active,
        // and the other tiles leave soil.fan unset.
        soil.polution = Spinner("Pump", tile.transform, false);
        soil.purifier = Spinner("Purifier", tile.transform, false);
        if (id == 14)
            soil.fan = Spinner("Fan", tile.transform, true);
        soil.dirty = Obj("Dirty", tile.transform);
        soil.collisionCheck = Obj("Colliders", tile.transform);
        // n numbers the markers in the order of the tile's edges: for id 8, edges 1, 3, 4 pair
        // dirty1 with edge1, dirty2 with edge3 and dirty3 with edge4. Id 0 gets no markers or
        // colliders.
        int n = 0;
        foreach (int edge in TileEdges[id])
        {
            n++;
            GameObject marker = Obj("dirty" + n, soil.dirty.transform);
            marker.SetActive(false);
            Pic(Obj("mark", marker.transform), "dirt");
            // Edge 1 is at 90°, straight up, and each next edge turns 60° clockwise: edge 1 sits
            // at (0, 65.5), edge 2 at 30° near (56.7, 32.75), edge 4 at -90° near (0, -65.5).
            double angle = (90 - 60 * (edge - 1)) * Math.PI / 180;
            GameObject collider = Obj("edge" + edge, soil.collisionCheck.transform, (float)(65.5 * Math.Cos(angle)), (float)(65.5 * Math.Sin(angle)));
            collider.AddComponent<CircleCollider2D>().radius = 10f;
        }
        return Engine.MakePrefab(tile);
    }

    /// <summary>
    /// The sprite name is the object name lowercased, so Pump uses pump, Purifier purifier and Fan
    /// fan.
    /// </summary>
    private static GameObject Spinner(string name, Transform parent, bool active)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(active);
        go.AddComponent<Image>().sprite = new Sprite(name.ToLowerInvariant());
        go.AddComponent<RotateTool>();
        return go;
    }

    private static GameObject Dialog(string name, Transform parent, string titleKey)
    {
        // Dialogs start in Hide, so Look leaves them out; Program.OpenDialog only counts one as
        // covering the screen once its Animator is in Show.
        GameObject go = Obj(name, parent);
        Anim(go, "Hide");
        Pic(go, "dialog-background");
        Label("Title", go.transform, titleKey);
        return go;
    }

    private static Animator BlackScreen(Transform parent)
    {
        // The black screen starts in Show but has no dialog component, so Program.OpenDialog never
        // counts it and it blocks no taps; Look still lists it by its Animator state.
        return Anim(Obj("BlackScreen", parent), "Show");
    }

    private static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        // SetParent with worldPositionStays false keeps the position local, so x and y are offsets
        // from the parent's anchor; the RectTransform cast expects every new GameObject to carry
        // one.
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        return go;
    }

    private static Image Pic(GameObject go, string sprite)
    {
        Image image = go.AddComponent<Image>();
        image.sprite = new Sprite(sprite);
        return image;
    }

    private static Button Btn(string name, Transform parent, string sprite, float x = 0f, float y = 0f, string label = null)
    {
        // The picture goes on before the Button, with an optional localized child named Label;
        // Look shows the button's number or [-] next to its image name.
        GameObject go = Obj(name, parent, x, y);
        Pic(go, sprite);
        if (label != null)
            Label("Label", go.transform, label);
        return go.AddComponent<Button>();
    }

    private static Text Label(string name, Transform parent, string key)
    {
        GameObject go = Obj(name, parent);
        Text text = go.AddComponent<Text>();
        go.AddComponent<UILocale>().key = key;
        return text;
    }

    private static Animator Anim(GameObject go, string state)
    {
        // The state played here is what Program reads: under Hide, Look drops the whole subtree
        // and Reachable refuses its buttons.
        Animator animator = go.AddComponent<Animator>();
        animator.Play(state);
        return animator;
    }
}
