/*
 * Player.Start registers both builders in SceneManager.scenes, and PlayerLoop runs the one named
 * by LoadScene at the end of a frame, after removing every root object not kept by
 * DontDestroyOnLoad. Each call makes fresh objects, so the fields it fills point only at the new
 * scene's objects. Positions here are offsets from the parent. Under a Grid, the cells place the
 * children instead. These numbers are what Player's show prints and what the tests expect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Game scenes as their scene files would: only the objects that the scripts
/// look up, with the scripts' public fields set and each button's click calling a public method.
/// </summary>
static class Scenes
{
    public static void Menu()
    {
        // The placement IDs are the strings the ad stub prints after "[ad] unity", which the tests
        // match; a non-empty gameID and placement make the stub's IsReady true.
        AdHandler ads = Make("AdHandler").AddComponent<AdHandler>();
        ads.gameID = "1234567";
        ads.InterstitialID = "interstitial";
        ads.videoAd = "video";
        ads.RewardAd = "rewardedVideo";

        Menu menu = Make("Menu").AddComponent<Menu>();
        Transform main = Make("Main screen", menu.transform).transform;
        GameObject list = Make("Categories screen", menu.transform);
        menu.screens = new[] { main.gameObject, list };
        menu.percentText = Label("Percent", main, "%0", 0, 7);
        menu.percentImg = Make("Progress bar", main, 0, 7).AddComponent<Image>();
        menu.hintText = Label("Hint", main, "", 0, 6);
        Clickable("Categories", main, menu.CategoriesBtn, 0, 5);
        // Made unlabelled so its caption sits on a child Text; Player's click still finds it by
        // the object name Daily, and show prints the caption on its own line.
        menu.dailyBtn = Clickable("Daily", main, () => menu.OpenCategory(-1), 0, 4, false);
        Label("Text", menu.dailyBtn.transform, "DAILY");
        menu.soundImg = Clickable("Sound", main, menu.SoundBtn, -2, 3).gameObject.AddComponent<Image>();
        menu.musicImg = Clickable("Music", main, menu.MusicBtn, 2, 3).gameObject.AddComponent<Image>();
        Clickable("Watch", main, menu.WatchBtn, 0, 2);
        Clickable("More games", main, menu.MoreGamesBtn, 0, 1);
        // One column of 1-high cells with spacing 1 puts category n (from 0) at y = -2n below the
        // Content origin, so the second category's Icon prints at (0, -2).
        menu.contentCategories = (RectTransform)Grid("Content", list.transform, 0, 1, new Vector2(4, 1), new Vector2(0, 1)).transform;

        // With prefab set, this object and everything made under it stay out of
        // PlayerLoop.objects, so show, Find and the frame loop ignore the template until a script
        // instantiates it.
        GameObject category = Make("Category", prefab: true);
        category.AddComponent<Button>();
        Label("Name", category.transform);
        Make("Icon", category.transform).AddComponent<Image>();
        Image mark = Make("Completed", category.transform).AddComponent<Image>();
        mark.sprite = new Sprite { name = "tick" };
        mark.enabled = false;
        menu.categoryPrefab = category;
        menu.bgMusicPrefab = Make("BgMusic", prefab: true);
        menu.bgMusicPrefab.AddComponent<AudioSource>();
        (menu.soundOn, menu.soundOff, menu.musicOn, menu.musicOff) = Sprites();
    }

    public static void Game()
    {
        // The MainCamera tag is how Camera.main finds this object, and the tests reach the
        // GameManager through Camera.main; its AudioSource is what show reports as muted.
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        GameManager game = camera.AddComponent<GameManager>();
        game.totalWordText = Label("Words", null, "", 0, 7);
        // The button's own Text doubles as the script's hintText, so the count the script writes
        // replaces the caption; clicks still find the button by its name Hint.
        game.hintText = Clickable("Hint", null, game.HintBtn, -2, 6).GetComponent<Text>();
        Clickable("Pause", null, game.PauseBtn, 2, 6);
        game.createdWordPlace = Grid("Answer", null, 4, 10, Vector2.one, Vector2.zero).transform;
        // Cells 1 wide with spacing 1 lie 2 units apart, so the 1x1 raycast boxes of neighbouring
        // letters never overlap; with three columns, letter 4 (from 0) sits at (2, -2).
        game.letterPlace = Grid("Letters", null, 0, 2, Vector2.one, Vector2.one).transform;

        GameObject letter = Make("Letter", prefab: true);
        letter.tag = "Letter";
        letter.AddComponent<Image>();
        letter.AddComponent<Animator>();
        letter.AddComponent<Collider2D>();
        Label("Text", letter.transform);
        Make("Selected", letter.transform).AddComponent<Image>().enabled = false;
        game.letterPrefab = letter;
        GameObject slot = Make("SelectedLetter", prefab: true);
        // The Image child comes first and the Text second; the tests read a slot's letter from
        // child 1, so this order must stay.
        Make("Image", slot.transform).AddComponent<Image>();
        Label("Text", slot.transform);
        game.selectedLetterPrefab = slot;
        game.bgMusicPrefab = Make("BgMusic", prefab: true);
        game.bgMusicPrefab.AddComponent<AudioSource>();

        // The screens sit aside at x = 10 and x = 20, and their buttons' offsets add to that, so
        // the pause Sound button prints at (8, 0).
        GameObject pause = Make("Pause screen", null, 10, 0);
        pause.AddComponent<Animator>();
        Clickable("Continue", pause.transform, game.ContinueBtn, 0, 3);
        Clickable("Menu", pause.transform, game.MenuBtn, 0, 2);
        Clickable("Watch", pause.transform, game.WatchBtn, 0, 1);
        game.soundImg = Clickable("Sound", pause.transform, game.SoundBtn, -2, 0).gameObject.AddComponent<Image>();
        game.musicImg = Clickable("Music", pause.transform, game.MusicBtn, 2, 0).gameObject.AddComponent<Image>();
        GameObject completed = Make("Completed screen", null, 20, 0);
        completed.AddComponent<Animator>();
        game.completedText = Label("Completed", completed.transform, "", 0, 2);
        Clickable("Menu", completed.transform, game.MenuBtn, 0, 1);
        game.screens = new[] { pause, completed };
        game.completedSound = new AudioClip { name = "completed" };
        game.wrongSound = new AudioClip { name = "wrong" };
        (game.soundOn, game.soundOff, game.musicOn, game.musicOff) = Sprites();

        GameObject controller = Make("Controller");
        controller.AddComponent<Controller>();
        controller.AddComponent<LineRenderer>();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool prefab = false)
    {
        GameObject made = new GameObject(name, parent, prefab);
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        Text label = Make(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button whose click calls the script's method, labelled with its name unless told otherwise.</summary>
    static Button Clickable(string name, Transform parent, UnityAction click, float x, float y, bool labelled = true)
    {
        GameObject made = Make(name, parent, x, y);
        if (labelled)
        {
            made.AddComponent<Text>().text = name;
        }
        Button button = made.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static GridLayoutGroup Grid(string name, Transform parent, float y, int columns, Vector2 cellSize, Vector2 spacing)
    {
        GridLayoutGroup grid = Make(name, parent, 0, y).AddComponent<GridLayoutGroup>();
        grid.constraintCount = columns;
        grid.cellSize = cellSize;
        grid.spacing = spacing;
        return grid;
    }

    static (Sprite, Sprite, Sprite, Sprite) Sprites() =>
        (new Sprite { name = "soundOn" }, new Sprite { name = "soundOff" }, new Sprite { name = "musicOn" }, new Sprite { name = "musicOff" });
}
