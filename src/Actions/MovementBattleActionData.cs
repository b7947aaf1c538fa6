/*
 * Holds per-entity state for a movement action: the pose, the navigation path with its corners,
 * and how far along the corners the entity has got. GetSnapshot and RestoreSnapshot let the
 * timeline replay the same movement again and again during previews.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Position, Rotation, Path, corner progress and the flags are kept for snapshot and restore.
    /// </summary>
    public class MovementBattleActionData : BattleActionData
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public NavMeshPath Path;
        public Vector3[] Corners; 
        public int CurrentCornerIndex;
        public bool WasStarted = false;// Бегал ли по путевым точкам
        public override BattleActionData GetSnapshot()
        {
            Vector3[] nextCorners = null;
            // Corners is copied into a new array so that ticking the live data cannot change the
            // snapshot. Path is a NavMeshPath object and is shared by both.
            if(Corners != null)
            {
                nextCorners = new Vector3[Corners.Length];
                System.Array.Copy(Corners, nextCorners, Corners.Length);
            }
            
            return new MovementBattleActionData()
            {
                TotalFrames = TotalFrames,
                Position = Position,
                Rotation = Rotation,
                Path = Path,
                Corners = nextCorners,
                CurrentCornerIndex = CurrentCornerIndex,
                WasStarted = WasStarted,
                Finished = Finished,
            };
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            // TotalFrames is taken from a snapshot of any type, before the type check; the other
            // fields come only from a movement snapshot.
            TotalFrames = snapshot.TotalFrames;
            if (snapshot is not MovementBattleActionData actionData)
                return;
            Position = actionData.Position;
            Rotation = actionData.Rotation;
            Path = actionData.Path;
            CurrentCornerIndex = actionData.CurrentCornerIndex;
            WasStarted = actionData.WasStarted;
            Finished = actionData.Finished;
            if (actionData.Corners != null)
            {
                // The live array is reused when the lengths match, so replaying the same path on
                // each preview pass allocates nothing. A null snapshot array sets the live one to
                // null.
                if(Corners == null || Corners.Length != actionData.Corners.Length)
                    Corners = new Vector3[actionData.Corners.Length];
                System.Array.Copy(actionData.Corners, Corners, actionData.Corners.Length);
            }
            else
                Corners = null;
        }
    }
}
