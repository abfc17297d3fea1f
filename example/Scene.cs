// The start's scene: the engine's part of the game. It makes the scene's objects, fills the references Unity would fill
// from the scene (blank placeholders where the scene holds art or an object the code only touches), and plays the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Scene
{
    private static readonly Type[] Kit =
    {
        typeof(Animator), typeof(AudioSource), typeof(SpriteRenderer), typeof(Image), typeof(BoxCollider2D), typeof(ParticleSystem), typeof(Rigidbody2D)
    };

    private static readonly Type[] OwnKitFields = { typeof(Animator), typeof(AudioSource), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(ParticleSystem), typeof(BoxCollider2D), typeof(Collider2D) };

    /// <summary>References only some prefabs hold (a hero's cart, a monster's shield): the code checks them, and the scene leaves them empty.</summary>
    private static readonly string[] Optional =
    {
        "CharacterController.IronSteam", "CharacterController.Confetti", "CharacterController.NestBoxBird", "CharacterController.Cart",
        "CharacterController.Soldier", "CharacterController.DarkKnight", "Monster.TnT", "Monster.Shield", "Monster.AxeWeapon", "Monster.ClubWeapon",
        "GameController.LevelBlock_Tutorial", "LevelController.IntroBlock"
    };

    private readonly Dictionary<Type, Component> _sceneObjects = new Dictionary<Type, Component>();
    private readonly Dictionary<Type, Component> _placeholders = new Dictionary<Type, Component>();
    private readonly Dictionary<GameObject, int> _generation = new Dictionary<GameObject, int>();
    private GameObject _prefabs;

    /// <summary>Makes a fresh scene as Unity loads one: every object and reference first, then Awake and OnEnable.</summary>
    public static Scene Load()
    {
        Engine.Reset();
        var scene = new Scene();
        Engine.LoadScene(scene.Build);
        return scene;
    }

    /// <summary>A game object with the components the code asks of scene objects (animator, audio, renderer...).</summary>
    private static GameObject Placeholder(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (var type in Kit) go.AddComponent(type);
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        return go;
    }

    /// <summary>A body that moves by its velocity but doesn't fall: with no collision detection there is no ground to stand on.</summary>
    private static void Float(Component body)
    {
        var rigidbody = body.GetComponent<Rigidbody2D>();
        rigidbody.isKinematic = false;
        rigidbody.gravityScale = 0f;
    }

    /// <summary>A scene object holding T, its references filled.</summary>
    private T Add<T>(string name = null, Transform parent = null) where T : Component
    {
        var component = Placeholder(name ?? typeof(T).Name, parent).AddComponent<T>();
        _sceneObjects[typeof(T)] = component;
        return component;
    }

    /// <summary>A prefab holding T: an active object under an inactive holder, as Unity keeps prefabs out of the scene.</summary>
    private T Prefab<T>(string name) where T : Component
    {
        var component = Placeholder(name, _prefabs.transform).AddComponent<T>();
        Resources.Register(name, component.gameObject);
        return component;
    }

    private static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>Fills every reference the scene leaves empty, as Unity's serializer would: strings empty, lists empty, objects placeholders.</summary>
    private void FillAll()
    {
        var done = new HashSet<Component>();
        List<MonoBehaviour> next;
        while ((next = Resources.FindObjectsOfTypeAll<MonoBehaviour>().Where(c => done.Add(c)).ToList()).Count > 0)
            foreach (var c in next) Fill(c, c.transform, 0);
    }

    private void Fill(object target, Transform owner, int depth)
    {
        for (var t = target.GetType(); t != null && t.Assembly == typeof(GameController).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                    && !Optional.Contains(t.Name + "." + f.Name)
                    && !typeof(Delegate).IsAssignableFrom(f.FieldType) && IsEmpty(f.GetValue(target)))
                    f.SetValue(target, Value(f.FieldType, f.Name, owner, depth));
    }

    private static bool IsEmpty(object value)
    {
        return value == null || value is UnityEngine.Object o && !o;
    }

    private object Value(Type type, string name, Transform owner, int depth)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            if (!type.IsDefined(typeof(SerializableAttribute)) || type.IsAbstract || type.IsInterface || depth > 5) return null;
            var value = Activator.CreateInstance(type, true);
            Fill(value, owner, depth + 1);
            return value;
        }
        if (type.IsAbstract || type == typeof(UnityEngine.Object)) return null;
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return Load(type, type.Name);
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return Load(type, name);
        // The object's own animator, audio source, body... (_windowAnimator, _audioSource); a named one (_logoAnimator) is a child's.
        if (OwnKitFields.Contains(type) && Regex.IsMatch(name, "^_?(window|showHide)?(animator|anim|audioSource|rigidbody2D|renderer|spriteRenderer|particles|collider)$", RegexOptions.IgnoreCase))
            return owner.gameObject.GetComponent(type);
        if (type == typeof(GameObject) || type.Assembly != typeof(GameController).Assembly)
        {
            // A field named after a scene object (UIController.SettingsWindow) is that object; other objects are the owner's children.
            var holder = _sceneObjects.Values.FirstOrDefault(o => string.Equals(o.GetType().Name, name.TrimStart('_'), StringComparison.OrdinalIgnoreCase))?.gameObject;
            if (holder == null)
            {
                holder = Placeholder(name, owner);
                if (IsWindow(name)) holder.SetActive(false);
            }
            if (type == typeof(GameObject)) return holder;
            return holder.GetComponent(type) ?? holder.AddComponent(type);
        }
        if (_sceneObjects.TryGetValue(type, out var known)) return known;
        // A label or button of the game's own (TextLocalizator, ButtonComponent) is the owner's child; a bigger part is one
        // placeholder a type, kept with the prefabs, as is any field named as a prefab or template.
        var lower = name.ToLowerInvariant();
        if (IsLeaf(type) && !lower.Contains("pref") && !lower.Contains("template"))
        {
            var leaf = Placeholder(name, owner);
            if (IsWindow(name)) leaf.SetActive(false);
            return leaf.AddComponent(type);
        }
        // Each field its own (a runtime instance such as GameController.TowerChest may be destroyed), up to two steps from
        // the scene's objects; further down, one a type, so that references between types end.
        _generation.TryGetValue(owner.gameObject, out var generation);
        if (generation >= 2 && _placeholders.TryGetValue(type, out known)) return known;
        var prefab = Placeholder(generation >= 2 ? type.Name : name, _prefabs.transform).AddComponent(type);
        _generation[prefab.gameObject] = generation + 1;
        if (generation >= 2) _placeholders[type] = prefab;
        return prefab;
    }

    /// <summary>A button of the game's own whose Button is on its object, so that `click NAME` presses it.</summary>
    private static T Clickable<T>(string name, Transform parent) where T : ButtonComponent
    {
        var go = Placeholder(name, parent);
        var button = go.AddComponent<T>();
        Set(button, "_button", go.AddComponent<Button>());
        return button;
    }

    /// <summary>A reward's settings: its resource, the amounts it ranges over by step, and how much one flying element carries.</summary>
    private static Assets.Scripts.Services.RewardInformation Reward(Assets.Scripts.ResourceType type, int min, int max, int step, int elementCapacity)
    {
        var reward = new Assets.Scripts.Services.RewardInformation();
        Set(reward, "_resourceType", type);
        Set(reward, "_minAmount", min);
        Set(reward, "_maxAmount", max);
        Set(reward, "_step", step);
        Set(reward, "_elementCapacity", elementCapacity);
        return reward;
    }

    private static bool IsLeaf(Type type)
    {
        for (var t = type; t != null && t.Assembly == typeof(GameController).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                var element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                if (typeof(MonoBehaviour).IsAssignableFrom(element) && element.Assembly == typeof(GameController).Assembly) return false;
            }
        return true;
    }

    private static UnityEngine.Object Load(Type type, string path)
    {
        return (UnityEngine.Object)typeof(Resources).GetMethod("Load", 1, new[] { typeof(string) }).MakeGenericMethod(type).Invoke(null, new object[] { path });
    }

    // The player's input

    /// <summary>Runs one command of the player's input; false on quit.</summary>
    public bool Run(string line)
    {
        var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "tap":
                // tap NAME lands on that UI object, which the raycaster reports as its hit.
                var target = parts.Length > 1 ? Present(parts[1]) : null;
                if (parts.Length > 1 && target == null) break;
                Input.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f), target);
                Engine.Step(Engine.FrameTime);
                break;
            case "wait":
                Engine.Advance(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Engine.Step(Engine.FrameTime, () =>
                {
                    if (Present(parts[1]) is GameObject clicked) Click(clicked);
                });
                break;
            case "call":
                Engine.Step(Engine.FrameTime, () => Call(parts[1], parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : null));
                break;
            case "collide":
            case "trigger":
                Engine.Step(Engine.FrameTime, () =>
                {
                    if (Present(parts[1]) is GameObject a && Present(parts[2]) is GameObject b) Contact(a, b, parts[0] == "trigger");
                });
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    /// <summary>The active object of that name; NAME#N is the N-th of several (the copies of one prefab share a name).</summary>
    public static GameObject Find(string name)
    {
        return Lookup(name) ?? throw new ArgumentException("No active object named " + name);
    }

    /// <summary>The active object of that name, or null after saying that none is (a mistyped name), as `call` says a refusal.</summary>
    private static GameObject Present(string name)
    {
        var found = Lookup(name);
        if (found == null) Console.WriteLine("No active object named " + name);
        return found;
    }

    private static GameObject Lookup(string name)
    {
        var hash = name.LastIndexOf('#');
        var nth = hash > 0 ? int.Parse(name.Substring(hash + 1)) : 1;
        if (hash > 0) name = name.Substring(0, hash);
        return Resources.FindObjectsOfTypeAll<GameObject>().Where(go => go.activeInHierarchy && Named(go, name)).Skip(nth - 1).FirstOrDefault();
    }

    /// <summary>The object's name or the end of its path; a space may be typed as _ (Red_Dragon(Clone)).</summary>
    private static bool Named(GameObject go, string name)
    {
        name = name.Replace(' ', '_');
        return go.name.Replace(' ', '_') == name || name.Contains('/') && ("/" + PathOf(go.transform)).Replace(' ', '_').EndsWith("/" + name);
    }

    public static void Click(GameObject go)
    {
        var button = go.GetComponent<Button>();
        if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
        foreach (var handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData(null));
    }

    /// <summary>
    /// What the scene's buttons that the start doesn't make are wired to, and the banner, window or screen each button sits on:
    /// `call` reaches these alone, while that object is shown. The objects the start makes are pressed with `click` and met
    /// with `trigger` or `collide`.
    /// </summary>
    private static readonly Dictionary<string, string> Wiring = new Dictionary<string, string>
    {
        // The old UI: the armor window's close, the game-over banners and menu, the king's chest window, the age request.
        { "UIController.CloseArmor", "ArmorWindow" }, { "UIController.BuyArmorGo", "BuySkinLine" }, { "UIController.BuyPiggy", "BuyPiggyBankLine" },
        { "UIController.StartTestDrive", "TestDriveWindow" }, { "UIController.HidePurchaseWindow", "PurchaseWindow" },
        { "UIController.ShowKingsChestWindow", "KingsRewardLine" }, { "UIController.OpenKingChest", "UIController/KingsChestWindow" },
        { "UIController.HideKingsChestWindow", "UIController/KingsChestWindow" }, { "UIController.HideAgeRequest", "AgeRequestWindow" },
        { "UIController.ShowSettings", "SettingsButton" }, { "Leaderboard.Show", "LeaderboardsButton" }, { "GameController.Share", "ShareBotButton" },
        { "GameController.ShareMedia", "NewHighscoreWindow" },
        // The newer screens: the game over's central buttons, the shop's king's reminder, revive and hearts, the shortage screen.
        { "ShopController.ShowShop", "_centralButtonsContainer" }, { "SharingManager.TakeAndShareScreenshot", "_centralButtonsContainer" },
        { "KingsChestWindow.ShowReminderBlock", "shopScreen" }, { "ReviveOffer.YesButtonOnClick", "ReviveOffer" },
        { "ReviveOffer.NoButtonOnClick", "ReviveOffer" }, { "HeartsPanel.Revive", "ReviveOffer" }, { "BuyHeartsConfirmationWindow.Buy", "BuyHeartsConfirmationWindow" },
        { "BuyHeartsConfirmationWindow.Close", "BuyHeartsConfirmationWindow" }, { "NotEnoughCrownsScreen.Hide", "NotEnoughCrownsScreen/screen" }
    };

    /// <summary>What a button wired in the scene does: calls that public method on the scene's component of that type.</summary>
    private static void Call(string target, string argument)
    {
        if (!Wiring.TryGetValue(target, out var owner))
        {
            Console.WriteLine("No button in the scene is wired to " + target);
            return;
        }
        if (!Resources.FindObjectsOfTypeAll<GameObject>().Any(go => Shown(go) && Named(go, owner)))
        {
            Console.WriteLine("The button wired to " + target + " is not on screen: " + owner + " is hidden");
            return;
        }
        var dot = target.LastIndexOf('.');
        var typeName = target.Substring(0, dot);
        var methodName = target.Substring(dot + 1);
        var component = Resources.FindObjectsOfTypeAll<MonoBehaviour>()
            .Where(c => c.GetType().Name == typeName)
            .OrderByDescending(c => c.gameObject.activeInHierarchy)
            .FirstOrDefault(c => c.transform.root.name != "Prefabs");
        if (component == null) throw new ArgumentException("No component " + typeName);
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .OrderBy(m => m.GetParameters().Length)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length >= (argument == null ? 0 : 1) && m.GetParameters().Skip(argument == null ? 0 : 1).All(p => p.IsOptional));
        if (method == null) throw new ArgumentException("No method " + target);
        // Optional parameters after the argument keep their defaults (Leaderboard.Show true).
        var args = (argument == null ? new object[0] : new[] { System.Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) })
            .Concat(method.GetParameters().Skip(argument == null ? 0 : 1).Select(p => Type.Missing)).ToArray();
        method.Invoke(method.IsStatic ? null : component, args);
    }

    /// <summary>A contact between two objects, delivered to both, as the physics engine would.</summary>
    public static void Contact(GameObject a, GameObject b, bool trigger)
    {
        foreach (var (self, other) in new[] { (a, b), (b, a) })
        {
            var behaviours = self.GetComponents<MonoBehaviour>();
            if (trigger)
            {
                var collider = other.GetComponent<Collider2D>() ?? other.AddComponent<BoxCollider2D>();
                foreach (var mb in behaviours) Engine.Call(mb, "OnTriggerEnter2D", collider);
                continue;
            }
            var d = self.transform.position - other.transform.position;
            var normal = Math.Abs(d.x) >= Math.Abs(d.y) ? new Vector2(Math.Sign(d.x) == 0 ? 1 : Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
            var collision = new Collision2D(other, new ContactPoint2D((self.transform.position + other.transform.position) / 2f, normal));
            foreach (var mb in behaviours) Engine.Call(mb, "OnCollisionEnter2D", collision);
            foreach (var mb in behaviours) Engine.Call(mb, "OnCollisionStay2D", collision);
        }
    }

    // The screen, in words

    private static readonly string[] HidingStates = { "Hide", "Disappear", "GoUp", "Rolldown" };

    /// <summary>Windows, screens, dialogs and the tutorials' blockers: what the scene keeps inactive until the code shows it.</summary>
    private static bool IsWindow(string name)
    {
        return new[] { "window", "screen", "dialog", "notifier", "offer", "blocker" }.Any(name.ToLowerInvariant().EndsWith);
    }

    private static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy || go.transform.root.name == "Prefabs") return false;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var state = t.GetComponent<Animator>()?.State;
            if (state != null && HidingStates.Any(state.Contains)) return false;
        }
        return true;
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The windows on screen and the texts they show.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        var shown = Resources.FindObjectsOfTypeAll<GameObject>().Where(Shown).ToList();
        // A window whose visible part is a child window (NotEnoughCrownsScreen/screen) shows as that child.
        // A window whose parts are all hidden (GameOverScreen between runs) is not on screen.
        var windows = shown.Where(go => IsWindow(go.name)
                                        && !Enumerable.Range(0, go.transform.childCount).Any(i => IsWindow(go.transform.GetChild(i).name))
                                        && (go.transform.childCount == 0 || Enumerable.Range(0, go.transform.childCount).Any(i => go.transform.GetChild(i).gameObject.activeSelf)));
        text.AppendLine("windows: " + string.Join(", ", windows.Select(go => PathOf(go.transform))));
        foreach (var label in shown.SelectMany(go => go.GetComponents<Component>()))
        {
            var value = (label as Text)?.text ?? (label as TMPro.TMP_Text)?.text ?? (label as TextMesh)?.text;
            if (!string.IsNullOrEmpty(value)) text.AppendLine("  " + PathOf(label.transform) + ": " + value.Replace("\n", " "));
        }
        return text.ToString();
    }
}
