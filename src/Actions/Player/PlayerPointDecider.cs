/*
 * Player decider for a point. MountDecider takes a marker from MarkerManager and places it on the
 * entity. Each GetDecision call then waits frame by frame for a key, moves the marker and returns
 * its position. UnmountDecider releases the marker and clears the field, so GetDecision needs a
 * mount before it.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.Marker;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Player
{
    /// <summary>
    /// W/A/S/D move the marker one unit, Return confirms its point, Escape cancels.
    /// </summary>
    public class PlayerPointDecider : BattleActionDecider
    {
        private readonly MarkerManager _markerManager;
        private PlayerDecisionMarker _marker;
        private EntityProperties _entity;

        public PlayerPointDecider(MarkerManager markerManager) => _markerManager = markerManager;

        public override DeciderType DeciderType => DeciderType.Point;

        public override void MountDecider(EntityProperties entity)
        {
            _entity = entity;
            _marker = _markerManager.GetMarkerInstance();
            _marker.transform.position = entity.transform.position;
            _marker.Toggle(true);
        }

        public override async UniTask<BattleActionDecisionResult> GetDecision()
        {
            while (true)
            {
                await UniTask.Yield(PlayerLoopTiming.Update, _entity.destroyCancellationToken);
                // One direction a frame, checked in the order W, S, A, D; from (0, 0, 0), W and
                // then D leave the marker at (1, 0, 1).
                var step = Input.GetKeyDown(KeyCode.W) ? Vector3.forward
                    : Input.GetKeyDown(KeyCode.S) ? Vector3.back
                    : Input.GetKeyDown(KeyCode.A) ? Vector3.left
                    : Input.GetKeyDown(KeyCode.D) ? Vector3.right
                    : Vector3.zero;
                _marker.transform.position += step;

                // Confirming or cancelling in the same frame as a move wins over Deciding, and
                // even a cancel carries the marker's current point.
                BattleActionDecisionResultCode? resultCode = Input.GetKeyDown(KeyCode.Return) ? BattleActionDecisionResultCode.Decided
                    : Input.GetKeyDown(KeyCode.Escape) ? BattleActionDecisionResultCode.CancelDecision
                    : step != Vector3.zero ? BattleActionDecisionResultCode.Deciding
                    : null;
                if (resultCode != null)
                    return new PointDecisionResult() { ResultCode = resultCode.Value, Point = _marker.transform.position };
            }
        }

        public override void UnmountDecider()
        {
            _markerManager.ReleaseMarkerInstance(_marker);
            _marker = null;
        }
    }
}
