using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.HitBoxes;
using Code.OfficeGame.BattleMode.Marker;
using Code.OfficeGame.BattleMode.Timeline;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in is one world for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Plays the example's scene through the player loop, one tick a frame. </summary>
public class BattleTests
{
    private readonly BattleModeEntryPoint _battle;
    private EntityProperties Knight => _battle.entities[0];
    private EntityProperties Rogue => _battle.entities[1];

    public BattleTests()
    {
        PlayerLoop.NewScene();
        _battle = BattleScene.Build();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame(BattleTimeline.TickDelta);
    }

    private static void Keys(params KeyCode[] keys)
    {
        foreach (var key in keys)
        {
            // A pressed key becomes down only at the start of the next RunFrame and is cleared at
            // its end, so each key gets a frame of its own; two presses before one frame would
            // arrive together.
            Input.Press(key);
            Frames(1);
        }
    }

    private bool MenuOpen => _battle.decisionPanel.gameObject.activeSelf;
    /// <summary>
    /// Joins the text of every Text on an active GameObject, so a Contains check matches a line on
    /// any panel.
    /// </summary>
    private static string Screen => string.Join("\n", Object.FindObjectsOfType<Text>().Select(x => x.text));
    private static int Markers => Object.FindObjectsOfType<PlayerDecisionMarker>().Length;

    private void UntilMenu()
    {
        // The bound of 1000 frames makes a menu that never comes back fail the assert instead of
        // hanging the run.
        for (int i = 0; i < 1000 && !MenuOpen; i++)
            Frames(1);
        Assert.True(MenuOpen);
    }

    [Fact]
    public void HitBoxesReportOtherEntitiesOnTheHitBoxLayerOnly()
    {
        // The Rogue stands 1.5 ahead and the wall 1 ahead, both within reach of the hand box, but
        // the wall's GameObject keeps layer 0, which is Default, so only the Rogue's box is
        // expected.
        Rogue.transform.position = new Vector3(0, 0, 1.5f);
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = Vector3.forward;
        var hits = new List<Collider>();

        Knight.hitBoxes.CheckHitsForCurrentFrame(hits.Add, HitBoxPartType.RightHand);

        Assert.Equal(new Collider[] { Rogue.GetComponent<BoxCollider>() }, hits);
    }

    [Fact]
    public void MarkersAreHiddenCopiesDestroyedOnRelease()
    {
        var prefab = _battle.markerConfig.PlayerDecisionMarkerPrefab;
        // Instantiate copies the source's activeSelf, so with the prefab active an inactive marker
        // shows that the manager hides the copy itself.
        prefab.gameObject.SetActive(true);
        var markerManager = new MarkerManager(new SingleConfig<PlayerDecisionMarkerConfig>(_battle.markerConfig));

        var marker = markerManager.GetMarkerInstance();
        Assert.NotSame(prefab, marker);
        Assert.False(marker.gameObject.activeSelf);

        markerManager.ReleaseMarkerInstance(marker);
        // Releasing destroys the copy and cancels its token; the prefab's token stays live because
        // Renew gave the clone a source of its own.
        Assert.True(marker.destroyCancellationToken.IsCancellationRequested);
        Assert.False(prefab.destroyCancellationToken.IsCancellationRequested);
    }

    [Fact]
    public void BothMoveAndTheFirstToArriveDecidesAgain()
    {
        Frames(1);
        Assert.Contains("Frame 0", Screen);
        Keys(KeyCode.Alpha1, KeyCode.D, KeyCode.D, KeyCode.Return);
        Keys(KeyCode.Alpha1, KeyCode.W, KeyCode.Return);

        UntilMenu();

        Assert.Contains("Frame 20", Screen);
        Assert.Contains("Previous action: Movement", Screen);
        Assert.Equal(new Vector3(4, 0, 1), Rogue.transform.position);
        Assert.Equal(new Vector3(1, 0, 0), Knight.transform.position);
    }

