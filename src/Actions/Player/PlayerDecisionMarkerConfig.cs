/*
 * Asset holding the marker prefab that the entry point passes on to MarkerManager.
 */
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Player
{
    public class PlayerDecisionMarkerConfig : ScriptableObject
    {
        public PlayerDecisionMarker PlayerDecisionMarkerPrefab;
    }
}
