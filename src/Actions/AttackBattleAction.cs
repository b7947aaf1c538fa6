/*
 * Attack action that always lasts 30 ticks. Each tick it turns the entity toward the chosen point,
 * read again from the decision result. On tick 15 it checks the right-hand hit box once and,
 * through battleTimeline.ForceDecideAction, gives each entity it touches a Stugger decision that
 * is already Decided.
 */
using System.Collections.Generic;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.HitBoxes;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Turns toward the chosen point and, on HitFrame, staggers every other entity its hand hits.
    /// </summary>
    public class AttackBattleAction : BattleAction
    {
        private const int AttackFrames = 30;
        private const int HitFrame = 15;

        public override BattleActionType ActionType => BattleActionType.Attack;
        public override DeciderType DeciderType => DeciderType.Point;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            return new AttackBattleActionData() { TotalFrames = AttackFrames };
        }

        public override void Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult,
            BattleActionData battleActionData)
        {
            var data = (AttackBattleActionData)battleActionData;
            // CurrentFrame starts at 0, so the first tick makes it 1 and the hit lands on the
            // fifteenth tick.
            data.CurrentFrame++;
            var direction = ((PointDecisionResult)battleActionDecisionResult).Point - entity.transform.position;
            // A zero direction, as when the point is the entity's own position, has no facing, so
            // the rotation is left as it was.
            if (direction != Vector3.zero)
                entity.transform.rotation = Quaternion.LookRotation(direction);

            if (data.CurrentFrame == HitFrame)
            {
                // An entity with several hit colliders is still staggered once.
                var hitEntities = new HashSet<EntityProperties>();
                entity.hitBoxes.CheckHitsForCurrentFrame(hit =>
                {
                    var target = hit.GetComponent<EntityProperties>();
                    // Colliders without EntityProperties are skipped, and so are entities already
                    // in the set.
                    if (target == null || !hitEntities.Add(target))
                        return;
                    battleTimeline.ForceDecideAction(target.GetEntityId(), new StuggerActionData(),
                        new BattleActionDecisionResult() { ActionType = BattleActionType.Stugger, ResultCode = BattleActionDecisionResultCode.Decided });
                }, HitBoxPartType.RightHand);
            }
            data.Finished = data.CurrentFrame >= data.TotalFrames;
        }
    }
}
