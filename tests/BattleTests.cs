using System.Collections.Generic;
using System.Reflection;
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.HitBoxes;
using Code.OfficeGame.BattleMode.Marker;
using UnityEngine;
using Xunit;

// The stand-in is one world for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BattleTests
{
    public BattleTests() => PlayerLoop.NewScene();

    /// <summary> An entity as the scene loads it: fields filled before Awake. </summary>
    private static EntityProperties Entity(string name, Vector3 position)
    {
        var gameObject = new GameObject(name) { layer = LayerMask.NameToLayer("HitBox") };
        gameObject.SetActive(false);
        gameObject.transform.position = position;
        gameObject.AddComponent<BoxCollider>();
        var hand = gameObject.AddComponent<BoxCollider>();
        hand.center = Vector3.forward * 0.75f;
        var entity = gameObject.AddComponent<EntityProperties>();
        entity.hitBoxes = gameObject.AddComponent<EntityHitBoxes>();
        typeof(EntityHitBoxes).GetField("bodyParts", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(entity.hitBoxes, new Dictionary<HitBoxPartType, BoxCollider> { [HitBoxPartType.RightHand] = hand });
        gameObject.SetActive(true);
        return entity;
    }

    [Fact]
    public void HitBoxesReportOtherEntitiesOnTheHitBoxLayerOnly()
    {
        var knight = Entity("Knight", Vector3.zero);
        var rogue = Entity("Rogue", new Vector3(0, 0, 1.5f));
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = Vector3.forward;
        var hits = new List<Collider>();

        knight.hitBoxes.CheckHitsForCurrentFrame(hits.Add, HitBoxPartType.RightHand);

        Assert.Equal(new Collider[] { rogue.GetComponent<BoxCollider>() }, hits);
    }

    [Fact]
    public void MarkersAreHiddenCopiesDestroyedOnRelease()
    {
        var prefab = new GameObject("Marker").AddComponent<PlayerDecisionMarker>();
        var config = ScriptableObject.CreateInstance<PlayerDecisionMarkerConfig>();
        config.PlayerDecisionMarkerPrefab = prefab;
        var markerManager = new MarkerManager(new SingleConfig<PlayerDecisionMarkerConfig>(config));

        var marker = markerManager.GetMarkerInstance();
        Assert.NotSame(prefab, marker);
        Assert.False(marker.gameObject.activeSelf);

        markerManager.ReleaseMarkerInstance(marker);
        Assert.True(marker.destroyCancellationToken.IsCancellationRequested);
        Assert.False(prefab.destroyCancellationToken.IsCancellationRequested);
    }
}
