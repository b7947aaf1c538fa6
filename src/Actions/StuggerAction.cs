/*
 * Stagger action with no decider. Mounting ignores the decision and returns fresh data, and each
 * tick counts up until CurrentFrame reaches TransitionFrames.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Holds a hit entity for TransitionFrames ticks; only an attack starts it, never the menu.
    /// </summary>
    public class StuggerAction : BattleAction
    {
        public override BattleActionType ActionType => BattleActionType.Stugger;
        public override DeciderType DeciderType => DeciderType.None;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            return new StuggerActionData();
        }

        public override void Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult,
            BattleActionData battleActionData)
        {
            var data = (StuggerActionData)battleActionData;
            data.CurrentFrame++;
            // The check comes after the increment, so a TransitionFrames of 0 or 1 still finishes
            // on the first tick.
            data.Finished = data.CurrentFrame >= data.TransitionFrames;
        }
    }
}