    [Fact]
    public void AnEmptyNumberAndEscapeBringTheMenuBack()
    {
        Frames(1);
        Keys(KeyCode.Alpha9);
        Assert.True(MenuOpen);
        Assert.Equal(0, Markers);

        Keys(KeyCode.Alpha1);
        Assert.False(MenuOpen);
        Assert.Equal(1, Markers);

        Keys(KeyCode.Escape);
        Assert.True(MenuOpen);
        Assert.Equal(0, Markers);
    }

    [Fact]
    public void PreviewLoopsFromTheStartAndLeavesEntitiesWhereTheyStood()
    {
        Frames(1);
        Keys(KeyCode.Alpha1, KeyCode.D);
        // Each pass plays the walk's 20 ticks.
        Frames(10);
        var firstPass = Knight.transform.position;
        Assert.NotEqual(Vector3.zero, firstPass);
        // The position is checked 10 frames into a 20-tick pass; 40 more frames are two whole
        // passes, so frame 50 lands on the same tick of the pass and the Knight stands at the same
        // spot.
        Frames(40);
        Assert.Equal(firstPass, Knight.transform.position);
        Assert.Contains("Frame 0", Screen);

        Keys(KeyCode.Escape);
        Assert.Equal(Vector3.zero, Knight.transform.position);
        Keys(KeyCode.Alpha1, KeyCode.D);
        Frames(5);
        // Confirming part-way through a preview still leaves the Knight at the origin, where it
        // stood before the preview began.
        Keys(KeyCode.Return);
        Assert.Equal(Vector3.zero, Knight.transform.position);
    }

    [Theory]
    [InlineData(true)] // the battle is cancelled
    [InlineData(false)] // the deciding entity is gone, so its decider throws
    public void PreviewStopsWhenTheBattleOrItsDeciderEnds(bool battleEnds)
    {
        Frames(1);
        Keys(KeyCode.Alpha1, KeyCode.D, KeyCode.Return);
        Keys(KeyCode.Alpha1, KeyCode.D);
        Frames(10);
        // As in a frame, where continuations run at once and not in the test runner's context.
        SynchronizationContext.SetSynchronizationContext(null);
        Object.Destroy(battleEnds ? _battle.gameObject : Rogue.gameObject);
        Frames(25);
        Assert.Equal(Vector3.zero, Knight.transform.position);
    }

    [Fact]
    public void WaitDecidesAgainWhenTheBattleFrameReachesItsFrames()
    {
        Frames(1);
        Keys(KeyCode.Alpha2, KeyCode.W, KeyCode.Return);
        Keys(KeyCode.Alpha2, KeyCode.W, KeyCode.W, KeyCode.Return);

        UntilMenu();

        Assert.Contains("Frame 70", Screen);
        Assert.Contains("Previous action: Wait", Screen);
    }

    [Theory]
    [InlineData(1.5f, 74, "Stugger")] // beside the Knight: staggered from frame 15 for 60 ticks
    [InlineData(4f, 100, "Wait")] // out of reach: nobody is staggered
    public void AttackStaggersWhomItReachesThroughAPreview(float rogueX, int frame, string previousAction)
    {
        Rogue.transform.position = new Vector3(rogueX, 0, 0);
        Frames(1);
        Keys(KeyCode.Alpha3, KeyCode.D, KeyCode.Return);
        Keys(KeyCode.Alpha2, KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.Return);
        UntilMenu();
        Assert.Contains("Frame 30", Screen);

        // The Knight's next wait previews past the end of the stagger before it is confirmed.
        Keys(KeyCode.Alpha2, KeyCode.W, KeyCode.W);
        Frames(90);
        Keys(KeyCode.Return);
        UntilMenu();

        Assert.Contains($"Frame {frame}", Screen);
        Assert.Contains($"Previous action: {previousAction}", Screen);
    }
}
