// The host's part, as the Unity player would play it: builds the battle scene, fills the
// [SerializeField] fields as Unity's serializer does, runs the stand-in's player loop at about 60
// frames a second and turns each typed line into a key press.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Code.OfficeGame.BattleMode;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.HitBoxes;
using Code.OfficeGame.BattleMode.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class BattleScene
{
    /// <summary>
    /// Unity runs Start on a later frame, so every field assigned below is set before the entry
    /// point's Start reads it.
    /// </summary>
    public static BattleModeEntryPoint Build()
    {
        // The prefab stays inactive, so only its copies show.
        var marker = new GameObject("Marker").AddComponent<PlayerDecisionMarker>();
        marker.gameObject.SetActive(false);
        var markerConfig = ScriptableObject.CreateInstance<PlayerDecisionMarkerConfig>();
        markerConfig.PlayerDecisionMarkerPrefab = marker;

        // Only the timeline panel starts active; the decision panel shows once the timeline opens
        // it, which Main detects through activeSelf.
        var timelinePanel = Loaded<BattleTimelinePanel>("Timeline panel", true, "frameText", "previousActionText");
        var decisionPanel = Loaded<BattleActionDecisionPanel>("Decision panel", false, "menuText");

        var entryPoint = new GameObject("Battle").AddComponent<BattleModeEntryPoint>();
        entryPoint.timelinePanel = timelinePanel;
        entryPoint.decisionPanel = decisionPanel;
        entryPoint.markerConfig = markerConfig;
        entryPoint.entities = new List<EntityProperties> { Entity("Knight", Vector3.zero), Entity("Rogue", new Vector3(4, 0, 0)) };
        return entryPoint;
    }

    public static EntityProperties Entity(string name, Vector3 position)
    {
        var gameObject = new GameObject(name) { layer = LayerMask.NameToLayer("HitBox") };
        // The object stays inactive while its components are added and filled, so in Unity their
        // Awake and OnEnable run only on activation below, with hitBoxes and the part list already
        // set.
        gameObject.SetActive(false);
        gameObject.transform.position = position;
        gameObject.AddComponent<BoxCollider>(); // the body that other hit boxes find
        var hand = gameObject.AddComponent<BoxCollider>();
        hand.center = Vector3.forward * 0.75f;

        var entity = gameObject.AddComponent<EntityProperties>();
        entity.animator = gameObject.AddComponent<Animator>();
        entity.battleActionTypes = new[] { BattleActionType.Movement, BattleActionType.Wait, BattleActionType.Attack };
        entity.hitBoxes = gameObject.AddComponent<EntityHitBoxes>();
        Serialize(entity.hitBoxes, "bodyPartColliders", new[] { new EntityHitBoxes.BodyPart { partType = HitBoxPartType.RightHand, boxCollider = hand } });
        gameObject.SetActive(true);
        return entity;
    }

    /// <summary> A panel whose serialized text fields each get a Text of their own. </summary>
    private static T Loaded<T>(string name, bool active, params string[] textFields) where T : MonoBehaviour, new()
    {
        var gameObject = new GameObject(name);
        // Inactive until every Text is assigned; the active argument then decides whether the
        // panel shows from the start.
        gameObject.SetActive(false);
        var panel = gameObject.AddComponent<T>();
        foreach (var field in textFields)
            Serialize(panel, field, gameObject.AddComponent<Text>());
        gameObject.SetActive(active);
        return panel;
    }

    /// <summary>
    /// GetField searches only the runtime type and misses private fields of base classes; a wrong
    /// name gives null, and SetValue then throws NullReferenceException.
    /// </summary>
    private static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Keys, one a line: a number picks an action; w/a/s/d move the marker, w/s change the frames; " +
                          "an empty line confirms; esc cancels; any other line shows the screen. End of input quits.");
        var menu = BattleScene.Build().decisionPanel.gameObject;
        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so input is read on a background thread, which also does not keep the
        // process alive at the end.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                lines.Add(line.Trim().ToLowerInvariant());
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        bool menuWasOpen = false;
        while (!lines.IsCompleted)
        {
            // Waits up to 16 ms for a line. This paces the loop near 60 frames a second and takes
            // at most one line a frame, so each press gets a frame of its own.
            bool typed = lines.TryTake(out var line, 16);
            if (typed)
                Press(line);
            PlayerLoop.RunFrame((float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            // Prints after any typed line, and also on the frame the menu turns active without
            // one.
            if (typed || menu.activeSelf && !menuWasOpen)
                PrintScreen();
            menuWasOpen = menu.activeSelf;
        }
    }

    private static void Press(string line)
    {
        // An empty line becomes Return, "esc" becomes Escape and "3" becomes Alpha3; "w" parses
        // case-insensitively as KeyCode.W. line[0] is safe because the empty case is handled
        // first.
        var name = line == "" ? "Return" : line == "esc" ? "Escape" : char.IsDigit(line[0]) ? "Alpha" + line : line;
        // Enum.TryParse also accepts a bare number such as "-1" as an enum value, so numeric names
        // are refused; unknown lines press nothing.
        if (Enum.TryParse(name, true, out KeyCode key) && !int.TryParse(name, out _))
            Input.Press(key);
    }

    private static void PrintScreen()
    {
        Console.WriteLine("----");
        // FindObjectsOfType skips inactive objects, so the menu text shows only while the menu is
        // open, and the prefab marker never shows.
        foreach (var text in Object.FindObjectsOfType<Text>())
            Console.WriteLine(text.text);
        foreach (var entity in Object.FindObjectsOfType<EntityProperties>())
            Console.WriteLine($"{entity.name} at {entity.transform.position}");
        foreach (var marker in Object.FindObjectsOfType<PlayerDecisionMarker>())
            Console.WriteLine($"Marker at {marker.transform.position}");
    }
}
