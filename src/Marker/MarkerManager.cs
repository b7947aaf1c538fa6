/*
 * Creates decision marker objects from the configured prefab and destroys them on release. Each
 * instance starts toggled off and is marked DontDestroyOnLoad, so it outlives scene loads until
 * ReleaseMarkerInstance destroys its GameObject.
 */
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode.Actions.Player;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Marker
{
    /// <summary> Создает и уничтожает экземпляры маркеров </summary>
    public class MarkerManager
    {
        private PlayerDecisionMarkerConfig _playerDecisionMarkerConfig;

        public MarkerManager(SingleConfig<PlayerDecisionMarkerConfig> config)
        {
            _playerDecisionMarkerConfig = config.Config;
        }
        
        public PlayerDecisionMarker GetMarkerInstance()
        {
            var decisionMarker = Object.Instantiate(_playerDecisionMarkerConfig.PlayerDecisionMarkerPrefab);
            decisionMarker.Toggle(false);
            Object.DontDestroyOnLoad(decisionMarker);
            return decisionMarker;
        }

        public void ReleaseMarkerInstance(PlayerDecisionMarker marker)
        {
            // Unity's Destroy takes effect at the end of the current frame.
            Object.Destroy(marker.gameObject);
        }
    }
}
