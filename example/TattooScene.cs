/*
 * Builds a UI scene in code from GameObjects and components, then drives it from text commands:
 * Main builds the scene, activates it and answers each stdin line with one status line. Build
 * wires every screen and button into the Game, GameMode and RxPopup components and keeps those
 * three in fields that Status reads. Run turns a command into pointer events through Tap, Touch or
 * Drag, which pass them on through ExecuteEvents, then advances frames with Frames and reports.
 * Roots are created inactive and are switched on only by Activate, so Build must come before
 * Activate, and both before Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Does the engine's part: builds the game's scene in code as the Unity scene holds it, runs the
// frames and passes on the commands typed on stdin (see README.md).
public class TattooScene {
    /// <summary>
    /// These three are filled in by Build and read by Status, so a TattooScene made with new rather
    /// than through Build leaves them null.
    /// </summary>
    public Game     game;
    public GameMode gameMode;
    public RxPopup  popup;

    /// <summary>
    /// Top-level objects in creation order; Activate switches them on in this order, so a new root
    /// must be created at the point in Build where its start-up order fits.
    /// </summary>
    private List<GameObject> roots = new List<GameObject>();

    public static void Main() {
        Engine.NewScene(Application.persistentDataPath);
        var scene = Build();
        scene.Activate();
        // The empty command runs 30 frames with no input, so the first printed line is the status
        // after start-up.
        Console.WriteLine(scene.Run(""));

        string line;
        // The quit check comes before ReadLine, so no further line is read once Engine.quit is
        // set; end of input, where ReadLine gives null, also ends the loop.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Console.WriteLine(scene.Run(line));
        }
    }

    public static TattooScene Build() {
        var scene = new TattooScene();
        var camera = scene.Root("Main Camera").AddComponent<Camera>();
        var canvas = scene.Root("Canvas").transform;
        // Half of the 1080 x 1920 size (540 = 1080 / 2, 960 = 1920 / 2), so the canvas centre sits
        // at that point and a child at local 0, 0 sits at the centre.
        canvas.localPosition = new Vector3(540, 960);
        canvas.sizeDelta = new Vector2(1080, 1920);

        var gameObj = scene.Root("Game");
        var game = scene.game = gameObj.AddComponent<Game>();
        gameObj.AddComponent<Share>();
        game.preferences = gameObj.AddComponent<VSharedPreferences>();
        var db = game.db = New("DataBase", gameObj.transform).AddComponent<DataBase>();
        db.accountID = "BB";
        db.itemCostList = new List<int> { 0, 0, 50, 30, -1, 500, 40, -1, 100, 200 };
        db.tattooNumInCategory = new List<int> { 19, 39, 51, 59 };
        // Fills the three tattoo lists in step, 60 entries each for indices 0 to 59, so index i
        // means the same tattoo in all three lists.
        for (var i = 0; i <= 59; i++) {
            // Traced: 0 and 1 are unlocked and 2 to 9 locked; from 10 on, a tattoo is locked when
            // its index is a multiple of 3 or lies in 40 to 51, so 10 and 11 are open, 12 is
            // locked, 45 is locked, 52 is open and 54 is locked.
            db.tattooIsLockList.Add(i >= 2 && (i < 10 || i % 3 == 0 || i >= 40 && i <= 51));
            db.tattooSpriteList.Add(Blank("tattoo" + i));
            db.tattooBtnSpriteList.Add(Blank("tattooBtn" + i));
        }

        // The menu.
        var menu = New("menu", canvas);
        game.menuCanvasGroup = menu.AddComponent<CanvasGroup>();
        Btn("btnPlay", menu, game.btnPlay, 0, 300);
        Btn("btnShowAds", menu, game.btnShowAds, 0, 0);
        Btn("btnMoreGames", menu, game.btnMoreGames, -300, -700);
        Btn("btnPolicy", menu, game.btnPolicy, 300, -700);
        Btn("btnSound", menu, game.btnSound, -300, 700);
        Btn("btnVibro", menu, game.btnVibro, -100, 700);
        // The fourth argument is the number of sprites the switch gets and the fifth its x.
        Switch("soundSwitch", menu, VButtonSwitch.ButtonType.sound, 2, 100);
        Switch("vibroSwitch", menu, VButtonSwitch.ButtonType.vibro, 0, 300);
        Switch("cameraSwitch", menu, VButtonSwitch.ButtonType.camera, 2, 500);
        Switch("lightSwitch", menu, VButtonSwitch.ButtonType.light, 1, 700);
        var title = New("title", menu, 0, 500, 800, 200).AddComponent<Text>();
        title.text = "Tattoo gun Simulator";
        title.gameObject.AddComponent<LocalizeText>().text_ru = "Татуировки[enter]Симулятор";
        New("cheatBtn", menu, 480, 900).AddComponent<Image>();
        // The lambda defers the call, so game.sndButton runs on each click and not during Build.
        var shape = Btn("shapeBtn", menu, () => game.sndButton("menu_max"), 0, -300, 200, 200);
        shape.gameObject.AddComponent<CustomShapeButton>();
        var touchPad = New("touchPad", menu, -300, -400, 300, 300);
        touchPad.AddComponent<Image>();
        touchPad.AddComponent<TouchPad>().camera = camera;
        var gestureOld = New("gestureOld", menu, 300, -400, 300, 300);
        gestureOld.AddComponent<Image>();
        gestureOld.AddComponent<VGestureOld>().targetRect = New("gestureTarget", gestureOld.transform).transform;
        New("banner", canvas, 0, -900, 1080, 120).AddComponent<AdsBannerDestroy>();

        // The choose screen, with photo mode.
        var choose = New("choose", canvas, 0, 0, 1080, 1920, false);
        game.chooseCanvasGroup = choose.AddComponent<CanvasGroup>();
        Btn("btnBack2", choose, game.btnBack2, -400, 800);
        var list = New("chooseList", choose, 0, 0, 840, 300);
        var scroll = list.AddComponent<ScrollRect>();
        // The content is 2100 wide in an 840-wide list, so ScrollRect's
        // horizontalNormalizedPosition divides by the 1260 left over: an anchoredPosition.x of
        // -630 reads as 0.5.
        var content = New("chooseContent", list.transform, 0, 0, 2100, 300);
        scroll.content = content.transform;
        content.AddComponent<HorizontalOrVerticalLayoutGroup>().spacing = 10;
        // One button per itemCostList entry, 10 here. Each gets its cost, lock and icon children
        // in that order, so Find("item3/1") reaches item 3's lock.
        for (var i = 0; i < db.itemCostList.Count; i++) {
            // x = i * 210 - 315 puts item 0 at -315, item 1 at -105 and item 9 at 1575, a 210 step
            // for buttons 200 wide.
            var item = Btn("item" + i, content.transform, null, i * 210 - 315, 0, 200, 300);
            New("cost", item.transform).AddComponent<Text>();
            New("lock", item.transform).AddComponent<Image>();
            New("icon", item.transform).AddComponent<Image>();
            // Added in index order, so game.btnChooseList[i] is item i.
            game.btnChooseList.Add(item);
        }
        var step = content.AddComponent<ScrollStepWithButton>();
        step.scrollRect = scroll;
        step.itemSize = 200;
        step.leftBtn = Btn("btnLeft", choose, null, -480, 0);
        step.rightBtn = Btn("btnRight", choose, null, 480, 0);

        var photo = New("photo", choose, 0, 0, 1080, 1920, false);
        var photoMode = photo.AddComponent<PhotoMode>();
        photoMode.game = game;
        var webcam = New("webcam", photo.transform, 0, 0, 1080, 1440);
        webcam.AddComponent<RawImage>();
        webcam.AddComponent<AspectRatioFitter>();
        // Both fields hold the same VWebCamera component.
        game.webCamera = game.webCamera2 = webcam.AddComponent<VWebCamera>();
        photoMode.frame = New("frame", photo.transform).AddComponent<Image>();
        photoMode.cameraBtn = Btn("cameraBtn", photo, null, 0, -800);
        photoMode.okBtn = Btn("photoOk", photo, null, 400, -800);
        photoMode.galleryBtn = Btn("galleryBtn", photo, null, -400, -800);
        photoMode.switchCamBtn = Btn("switchCamBtn", photo, null, 400, 800);
        photoMode.rotationBtn = Btn("rotationBtn", photo, null, 200, -800);
        photoMode.trashSpriteCam = new List<Sprite> { Blank("camera"), Blank("photo") };
        // Photo is a child of choose, so it shows only while choose is active as well.
        Btn("photoBtn", choose, () => photo.SetActive(true), 400, 800);

        var loading = New("loading", canvas, 480, -800);
        var indicator = loading.AddComponent<LoadIndicator>();
        indicator.indicatorTrans = New("indicator", loading.transform).transform;
        indicator.circleL.Add(New("circle0", loading.transform).AddComponent<Image>());
        indicator.circleL.Add(New("circle1", loading.transform).AddComponent<Image>());
        // The loading object hangs on the canvas outside photo, so photo's active state does not
        // hide it.
        photoMode.loadObj = loading;

        // The game screen.
        var gameScreen = New("game", canvas, 0, 0, 1080, 1920, false);
        game.gameCanvasGroup = gameScreen.AddComponent<CanvasGroup>();
        // One GameMode component is shared by the scene, the Game and Status.
        var gm = scene.gameMode = game.gameMode = gameScreen.AddComponent<GameMode>();
        gm.game = game;
        // VGesture sits on this parent. Status reads position, rotation and scale from the parent,
        // and flip and alpha from the image inside it.
        var tattoo = New("tattoo", gameScreen.transform, 0, 200, 400, 400);
        tattoo.AddComponent<VGesture>();
        gm.tattooImage = New("tattooImage", tattoo.transform, 0, 0, 400, 400).AddComponent<Image>();
        gm.alphaSliderObj = New("alphaSlider", gameScreen.transform, 450, 0);
        gm.sliderAlpha = gm.alphaSliderObj.AddComponent<Slider>();
        gm.okBtn = Btn("okBtn", gameScreen, gm.btnOk, 400, -800);
        gm.categoryObj = New("category", gameScreen.transform, 0, -650, 1080, 200);
        for (var i = 0; i < db.tattooNumInCategory.Count; i++) {
            // Copies i so that each lambda keeps its own index; a lambda capturing the for
            // variable would see its final value, 4, on every button.
            var n = i;
            // x = i * 220 - 330 gives -330, -110, 110 and 330 for the four categories.
            Btn("category" + i, gm.categoryObj, () => gm.btnShowCategory(n), i * 220 - 330, 0);
        }
        gm.tattooMainObj = New("tattooPad", gameScreen.transform, 0, -650, 1080, 200);
        Btn("categoryBack", gm.tattooMainObj, () => gm.btnShowCategory(-1), -480, 0);
        gm.tattooContentRect = New("tattooContent", gm.tattooMainObj.transform, 0, 0, 900, 200).transform;
        gm.btnSettingObj = New("settings", gameScreen.transform, 400, 400);
        Btn("btnFlip", gm.btnSettingObj, gm.btnFlip, 0, 0);
        Btn("btnAlpha", gm.btnSettingObj, gm.btnAlpha, 0, -150);
        gm.finalObj = New("final", gameScreen.transform);
        var sharePanel = New("sharePanel", gm.finalObj.transform, 0, -800, 1080, 200);
        game.shareCanvasGroup = sharePanel.AddComponent<CanvasGroup>();
        Btn("btnShare", sharePanel, game.btnShare, -300, 0);
        Btn("btnSaveImage", sharePanel, game.btnSaveImage, 0, 0);
        Btn("btnBack", sharePanel, game.btnBack, 300, 0);
        game.shareRect = New("shareRect", gameScreen.transform, 0, 100, 540, 960).transform;
        // The prefab button lives under the prefabs root, which Activate skips, so it stays
        // inactive while gm.tattooItemPrefab holds it.
        var prefab = Btn("tattooItem", scene.Root("prefabs"), null, 0, 0);
        New("lockTattoo", prefab.transform).AddComponent<Image>();
        gm.tattooItemPrefab = prefab.gameObject;

        // The popup and the log console.
        var popupObj = New("popup", canvas, 0, 0, 800, 600, false);
        // One RxPopup is held by both scene.popup and game.rxPopup; Status reads its active state
        // and its text.
        var popup = scene.popup = game.rxPopup = popupObj.AddComponent<RxPopup>();
        popup.messageText = New("popupText", popupObj.transform, 0, 100, 700, 300).AddComponent<Text>();
        Btn("popupOk", popupObj, popup.OnOkPopupButton, 150, -200);
        Btn("popupClose", popupObj, popup.OnClosePopupButton, -150, -200);

        var logObj = New("log", canvas, 0, 0, 1080, 1920);
        var log = logObj.AddComponent<VLog>();
        log.canvasGroup = logObj.AddComponent<CanvasGroup>();
        log.text = New("logText", logObj.transform).AddComponent<Text>();
        log.fpsText = New("fpsText", logObj.transform, -480, 900).AddComponent<Text>();
        log.slider = New("logSlider", logObj.transform, 0, 800).AddComponent<Slider>();
        log.logBtn = Btn("logBtn", logObj, null, -480, 800);
        log.cleanBtn = Btn("cleanBtn", logObj, null, -300, 800);
        return scene;
    }

    // Loads the scene: the camera first, then the canvas, then the game, as their Awakes need.
    public void Activate() {
        // Where keeps the list order. The prefabs root is filtered out and stays inactive.
        roots.Where(r => r.name != "prefabs").ToList().ForEach(r => r.SetActive(true));
    }

    // Runs one command (README.md), then 1 s of frames, and gives the status line.
    public string Run(string line) {
        // Empty entries are dropped, so doubled spaces are harmless and an empty line gives no
        // words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // For drag and hold the second word is the object name, so the numbers start at the third
        // word; otherwise they start at the second. Each word in that tail must parse as an
        // invariant-culture float ("0.5", not "0,5") or float.Parse throws. For example, "drag
        // tattoo 0 0 100 50" gives [0, 0, 100, 50].
        var numbers = words.Skip(words.FirstOrDefault() == "drag" || words.FirstOrDefault() == "hold" ? 2 : 1)
            .Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        // "escape" on its own queues the Escape key; "escape" followed by more words is looked up
        // as an object name.
        if (words.Length == 1 && words[0] == "escape") {
            Input.keys.Add(KeyCode.Escape);
        } else if (words.Length > 0) {
            var target = Find(words[0] == "drag" || words[0] == "hold" ? words[1] : words[0]);
            if (target == null) {
                // The reply echoes the whole line, and no frames run in this case.
                return "nothing named " + line + " is shown";
            }
            if (words[0] == "drag") {
                Drag(target, numbers);
            } else if (words[0] == "hold") {
                // Presses at the object's position for numbers[0] seconds, so hold needs that
                // number: "hold okBtn 2" keeps the pointer down for 60 frames.
                Touch(target, 0, target.transform.position, numbers[0]);
            } else {
                // Exactly two numbers give the tap point, as in "item3 10 20"; any other count
                // taps at the object's own position.
                Tap(target, numbers.Length == 2 ? new Vector2(numbers[0], numbers[1]) : target.transform.position);
            }
        }
        // Runs after every command, empty lines included, so a blank line lets 30 frames pass.
        Frames(30);
        return Status();
    }

    public string Status() {
        // A screen counts as shown when GameObject.Find returns it. The names are checked in this
        // fixed order, so the bracket reads like "[menu]" or "[choose photo]".
        var shown = new[] { "menu", "choose", "photo", "game", "final" }.Where(n => GameObject.Find(n));
        var status = "[" + string.Join(" ", shown) + "] coins " + game.COIN.Value;
        if (popup.gameObject.activeInHierarchy) {
            // Line breaks in the message become spaces, so the status stays on one line.
            status += " | popup: " + popup.messageText.text.Replace("\n", " ");
        }
        var tattoo = gameMode.tattooImage.transform;
        if (tattoo.gameObject.activeInHierarchy) {
            // Flip is the image's own local y angle, rounded to a whole number; scale reports only
            // the parent's x; alpha is the image colour's alpha.
            status += $" | tattoo position {tattoo.parent.position} rotation {tattoo.parent.localEulerAngles} flip {tattoo.localEulerAngles.y:F0}" +
                      $" scale {tattoo.parent.localScale.x:F2} alpha {gameMode.tattooImage.color.a:F2}";
        }
        return status;
    }

    public static void Frames(int count) {
        // Stops early once Engine.quit is set, so a quit ends the current command's frames; a
        // count of 0 runs none.
        for (var i = 0; i < count && !Engine.quit; i++) {
            Engine.Frame();
        }
    }

    // "name" or "parent/index", the index-th child of parent.
    public static GameObject Find(string name) {
        var path = name.Split('/');
        var found = GameObject.Find(path[0]);
        // "chooseContent/3" gives item3. The part after the slash must parse as an int, and any
        // further segments are ignored. When the parent is not found, found (null) is returned.
        return found && path.Length > 1 ? found.transform.GetChild(int.Parse(path[1])).gameObject : found;
    }

    // A tap reaches the object when each raycast filter on it lets the point through.
    public static void Tap(GameObject target, Vector2 point) {
        // All is true for an object without filters, so a plain button always gets the tap. A
        // filter that says no drops the whole tap, down and up included.
        if (target.GetComponents<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(point, Camera.main))) {
            // Frames(30) is one second, so 1/30 s is about one frame of press before the up and
            // the click.
            Touch(target, 0, point, 1 / 30f);
            // The click goes after the up, to the nearest object from target upward that has a
            // click handler, such as a Button.
            Send<IPointerClickHandler>(target, 0, point, (h, e) => h.OnPointerClick(e));
        }
    }

    public static void Touch(GameObject target, int pointerId, Vector2 point, float seconds) {
        // touchCount is 1 and mousePosition is the point for the whole press; touchCount goes back
        // to 0 after the up.
        Input.touchCount = 1;
        Input.mousePosition = point;
        Send<IPointerDownHandler>(target, pointerId, point, (h, e) => h.OnPointerDown(e));
        // The cast truncates: "hold x 0.5" gives 15 frames and 0.01 gives none.
        Frames((int) (seconds * 30));
        Send<IPointerUpHandler>(target, pointerId, point, (h, e) => h.OnPointerUp(e));
        Input.touchCount = 0;
    }

    // Each finger from (x0, y0) to (x1, y1) in five frames.
    public static void Drag(GameObject target, float[] n) {
        // Four numbers per finger, with leftovers ignored: six numbers give one finger.
        var fingers = n.Length / 4;
        // at(f, t) moves finger f in a straight line from its start (t = 0) to its end (t = 1).
        // For "drag tattoo 0 0 100 50", t = 0.2 gives (20, 10) and t = 1 gives (100, 50).
        Func<int, float, Vector2> at = (f, t) => new Vector2(n[f * 4] + (n[f * 4 + 2] - n[f * 4]) * t, n[f * 4 + 1] + (n[f * 4 + 3] - n[f * 4 + 1]) * t);
        Input.touchCount = fingers;
        // The mouse position follows finger 0 only.
        Input.mousePosition = at(0, 0);
        for (var f = 0; f < fingers; f++) {
            // Every finger gets down and begin-drag before any move, so handlers see all fingers
            // pressed when the drag steps start.
            Send<IPointerDownHandler>(target, f, at(f, 0), (h, e) => h.OnPointerDown(e));
            Send<IBeginDragHandler>(target, f, at(f, 0), (h, e) => h.OnBeginDrag(e));
        }
        // Five steps at t = 0.2, 0.4, and so on up to 1, each followed by one frame, so a drag
        // takes 5 frames before Run's 30.
        for (var step = 1; step <= 5; step++) {
            Input.mousePosition = at(0, step / 5f);
            for (var f = 0; f < fingers; f++) {
                Send<IDragHandler>(target, f, at(f, step / 5f), (h, e) => h.OnDrag(e));
            }
            Frames(1);
        }
        // End-drag and then up for each finger at its end point, with no frame in between.
        for (var f = 0; f < fingers; f++) {
            Send<IEndDragHandler>(target, f, at(f, 1), (h, e) => h.OnEndDrag(e));
            Send<IPointerUpHandler>(target, f, at(f, 1), (h, e) => h.OnPointerUp(e));
        }
        Input.touchCount = 0;
    }

    private static void Send<T>(GameObject target, int pointerId, Vector2 point, Action<T, PointerEventData> call) {
        // A new PointerEventData per call, carrying only the pointer id and the position.
        ExecuteEvents.ExecuteHierarchy(target, new PointerEventData { pointerId = pointerId, position = point }, call);
    }

    private GameObject Root(string name) {
        var root = new GameObject(name);
        // Inactive from the start, so none of the root's components wake until Activate.
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    private static GameObject New(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100, bool active = true) {
        var obj = new GameObject(name);
        // Parenting comes first so that the local position and size below are relative to the
        // parent.
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y);
        obj.transform.sizeDelta = new Vector2(width, height);
        // A child made with active false stays hidden even after its root is activated.
        obj.SetActive(active);
        return obj;
    }

    private static GameObject New(string name, GameObject parent, float x = 0, float y = 0, float width = 100, float height = 100, bool active = true) {
        return New(name, parent.transform, x, y, width, height, active);
    }

    private static Button Btn(string name, GameObject parent, Action onClick, float x, float y, float width = 100, float height = 100) {
        return Btn(name, parent.transform, onClick, x, y, width, height);
    }

    private static Button Btn(string name, Transform parent, Action onClick, float x, float y, float width = 100, float height = 100) {
        var obj = New(name, parent, x, y, width, height);
        // The sprite carries the button's name.
        obj.AddComponent<Image>().sprite = Blank(name);
        var button = obj.AddComponent<Button>();
        // A null onClick adds no listener, and the button's onClick stays empty.
        if (onClick != null) {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    private static void Switch(string name, GameObject parent, VButtonSwitch.ButtonType type, int sprites, float x) {
        // Every switch is placed at y 700; only x varies.
        var button = Btn(name, parent, null, x, 700);
        var buttonSwitch = button.gameObject.AddComponent<VButtonSwitch>();
        buttonSwitch.type = type;
        for (var i = 0; i < sprites; i++) {
            // Sprites are named after the switch plus an index, such as soundSwitch0 and
            // soundSwitch1.
            buttonSwitch.spriteList.Add(Blank(name + i));
        }
    }

    // Missing art: a blank, opaque placeholder.
    private static Sprite Blank(string name) {
        // An 8 x 8 white texture whose sprite pivot, Vector2.zero, is the bottom-left corner.
        var texture = new Texture2D(8, 8);
        texture.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
        var sprite = Sprite.Create(texture, new Rect(0, 0, 8, 8), Vector2.zero);
        sprite.name = name;
        return sprite;
    }
}
