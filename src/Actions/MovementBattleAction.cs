/*
 * Movement action that plans a NavMesh path once at mount and then walks it tick by tick. The
 * frame count is the path length divided by the distance covered in one tick. Each tick spends
 * moveSpeed times tickDelta of distance across as many corners as it reaches. Position, rotation
 * and corner index are kept in the action data and copied to the transform afterwards.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.Timeline;
using UnityEngine;
using UnityEngine.AI;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Walks the entity along a NavMesh path to the chosen point at its move speed.
    /// </summary>
    public class MovementBattleAction : BattleAction
    {
        public override BattleActionType ActionType => BattleActionType.Movement;
        public override DeciderType DeciderType => DeciderType.Point;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            var path = new NavMeshPath();
            NavMesh.CalculatePath(entity.transform.position, ((PointDecisionResult)result).Point, NavMesh.AllAreas, path);
            float length = 0f;
            // With no corners, as an empty path has, length stays 0, TotalFrames becomes 1 and the
            // first Tick finishes at once.
            for (int i = 1; i < path.corners.Length; i++)
                length += Vector3.Distance(path.corners[i - 1], path.corners[i]);

            // For example, a 10-unit path at moveSpeed 3 with a TickDelta of 1/60 covers 0.05
            // units a tick, which gives 200 frames.
            return new MovementBattleActionData()
            {
                // Even a walk of no length takes the tick that finishes it.
                TotalFrames = Mathf.Max(1, Mathf.CeilToInt(length / (entity.moveSpeed * BattleTimeline.TickDelta))),
                Position = entity.transform.position,
                Rotation = entity.transform.rotation,
                Path = path,
                Corners = path.corners,
            };
        }

        public override void Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult,
            BattleActionData battleActionData)
        {
            var data = (MovementBattleActionData)battleActionData;
            data.WasStarted = true;
            // A tick's distance carries on past a corner it reaches.
            float step = entity.moveSpeed * tickDelta;
            while (data.CurrentCornerIndex < data.Corners.Length)
            {
                var corner = data.Corners[data.CurrentCornerIndex];
                float distance = Vector3.Distance(data.Position, corner);
                if (data.Position != corner)
                    data.Rotation = Quaternion.LookRotation(corner - data.Position);
                data.Position = Vector3.MoveTowards(data.Position, corner, step);
                if (data.Position != corner)
                    break;
                // With a step of 0.05 and a corner 0.03 away, the corner is reached, 0.02 remains,
                // and the loop heads on toward the next corner.
                step -= distance;
                data.CurrentCornerIndex++;
            }
            // Finished comes from passing the last corner, not from TotalFrames, which is only the
            // estimate made at mount.
            data.Finished = data.CurrentCornerIndex == data.Corners.Length;
            entity.transform.position = data.Position;
            entity.transform.rotation = data.Rotation;
        }
    }
}
