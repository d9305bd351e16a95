// The start: does Unity's part and no more. It hands the engine stand-in the scene list, loads the first scene and
// runs frames; each time the frames settle it prints the screen (the active texts with their object paths). Then it
// reads typed lines, each naming a method of a behaviour of the open screen and its arguments (what a button wired in
// the scene or an animation's event would call) or a touch, does it, runs the frames and prints the screen again.
// End of input ends it.
//   dotnet run --project Game.csproj [-- --server DIR]
//   a line:  [PATH/][Behaviour.]Method [argument ...]   e.g.  ManagerClick   or   MenusButtonBehaviour.ManagerClick
//            or  QuestSceneBehaviour/QuestInfoBehaviour[2]/QuestInfoBehaviour.OnRedimeClicked
//            (an event's data argument is typed as "-", or as the path of the object it concerns)
//   a touch: tap PATH  |  drag PATH dx dy  |  drop [PATH]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>The build's scene list: each scene by name with the objects at its root, each given as
    /// "Behaviour" or "Behaviour: ChildBehaviour ..." (one child object each). The first scene holds the persistent
    /// managers under an object that is kept across scenes, as the game's first scene does.</summary>
    public static readonly string[][] SceneList =
    {
        new[] { "LoginScene", "SceneContent", "DontDestroyOnLoad: ScenesManagerBehaviour GameSparksUnity AssetManagerGD Account CacheBehaviour Localization"
                + " ConfigBehaviour AudioManager HelperPopsUpManager LoadingPopupBehaviour WarningPopupBehaviour"
                + " StoreManager OffersPopupBehaviour RewardsNotificationManager LevelUpQueueBehaviour LevelUpPopupBehaviour NotificationPopupBehaviour",
                "LoadBundlesSceneBehaviour", "ConfigSceneBehaviour: ConfigComponentBehaviour HelpComponentBehaviour RecoverPopupBehaviour NewUserPopupBehaviour" },
        new[] { "StartScene", "SceneContent", "StartSceneBehaviour", "MenusButtonBehaviour", "PacketsButtonBehaviour", "CompetitionsBehaviour",
                "RankingCompBehaviour", "SupercupCompBehaviour", "StoryCompBehaviour",
                "StartTrainingsBehaviour: LineUpStatisticsBehaviour LineUpStatisticsBehaviour LineUpStatisticsBehaviour LineUpStatisticsBehaviour",
                "StartDailyPrizesBehaviour: DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour",
                "DailyPrizesPopupBehaviour: DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour DailyPrizeDayBehaviour" },
        new[] { "ManagerScene", "SceneContent", "ManagerSceneBehaviour", "ManagerCompBehaviour", "AchievementsCompBehaviour", "MenusButtonBehaviour" },
        new[] { "QuestsScene", "SceneContent", "QuestSceneBehaviour: QuestInfoBehaviour QuestInfoBehaviour QuestInfoBehaviour", "MenusButtonBehaviour" },
        new[] { "ShopScene", "SceneContent", "ShopSceneBehaviour", "ConfirmationPopupBehaviour", "StadiumsGroupBehaviour",
                "StadiumConfirmationPopupBehaviour", "MenusButtonBehaviour" },
        new[] { "StadiumsScene", "SceneContent", "StadiumsBehaviour", "MenusButtonBehaviour" },
        new[] { "FriendsScene", "SceneContent", "FriendsComponentBehaviour: FriendsBehaviour UserSearchBehaviour FriendsPrizesPopupBehaviour",
                "UserPopupBehaviour", "MenusButtonBehaviour" },
        new[] { "CreateCrestScene", "SceneContent", "CreateCrestBehaviour", "MenusButtonBehaviour", "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "StoryScene", "SceneContent", "StorySceneBehaviour: StoryChapterBehaviour StoryChapterBehaviour",
                "TutorialManager: TutorialOnDemand ForcedTutorial", "MenusButtonBehaviour" },
        new[] { "PreGameScene", "SceneContent", "Carousel", "Carousel", "LineupManager", "FieldManager", "BenchManager", "CalledUpManager",
                "PlayerPopupBehaviour", "NoEnergyDrinksPopup", "EnergyDrinkDragBehaviour", "PreGameSceneBehaviour", "PreGamePanelBehaviour",
                "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "AlbumScene", "SceneContent", "AlbumSceneBehaviour", "AlbumPageBehaviour", "CardPopupBehaviour", "MenusButtonBehaviour",
                "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "PacketsScene", "SceneContent", "PacketsSceneBehaviour", "MenusButtonBehaviour", "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "SignedUpScene", "SceneContent", "SignedUpManager", "SignedUpAlbumManager", "SignedUpLinedUpManager", "SignedUpCardPopupBehaviour",
                "InvalidChangePopupBehaviour", "MenusButtonBehaviour", "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "LineUpScene", "SceneContent", "Carousel", "Carousel", "LineupManager", "FieldManager", "BenchManager", "CalledUpManager", "PlayerPopupBehaviour",
                "NoEnergyDrinksPopup", "EnergyDrinkDragBehaviour", "MenusButtonBehaviour", "TutorialManager: TutorialOnDemand ForcedTutorial" },
        new[] { "RankingScene", "SceneContent", "RankingSceneBehaviour", "RankingComponentBehaviour", "RankingChallengeBehaviour: RankingRivalBehaviour RankingRivalBehaviour",
                "SeasonComponentBehaviour: SeasonWeekBehaviour SeasonWeekBehaviour SeasonWeekBehaviour SeasonWeekBehaviour SeasonPrizesBehaviour SeasonPrizesBehaviour SeasonPrizesBehaviour",
                "UserPopupBehaviour", "TutorialManager: TutorialOnDemand", "MenusButtonBehaviour" },
        new[] { "SuperCupScene", "SceneContent", "SuperCupSceneBehaviour", "TutorialManager: TutorialOnDemand", "MenusButtonBehaviour" },
        new[] { "TrainningScene", "SceneContent", "TraininSceneBehaviour", "TutorialManager: TutorialOnDemand TutorialOnDemand ForcedTutorial",
                "MenusButtonBehaviour" },
        new[] { "CalendarScene", "CalendarSceneBehaviour", "MenusButtonBehaviour" },
        new[] { "LeagueScene", "LeagueSceneBehaviour", "LeagueComponentBehaviour", "LeaguePrizesComponentBehaviour" },
        new[] { "ChampionsScene", "ChampionsSceneBehaviour" },
        new[] { "NotificationsScene", "SceneContent", "NotificationsSceneBehaviour", "NotificationsTopBarBehaviour", "MyTeamNotificationsBehaviour",
                "FriendsNotificationsBehaviour", "GenericNotificationsBehaviour", "MenusButtonBehaviour" },
        new[] { "CreditsScene", "MenusButtonBehaviour" },
        new[] { "GameScene", "SceneContent", "GameManager" },
        new[] { "PostGameScene", "SceneContent", "PostGameSceneBehaviour", "TutorialManager: TutorialOnDemand ForcedTutorial" },
    };

    /// <summary>What the scenes hold in serialized fields that the game's jobs need, by "Behaviour.field".</summary>
    public static readonly Dictionary<string, object> SceneValues = new Dictionary<string, object>
    {
        { "AssetManagerGD.achievementsBundle", "achievements" }, { "AssetManagerGD.equipmentsBundle", "equipments" },
        { "AssetManagerGD.languagesBundle", "languages" }, { "AssetManagerGD.mastersBundle", "masters" },
        { "AssetManagerGD.crestsBundle", "crests" }, { "AssetManagerGD.offerItemsBundle", "offeritems" },
        { "AssetManagerGD.specialEventsImagesBundle", "specialevents" },
        { "ConfigBehaviour.soundDefault", true }, { "ConfigBehaviour.musicDefault", true },
    };

    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") Environment.SetEnvironmentVariable("GAME_SERVER_DATA", args[i + 1]);
        }
        Start();
        Console.WriteLine(Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            string problem = Call(line);
            if (problem != null) { Console.WriteLine(problem); continue; }
            Engine.Settle();
            Console.WriteLine(Screen());
        }
        return 0;
    }

    /// <summary>A new run of the player: the scene list handed in, the first scene loaded, frames run until settled.</summary>
    public static void Start()
    {
        Engine.Reset();
        sDragged = null;
        foreach (var pair in SceneValues) Engine.SceneValues[pair.Key] = pair.Value;
        Resources.PrefabContent = SceneContent.Prefab;
        Engine.SetScenes(SceneList.Select(s => new KeyValuePair<string, Type[][]>(s[0], s.Skip(1).Select(Root).Where(r => r.Length > 0).ToArray())));
        SceneManager.LoadScene(SceneList[0][0]);
        Engine.Settle();
    }

    private static Type[] Root(string entry)
    {
        return entry.Replace(":", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(FindType).Where(t => t != null).ToArray();
    }

    private static Type FindType(string name)
    {
        Type t = typeof(Program).Assembly.GetType(name);
        if (t == null) Console.Error.WriteLine("[start] no behaviour " + name + " in this build");
        return t;
    }

    /// <summary>The open screen: the scene's name, then each active text with its object path.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
        foreach (GameObject go in Engine.AllObjects(false))
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                string text = (c as UnityEngine.UI.Text)?.text ?? (c as TMPro.TextMeshProUGUI)?.text;
                if (!string.IsNullOrEmpty(text) && ((Behaviour)c).enabled && !Faded(go)) sb.Append(go.transform.Path()).Append(": ").Append(text.Replace("\n", " | ")).Append('\n');
            }
        }
        return sb.ToString();
    }

    /// <summary>Hidden by a fully transparent CanvasGroup above it.</summary>
    private static bool Faded(GameObject go)
    {
        return go.GetComponentsInParent<CanvasGroup>().Any(g => g.alpha <= 0f);
    }

    /// <summary>Calls "[Path/][Behaviour.]Method args" on the first active behaviour of the open screen that has it (or, named
    /// in full or on an object named by its path, on an inactive one), or does a touch: "tap PATH", "drag PATH dx dy",
    /// "drop [PATH]". Gives null when done, or why not.</summary>
    public static string Call(string line)
    {
        List<string> words = Split(line);
        try
        {
            switch (words[0])
            {
                case "tap": return Tap(At(words[1]));
                case "drag": return Drag(At(words[1]), Number(words[2]), Number(words[3]));
                case "drop": return Drop(words.Count > 1 ? At(words[1]) : null);
            }
        }
        catch (ArgumentException e) { return e.Message; }
        string target = words[0], method = target;
        GameObject on = null;
        int slash = target.LastIndexOf('/');
        if (slash >= 0)
        {
            on = Transform.AtPath(target.Substring(0, slash))?.gameObject;
            if (on == null) return "no object at " + target.Substring(0, slash);
            target = method = target.Substring(slash + 1);
        }
        int dot = target.LastIndexOf('.');
        string typeName = dot < 0 ? null : target.Substring(0, dot);
        if (dot >= 0) method = target.Substring(dot + 1);
        string[] args = words.Skip(1).ToArray();
        // A behaviour named in full may be inactive, as a button wired in the scene calls it all the same.
        IEnumerable<MonoBehaviour> behaviours = (on != null ? new[] { on } : Engine.AllObjects(typeName != null))
            .SelectMany(go => go.GetComponents<MonoBehaviour>()).OrderBy(mb => mb.isActiveAndEnabled ? 0 : 1);
        foreach (MonoBehaviour mb in behaviours)
        {
            if ((typeName == null && on == null && !mb.isActiveAndEnabled) || (typeName != null && mb.GetType().Name != typeName)) continue;
            // Named in full, a method that is not public is called too, as an animation event calls it.
            MethodInfo m = typeName != null ? Engine.FindMethod(mb.GetType(), method, args.Length) : mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            object[] values;
            try { values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray(); }
            catch (ArgumentException e) { return e.Message; }
            try { m.Invoke(mb, values); }
            catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException); return "error: " + e.InnerException; }
            if (method == "OnBeginDrag") sDragged = mb.gameObject;
            if (method == "OnEndDrag") sDragged = null;
            return null;
        }
        return "no behaviour here has " + (typeName != null ? "" : "a public ") + target + " taking " + args.Length + " argument(s)";
    }

    private static object Convert(string word, Type type)
    {
        if (type == typeof(string)) return word;
        // An event's data (a tap, a drag): "-", or the path of the object it concerns.
        if (typeof(BaseEventData).IsAssignableFrom(type)) return EventData(type, word == "-" ? null : At(word));
        if (type.IsEnum) return Enum.Parse(type, word, true);
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    // ---- touches ----

    /// <summary>The object being dragged: the one whose drag was begun last and not ended.</summary>
    private static GameObject sDragged;

    private static GameObject At(string path)
    {
        return Transform.AtPath(path)?.gameObject ?? throw new ArgumentException("no object at " + path);
    }

    private static float Number(string word)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new ArgumentException("not a number: " + word);
    }

    /// <summary>An event's data: what it concerns fills its selected, pressed and dragged object; else the object being dragged.</summary>
    private static BaseEventData EventData(Type type, GameObject on)
    {
        var data = (BaseEventData)Activator.CreateInstance(type);
        data.selectedObject = on;
        if (data is PointerEventData pointer)
        {
            pointer.pointerPress = on;
            pointer.pointerDrag = on ?? sDragged;
            pointer.position = Input.mousePosition;
            pointer.dragging = sDragged != null;
        }
        return data;
    }

    /// <summary>The pointer pressed on the object for a frame, then let go: pointer down, up and click go to the first
    /// object up from it that takes each, as the engine's input does.</summary>
    private static string Tap(GameObject on)
    {
        Input.Press(on);
        Send(on, "OnPointerDown", on);
        Engine.Frame();
        Input.Release();
        Send(on, "OnPointerUp", on);
        Send(on, "OnPointerClick", on);
        return null;
    }

    /// <summary>The pointer pressed on the object (unless its drag goes on) and moved by dx, dy over frames, at most 50 a
    /// frame; the drag goes to the first object up from it that takes OnDrag, and is held until a drop.</summary>
    private static string Drag(GameObject on, float dx, float dy)
    {
        GameObject dragged = Handler(on, "OnDrag") ?? on;
        if (sDragged != dragged || Input.Pressed == null)
        {
            if (Input.Pressed != null) Drop(null);
            Input.Press(on);
            Send(on, "OnPointerDown", on);
            sDragged = dragged;
            Send(dragged, "OnBeginDrag", dragged);
        }
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 50f));
        var step = new Vector3(dx / steps, dy / steps, 0);
        for (int i = 0; i < steps; i++)
        {
            Input.mousePosition += step;
            Send(dragged, "OnDrag", dragged, step);
            Engine.Frame();
        }
        return null;
    }

    /// <summary>Lets the pointer go: the drop to the first object up from the given one that takes it, then the drag's end.</summary>
    private static string Drop(GameObject onto)
    {
        if (onto != null) Send(onto, "OnDrop", sDragged);
        if (sDragged != null) Send(sDragged, "OnEndDrag", sDragged);
        GameObject pressed = Input.Pressed;
        Input.Release();
        if (pressed != null) Send(pressed, "OnPointerUp", pressed);
        sDragged = null;
        return null;
    }

    /// <summary>Sends a pointer event (about an object, moved by a delta) to the behaviours of the first object up from the
    /// given one that have a public method of its name taking the event's data.</summary>
    private static void Send(GameObject from, string method, GameObject concerns, Vector3 delta = default(Vector3))
    {
        GameObject handler = Handler(from, method);
        if (handler == null) return;
        var data = (PointerEventData)EventData(typeof(PointerEventData), concerns);
        data.delta = delta;
        foreach (MonoBehaviour mb in handler.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = Receiver(mb, method);
            if (m != null) Engine.Guard(() => m.Invoke(mb, new object[] { data }));
        }
    }

    private static GameObject Handler(GameObject from, string method)
    {
        for (Transform t = from.transform; t != null; t = t.parent)
        {
            if (t.GetComponents<MonoBehaviour>().Any(mb => Receiver(mb, method) != null)) return t.gameObject;
        }
        return null;
    }

    private static MethodInfo Receiver(MonoBehaviour mb, string method)
    {
        return mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == method
            && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(PointerEventData)));
    }

    private static List<string> Split(string line)
    {
        var words = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"') { quoted = !quoted; any = true; continue; }
            if (ch == ' ' && !quoted) { if (any) words.Add(current.ToString()); current.Clear(); any = false; continue; }
            current.Append(ch); any = true;
        }
        if (any) words.Add(current.ToString());
        return words;
    }
}
