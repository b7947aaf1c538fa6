/*
 * Point decision result; restoring from a snapshot that is not a PointDecisionResult leaves Point
 * as it is.
 */
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    public class PointDecisionResult : BattleActionDecisionResult
    {
        public Vector3 Point;

        public override void RestoreSnapshot(BattleActionDecisionResult snapshot)
        {
            base.RestoreSnapshot(snapshot);
            if (snapshot is PointDecisionResult result)
                Point = result.Point;
        }
    }
}
