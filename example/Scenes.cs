/*
 * Builds the Menu and Gameplay scenes from the game's components and registers a builder for each
 * with Host. Components are added and their fields filled by name through Host.Set, so each name
 * must match a field of the game class as it is spelled there. MakeItems runs first in both
 * builders: it makes the item prefabs and fills the static Items and ikController that Prefab,
 * MakeItemHolder, MakeCharacter and MakeWeapon read. Animator controllers are built from named
 * clips whose events call methods at given times, and listeners that need a component made later
 * capture a variable assigned after them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the "Menu" and "Gameplay" scenes in code from the game's classes, setting serialized
/// fields as Unity's loader does. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Start calls this before loading Menu; a scene name must be registered here before Host can
    /// load it.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("Gameplay", BuildGameplay);
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent = null, bool ui = false)
    {
        // UI objects get a RectTransform from the start, which Rect then casts to.
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent);
            // Local position and rotation are zeroed after parenting so the child starts at its
            // parent's origin.
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
        }
        return g;
    }

    /// <summary>
    /// Each pair names a field of the new component and its value, applied in order once the
    /// component is added.
    /// </summary>
    static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        T c = g.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// Places a UI object by anchored position and size, 200 by 80 unless given; Label, MakeButton
    /// and MakeToggle all build on it.
    /// </summary>
    static RectTransform Rect(string name, Transform parent, float x, float y, float w = 200, float h = 80)
    {
        var r = (RectTransform)Obj(name, parent, true).transform;
        r.anchoredPosition = new Vector2(x, y);
        r.sizeDelta = new Vector2(w, h);
        return r;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        Text t = Rect(name, parent, x, y).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, Action onClick, float x = 0, float y = 0)
    {
        var b = Rect(name, parent, x, y).gameObject.AddComponent<SoundButton>();
        b.onClick.AddListener(() => onClick());
        return b;
    }

    static Toggle MakeToggle(string name, Transform parent, Action<bool> onChange, float x = 0, float y = 0)
    {
        var t = Rect(name, parent, x, y).gameObject.AddComponent<SoundToggle>();
        t.onValueChanged.AddListener(v => onChange(v));
        return t;
    }

    /// <summary>
    /// Every mesh carries white vertex colours, 16 unless given, since item colour groups and
    /// Game.Screen read colours by vertex index; trim meshes get 20.
    /// </summary>
    static Mesh WhiteMesh(string name, int vertices = 16) =>
        new Mesh { name = name, colors = Enumerable.Repeat(Color.white, vertices).ToArray() };

    static Animator Animate(GameObject g, RuntimeAnimatorController controller)
    {
        var a = g.AddComponent<Animator>();
        a.runtimeAnimatorController = controller;
        return a;
    }

    // ---- items ----

    public static Item[] Items;
    /// <summary>
    /// One controller shared by every character's IK animator and copied as the base of each
    /// weapon's reload controller.
    /// </summary>
    static RuntimeAnimatorController ikController;

    /// <summary>
    /// Makes an item prefab with a white mesh and, when trim is set, a child trim mesh of 20
    /// vertices; every item gets the same shop position, and type is set only when given.
    /// </summary>
    static T MakeItem<T>(string name, int price, bool free, object type, bool trim = false) where T : Item
    {
        GameObject g = Obj(name);
        Add<MeshFilter>(g, ("sharedMesh", WhiteMesh(name)));
        if (trim) Add<MeshFilter>(Obj(name + " Trim", g.transform), ("sharedMesh", WhiteMesh(name + " Trim", 20)));
        T item = Add<T>(g, ("itemName", name), ("price", price), ("availableFromScratch", free),
            ("shopPosition", new Vector3(0, 1, 2)));
        if (type != null) Host.Set(item, "type", type);
        return item;
    }

    static T MakeWeapon<T>(string name, int price, bool free, bool auto, float fireRate, int magazine, int max,
        int killReward, int damage, float recoil, float reloadLength) where T : WeaponItem
    {
        // A weapon is an item of type GUN with a line renderer, a muzzle ahead of it, a magazine
        // child, particle systems for flash and sleeve, two sounds and the numeric stats, all set
        // by field name.
        T w = MakeItem<T>(name, price, free, AttachableItemType.GUN);
        GameObject g = w.gameObject;
        g.AddComponent<LineRenderer>();
        var muzzle = Obj("Muzzle", g.transform).transform;
        muzzle.localPosition = new Vector3(0, 0.1f, 0.6f);
        var mag = Obj("Magazine", g.transform);
        Add<MeshFilter>(mag, ("sharedMesh", WhiteMesh(name + " Magazine")));
        // The override copies ikController's clips, so the Reload clip added here belongs to this
        // weapon alone; for the Rifle's 1.5 s, OnStartReload fires at 0, OnAttachMagazineToHand at
        // 0.45 s, OnAttachMagazineToWeapon at 1.05 s and OnEndAnimation at 1.5 s.
        var reload = new AnimatorOverrideController(ikController).Clip("Reload", reloadLength,
            (0f, "OnStartReload"), (reloadLength * 0.3f, "OnAttachMagazineToHand"),
            (reloadLength * 0.7f, "OnAttachMagazineToWeapon"), (reloadLength, "OnEndAnimation"));
        foreach (var (field, value) in new (string, object)[] {
            ("isAuto", auto), ("animationController", reload), ("muzzle", muzzle), ("magazine", mag.transform),
            ("muzzleFlash", Obj(name + " MuzzleFlash", g.transform).AddComponent<ParticleSystem>()),
            ("sleve", Obj(name + " Sleeve", g.transform).AddComponent<ParticleSystem>()),
            ("shotSound", new AudioClip(name + " shot")), ("reloadSound", new AudioClip(name + " reload")),
            ("recoil", recoil), ("fireRate", fireRate), ("magazineCapacity", magazine), ("maxBullets", max),
            ("killReward", killReward), ("damage", damage) })
            Host.Set(w, field, value);
        return w;
    }

    /// <summary>The item prefabs of each department; null is the empty choice.</summary>
    static Item[][] MakeItems()
    {
        // ikController must exist before the weapons below copy it; each call replaces it with a
        // new one.
        ikController = new RuntimeAnimatorController();
        // Each inner array is one shop department in tab order, and null is its empty choice; the
        // Rifle's arguments read price 0, free, automatic, fire rate 0.12, magazine 10, max 40,
        // kill reward 5, damage 40, recoil 0.3 and reload 1.5 s.
        Item[][] departments =
        {
            new Item[] { MakeWeapon<AdvancedWeapon>("Rifle", 0, true, true, 0.12f, 10, 40, 5, 40, 0.3f, 1.5f),
                         MakeWeapon<Shotgun>("Shotgun", 60, false, false, 0.6f, 4, 16, 8, 100, 0.7f, 1.0f) },
            new Item[] { MakeItem<AttachableItem>("Cap", 0, true, AttachableItemType.HEAD, true),
                         MakeItem<AttachableItem>("Cowboy Hat", 40, false, AttachableItemType.HEAD), null },
            new Item[] { MakeItem<AttachableItem>("Aviators", 30, false, AttachableItemType.GLASSES), null },
            new Item[] { MakeItem<AttachableItem>("Full Beard", 25, false, AttachableItemType.BEARD), null },
            new Item[] { MakeItem<AnimableItem>("Jeans", 0, true, AnimableItemType.PANTS),
                         MakeItem<AnimableItem>("Shorts", 20, false, AnimableItemType.PANTS) },
            new Item[] { MakeItem<AnimableItem>("T-Shirt", 0, true, AnimableItemType.SHIRT, true),
                         MakeItem<AnimableItem>("Plaid Shirt", 35, false, AnimableItemType.SHIRT, true) },
            new Item[] { MakeItem<AnimableItem>("Boots", 0, true, AnimableItemType.SHOES), null },
            new Item[] { MakeItem<AnimableItem>("Belt", 0, true, AnimableItemType.BELT), null },
        };
        // The 17 entries lose their 5 nulls, leaving 12 items, each then registered as a prefab.
        Items = departments.SelectMany(d => d).Where(i => i != null).ToArray();
        foreach (Item i in Items) Host.Prefab(i.gameObject);
        return departments;
    }

    /// <summary>
    /// Finds an item by Name; First throws when none matches, so every name MakeCharacter asks for
    /// must be made above.
    /// </summary>
    static Item Prefab(string name) => Items.First(i => i.Name == name);

    static void MakeItemHolder() => Add<ItemHolder>(Obj("ItemHolder"), ("allItemsPrefabs", Items));

    /// <summary>The character: Buyer with eight slots and default items, Animator, IKController.</summary>
    static Buyer MakeCharacter(Vector3 position, float yaw)
    {
        GameObject c = Obj("Character");
        c.transform.position = position;
        c.transform.eulerAngles = new Vector3(0, yaw, 0);
        // The pose turns Spine about x from 0 at xAngle 0 to -65 degrees at xAngle 1, so xAngle
        // 0.5 gives -32.5.
        Animate(c, new RuntimeAnimatorController().Pose("xAngle", "Spine", Vector3.zero, new Vector3(-65, 0, 0)));
        Transform spine = Obj("Spine", c.transform).transform;
        spine.localPosition = new Vector3(0, 1.2f, 0);
        // Each Bone call makes a new child of the spine at its origin, the two IK targets below
        // included.
        Transform Bone(string name) => Obj(name, spine).transform;
        Transform head = Bone("Head"), face = Bone("Face"), jaw = Bone("Jaw"), hand = Bone("RightHand"), leftHand = Bone("LeftHand");

        // The IK animator sits on its own child together with IK_AnimationCallbacks, since
        // animator events reach the behaviours on the animator's own object, and it plays the
        // shared ikController.
        GameObject ik = Obj("IK", c.transform);
        Animator ikAnimator = Animate(ik, ikController);
        var callbacks = Add<IK_AnimationCallbacks>(ik, ("magazineHand", leftHand));
        var ikController2 = Add<IKController>(c, ("LH_IK", Bone("LH_IK")), ("RH_IK", Bone("RH_IK")),
            ("IK_Animator", ikAnimator), ("animationCallbacks", callbacks));

        // Each skinned slot gets its own SkinnedMeshRenderer child; a null item name leaves the
        // slot empty.
        AnimableSlot Skin(string name, string item)
        {
            var slot = new AnimableSlot();
            Host.Set(slot, "skinnedMeshRenderer", Obj(name, c.transform).AddComponent<SkinnedMeshRenderer>());
            Host.Set(slot, "item", item == null ? null : Prefab(item));
            return slot;
        }
        // Attached slots are created by type and bound to a bone, with the same rule for a null
        // item.
        T Attach<T>(Transform bone, string item) where T : new()
        {
            var slot = new T();
            Host.Set(slot, "bone", bone);
            Host.Set(slot, "item", item == null ? null : Prefab(item));
            return slot;
        }
        // The starting outfit is Jeans, T-Shirt, Boots, Belt, Cap and Rifle, all free items, with
        // beard and glasses empty.
        return Add<Buyer>(c, ("pants", Skin("PantsMesh", "Jeans")), ("shirt", Skin("ShirtMesh", "T-Shirt")),
            ("shoes", Skin("ShoesMesh", "Boots")), ("belt", Skin("BeltMesh", "Belt")),
            ("head", Attach<AttachableSlot>(head, "Cap")), ("beard", Attach<AttachableSlot>(jaw, null)),
            ("glasses", Attach<AttachableSlot>(face, null)), ("weaponSlot", Attach<WeaponSlot>(hand, "Rifle")),
            ("IK_Controller", ikController2));
    }

    /// <summary>
    /// The start clip is a 1 s FadeOut whose callback runs at its end; FadeIn plays only when
    /// triggered and calls its callback after fadeIn seconds.
    /// </summary>
    static RuntimeAnimatorController FaderController(float fadeIn) => new RuntimeAnimatorController()
        .StartClip("FadeOut", 1f, (1f, "AnimaionCallbackOnFadeOutDone"))
        .Clip("FadeIn", fadeIn, (fadeIn, "AnimationCallbackOnFadeInDone"));

    static void MakeFader(Transform canvas)
    {
        // A full-screen black image over the 1920 by 1080 canvas that fades out as the scene
        // starts; its fade-in lasts 1.5 s.
        GameObject f = Rect("Fader", canvas, 0, 0, 1920, 1080).gameObject;
        f.AddComponent<Image>().color = new Color(0, 0, 0);
        Animate(f, FaderController(1.5f));
        Add<Fader>(f, ("fadeOutOnStartScene", true));
    }

    static void MakeExitView(Transform canvas)
    {
        GameObject e = Rect("ExitView", canvas, 0, 0, 800, 400).gameObject;
        var view = e.AddComponent<ExitView>();
        Label("ExitQuestion", e.transform, "Quit the game?", 0, 100);
        MakeButton("Yes", e.transform, view.YesButtonListener, -150, -100);
        MakeButton("No", e.transform, view.Close, 150, -100);
    }

    /// <summary>
    /// The UI sound manager gets an AudioSource on the same object.
    /// </summary>
    static void MakeAudioUI() => Add<AudioUI_Manager>(Obj("AudioUI"), ("buttonPressSound", new AudioClip("button press")),
        ("toggleClickSound", new AudioClip("toggle click"))).gameObject.AddComponent<AudioSource>();

    // ---- Menu ----

    static void BuildMenu()
    {
        // Each department wraps one item array, nulls included; MakeItems also fills Items, which
        // the item holder and character below need.
        Department[] departments = MakeItems().Select(items =>
        {
            var d = new Department();
            Host.Set(d, "prefabsItems", items);
            return d;
        }).ToArray();

        // The camera at z -3 faces the character that stands at the origin turned by yaw 180.
        Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 1, -3);
        Transform canvas = Obj("Canvas", null, true).transform;
        MakeFader(canvas);

        Add<StatisticManager>(Obj("StatisticManager"));
        Add<AdManager>(Obj("AdManager"));
        MakeItemHolder();
        Buyer buyer = MakeCharacter(Vector3.zero, 180);
        MakeAudioUI();

        Add<DynamicColorsManager>(Obj("ColorsManager"), ("menuColor", new Color(0.2f, 0.5f, 0.9f)),
            ("fontColor", new Color(1, 0.9f, 0.3f)));
        Add<DynamicMenuColor>(Rect("Background", canvas, 0, 0, 1920, 1080).gameObject.AddComponent<Image>().gameObject, ("value", 0.8f));
        Add<DynamicFontColor>(Label("Title", canvas, "Menu", 0, 450).gameObject, ("value", 0.5f));

        GameObject shopObject = Rect("ShopView", canvas, 0, 0, 1920, 1080).gameObject;
        // The shop view object is made before Menu so that Menu can be given it.
        var menu = Add<Menu>(Obj("Menu", canvas, true), ("shopView", shopObject));
        MakeButton("Play", canvas, menu.OnPlayButtonListener, 0, 100);
        MakeButton("Shop", canvas, menu.OnShopButtonListener, 0, 0);
        MakeButton("Quit", canvas, menu.OnQuitButtonListener, 0, -100);
        Text cash = Label("Cash", canvas, "0", 800, 480);
        MakeExitView(canvas);

        GameObject stats = Rect("StatisticView", canvas, 0, 0, 900, 700).gameObject;
        var statsView = stats.AddComponent<StatisticView>();
        // Labels are named by capitalising the field, so shots gives Shots; minutes and seconds
        // share the row at -100, with seconds 100 to the right.
        foreach (var (field, y) in new[] { ("shots", 250), ("hits", 180), ("accuracy", 110), ("kills", 40), ("earned", -30), ("minutes", -100), ("seconds", -100) })
            Host.Set(statsView, field, Label(char.ToUpper(field[0]) + field.Substring(1), stats.transform, "0", field == "seconds" ? 100 : 0, y));
        MakeButton("Continue", stats.transform, statsView.OnContinueButtonListener, 0, -250);

        GameObject rate = Rect("RateAppView", canvas, 0, 0, 800, 400).gameObject;
        var rateView = Add<RateAppView>(rate, ("showAfterGames", 2));
        Label("RateQuestion", rate.transform, "Enjoying the game? Rate it!", 0, 100);
        MakeButton("Rate", rate.transform, rateView.OnRateAppButtonListener, -150, -100);
        MakeButton("NotNow", rate.transform, rateView.OnNotRateButtonListener, 150, -100);

        // The shop: department tabs, the item view, colours and weapon stats.
        string[] tabNames = { "Weapons", "Hats", "Glasses", "Beards", "Pants", "Shirts", "Shoes", "Belts" };
        Shop shop = null;
        // Tabs run along the top from x -840 in steps of 240, so the eighth sits at 840; the
        // listener reads shop only when a tab changes, after it is assigned on the next line, and
        // i is each tab's own index.
        Toggle[] tabs = tabNames.Select((n, i) => MakeToggle(n, shopObject.transform, _ => shop.OnChangeTabListener(i), -840 + i * 240, 480)).ToArray();
        shop = Add<Shop>(shopObject, ("tabs", tabs), ("departments", departments), ("buyer", buyer), ("cashText", cash));

        GameObject view = Rect("ViewTab", shopObject.transform, 0, -300, 1200, 300).gameObject;
        var viewTab = view.AddComponent<ViewTab>();
        Host.Set(viewTab, "itemName", Label("ItemName", view.transform, "", 0, 100));
        Host.Set(viewTab, "itemPrice", Label("ItemPrice", view.transform, "", 0, 40));
        // Prev passes true and Next passes false to the same listener.
        MakeButton("Prev", view.transform, () => viewTab.ButtonListener(true), -400, 0);
        MakeButton("Next", view.transform, () => viewTab.ButtonListener(false), 400, 0);
        Button buySet = MakeButton("BuySet", view.transform, viewTab.BuyButtonListener, 0, -80);
        Host.Set(viewTab, "buySetButton", buySet);
        Host.Set(viewTab, "buySetButtonText", Label("BuySetText", buySet.transform));

        GameObject colorsObject = Rect("ColorsTab", shopObject.transform, -700, 0, 400, 600).gameObject;
        ColorsTab colorsTab = null;
        // Four colour tabs get toggles at y 250, 160, 70 and -20; each tab is held as object so
        // the fields Host.Set writes land on this same instance even if ColorTab is a value type,
        // and the cast returns it.
        ColorTab[] colorTabArray = Enumerable.Range(0, 4).Select(i =>
        {
            object tab = new ColorTab();
            Toggle t = MakeToggle("Color" + (i + 1), colorsObject.transform, _ => colorsTab.ToggleListener(i), 0, 250 - i * 90);
            Host.Set(tab, "toggle", t);
            Host.Set(tab, "colorImage", Rect("Swatch" + (i + 1), t.transform, 60, 0, 40, 40).gameObject.AddComponent<Image>());
            return (ColorTab)tab;
        }).ToArray();

        // The picker starts hidden, and its wheel is a blank 256 by 256 sprite.
        GameObject pickerObject = Rect("ColorPicker", colorsObject.transform, 0, -150, 400, 300).gameObject;
        pickerObject.SetActive(false);
        RectTransform wheel = Rect("Wheel", pickerObject.transform, -50, 0, 256, 256);
        Image wheelImage = wheel.gameObject.AddComponent<Image>();
        wheelImage.sprite = new Sprite(new Texture2D(256, 256));
        var picker = Add<Picker>(wheel.gameObject, ("offset", 1f), ("joystick", Rect("PickerKnob", wheel, 0, 0, 20, 20)));
        RectTransform sliderRect = Rect("Brightness", pickerObject.transform, 150, 0, 40, 256);
        // global:: picks the Slider declared in the global namespace over one from the imported
        // UnityEngine.UI.
        var valueSlider = Add<global::Slider>(sliderRect.gameObject, ("offset", 10f), ("joystick", Rect("SliderKnob", sliderRect, 0, 0, 40, 20)));
        Add<ColorPicker>(pickerObject, ("wheelImage", wheelImage), ("picker", picker), ("valueSlider", valueSlider));
        // The reset listener reads colorsTab only when clicked, after Add has returned and
        // assigned it.
        colorsTab = Add<ColorsTab>(colorsObject, ("colorTabs", colorTabArray),
            ("resetButton", MakeButton("Reset", colorsObject.transform, () => colorsTab.ResetButtonListener(), 0, -250)),
            ("colorPicker", pickerObject.GetComponent<ColorPicker>()));

        GameObject info = Rect("WeaponInfo", shopObject.transform, 700, 0, 400, 600).gameObject;
        var infoTab = info.AddComponent<WeaponInfoTab>();
        int row = 0;
        // Six stat labels stack downward from y 200 in steps of 80, ending at -200.
        foreach (string field in new[] { "recoil", "fireRate", "magazineCapacity", "maxBullets", "killReward", "damage" })
            Host.Set(infoTab, field, Label(char.ToUpper(field[0]) + field.Substring(1), info.transform, "", 0, 200 - 80 * row++));
    }

    // ---- Gameplay ----

    static void BuildGameplay()
    {
        // Gameplay makes its own item prefabs; only Items and ikController are used here, not the
        // departments.
        MakeItems();
        // The camera sits at z 10 turned 180 degrees to look toward negative z, with orthographic
        // size 3, and its Shake clip raises no events.
        GameObject cam = Obj("Main Camera");
        cam.transform.position = new Vector3(0, 0, 10);
        cam.transform.eulerAngles = new Vector3(0, 180, 0);
        cam.AddComponent<Camera>().orthographicSize = 3;
        Animate(cam, new RuntimeAnimatorController().Clip("Shake", 0.3f));
        Add<CameraAnimation>(cam);
        Add<Fog>(cam, ("material", new Material("FogMaterial")));

        Transform canvas = Obj("Canvas", null, true).transform;
        MakeFader(canvas);
        MakeExitView(canvas);
        MakeItemHolder();
        MakeAudioUI();
        Buyer buyer = MakeCharacter(new Vector3(2, -2.8f, 4), 180);
        Add<Session>(Obj("Session"), ("buyer", buyer));

        // Each bird is a prefab facing yaw 270 with three particle systems; simple birds get
        // health 100, reward 10, speed 0.8 and size 0.06, advanced ones 150, 20, 1.1 and 0.05.
        Bird MakeBird(string name, int health, int reward, float speed, float size)
        {
            GameObject b = Obj(name);
            b.transform.eulerAngles = new Vector3(0, 270, 0);
            b.AddComponent<Animator>();
            ParticleSystem Particles(string n) => Obj(name + " " + n, b.transform).AddComponent<ParticleSystem>();
            Bird bird = Add<Bird>(b, ("health", health), ("killReward", reward), ("birdSize", new Vector2(size, size)),
                ("amplitude", 20f), ("waveSpeed", 1f), ("flighSpeed", speed), ("wavesFrequency", 2f), ("wavesAmplitude", 0.4f),
                ("rotationSpeed", 0.6f), ("wound", Particles("wound")), ("woundBeforeDeath", Particles("wound before death")),
                ("death", Particles("death")));
            Host.Prefab(b);
            return bird;
        }
        GameObject birds = Obj("Birds");
        birds.transform.position = new Vector3(6, 0.8f, -1);
        Add<BirdsController>(birds, ("simpleBirdPrefab", MakeBird("SimpleBird", 100, 10, 0.8f, 0.06f)),
            ("advancedBirdPrefab", MakeBird("AdvancedBird", 150, 20, 1.1f, 0.05f)), ("spawnRange", 1.2f),
            ("diffucultSpeed", 120f), ("startSpawnAfter", 4f), ("minSpawnAfter", 1.5f));

        // Each pickup is a prefab 0.07 by 0.07 in size with one particle system and its own pickup
        // sound.
        Bonuce MakeBonus(string name)
        {
            GameObject g = Obj(name);
            var particles = new[] { Obj(name + " particles", g.transform).AddComponent<ParticleSystem>() };
            Bonuce bonus = Add<Bonuce>(g, ("dimensions", new Vector2(0.07f, 0.07f)), ("particles", particles),
                ("onHitSound", new AudioClip(name + " pickup")));
            Host.Prefab(g);
            return bonus;
        }
        GameObject dropper = Obj("Bonuses");
        dropper.transform.position = new Vector3(0, 3.3f, -1);
        Add<BonucesDropper>(dropper, ("ammoBoxPrefab", MakeBonus("AmmoBox")), ("livePrefab", MakeBonus("Life")),
            ("fallSpeed", 0.4f), ("angularSpeed", 90f));

        RectTransform crosshair = Rect("Crosshair", canvas, 0, 0, 60, 60);
        Vector2[] directions = { new Vector2(0, 1), new Vector2(0, -1), new Vector2(1, 0), new Vector2(-1, 0) };
        // The four crosshair parts are 8 by 8 squares set 20 units up, down, right and left of the
        // centre, each given its direction.
        CrosshairPart[] parts = directions.Select((d, i) =>
        {
            var part = new CrosshairPart();
            Host.Set(part, "rect", Rect("CrosshairPart" + i, crosshair, d.x * 20, d.y * 20, 8, 8));
            Host.Set(part, "direction", d);
            return part;
        }).ToArray();
        Add<Crosshair>(crosshair.gameObject, ("parts", parts), ("resetSpeed", 30f), ("shotPower", 6f), ("maxSize", 24f));

        GameObject panel = Rect("DragPanel", canvas, 0, 0, 1920, 1080).gameObject;
        UI_Input input = panel.AddComponent<UI_Input>();
        // Aim passes its on or off state to UI_Input; Shot has both a Button and an EventTrigger,
        // so press and release reach UI_Input separately, as the down and up commands drive them.
        Toggle aim = MakeToggle("Aim", canvas, v => input.OnAimButtonListener(v), 800, -200);
        Image aimImage = aim.gameObject.AddComponent<Image>();
        aimImage.color = new Color(0.6f, 0.6f, 0.6f);
        GameObject shot = Rect("Shot", canvas, 800, -400, 160, 160).gameObject;
        Button shotButton = shot.AddComponent<Button>();
        var trigger = shot.AddComponent<EventTrigger>();
        trigger.pointerDown.AddListener(input.OnShotDownButtonListener);
        trigger.pointerUp.AddListener(input.OnShotUpButtonListener);
        Button reload = MakeButton("Reload", canvas, input.OnReloadButtonListener, 600, -400);
        foreach (var (field, value) in new (string, object)[] { ("aimImage", aimImage), ("shotButton", shotButton),
            ("reloadButton", reload), ("reloadButtonImage", reload.gameObject.AddComponent<Image>()),
            ("reloadButtonUnactiveColor", new Color(0.4f, 0.4f, 0.4f)) })
            Host.Set(input, field, value);

        GameObject hud = Rect("HUD", canvas, 0, 0, 1920, 1080).gameObject;
        // All HUD clips last 0.5 s; OnKill, AddLives and DecreaseLives call their score or lives
        // callback halfway, at 0.25 s, and AddAmmo calls nothing.
        Animate(hud, new RuntimeAnimatorController()
            .Clip("OnKill", 0.5f, (0.25f, "AnimationCallbackOnChangeScore"))
            .Clip("AddLives", 0.5f, (0.25f, "AnimationCallbackOnChangeLives"))
            .Clip("DecreaseLives", 0.5f, (0.25f, "AnimationCallbackOnChangeLives"))
            .Clip("AddAmmo", 0.5f));
        Transform h = hud.transform;
        // Labels sit near the top and bottom edges of the canvas; the bar is the object named
        // MagazineBar, whose x scale Game.Screen prints.
        Add<HUD>(hud, ("killsText", Label("Kills", h, "0", -800, 480)),
            ("minutes", Label("Minutes", h, "0", 0, 480)), ("minutesZero", Label("MinutesZero", h, "0", -30, 480).gameObject),
            ("seconds", Label("Seconds", h, "0", 80, 480)), ("secondsZero", Label("SecondsZero", h, "0", 50, 480).gameObject),
            ("magazineBullets", Label("Magazine", h, "", 700, -480)), ("totallBullets", Label("Reserve", h, "", 800, -480)),
            ("ammoBonuceText", Label("AmmoBonus", h)), ("ammoBonuceRect", Rect("AmmoNotice", h, 0, 0)),
            ("bar", Rect("MagazineBar", h, 700, -520, 200, 10)),
            ("killBonuceText", Label("KillBonus", h)), ("killBonuceParentRect", Rect("KillNotice", h, 0, 0)),
            ("livesText", Label("Lives", h, "", -800, 400)), ("livesNotification", Rect("LivesNotice", h, 0, 0)));

        Add<AudioGameManager>(Obj("AudioGame"), ("hitSound", new AudioClip("bird hit")), ("killSound", new AudioClip("bird kill")))
            .gameObject.AddComponent<AudioSource>();

        GameObject clouds = Obj("Clouds");
        clouds.transform.position = new Vector3(7, 2, -3);
        clouds.transform.eulerAngles = new Vector3(0, 270, 0);
        Transform[] cloudPrefabs = { Host.Prefab(Obj("Cloud1")).transform, Host.Prefab(Obj("Cloud2")).transform };
        Add<CloudsGenerator>(clouds, ("cloudsPrefabs", cloudPrefabs), ("zSpawnRange", 1f), ("ySpawnRange", 0.8f),
            ("sqrMagnitude", 196f), ("speed", 0.3f), ("frequency", 8f), ("randomness", 2f), ("spawnOnStart", 2));

        GameObject map = Obj("Map");
        Add<MapAnimation>(map, ("windmill", Obj("Windmill", map.transform).transform), ("windmillSpeed", 30f));
        Add<_Dbug>(Obj("Spinner"));
    }
}
