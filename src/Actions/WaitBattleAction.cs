/*
 * Wait action. The chosen frame count becomes both TotalFrames and a countdown, and each tick only
 * lowers the countdown until it reaches zero.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Does nothing for the chosen number of frames.
    /// </summary>
    public class WaitBattleAction : BattleAction
    {
        public override BattleActionType ActionType => BattleActionType.Wait;
        public override DeciderType DeciderType => DeciderType.Frames;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            int frames = ((FramesDecisionResult)result).Frames;
            return new WaitBattleActionData()
            {
                TotalFrames = frames,
                WaitFrames = frames
            };
        }

        public override void Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult,
            BattleActionData battleActionData)
        {
            var data = (WaitBattleActionData)battleActionData;
            data.StartedWaiting = true;
            // With 60 frames the action finishes on the 60th tick; a count of 0 or less still
            // takes one tick, because the check comes after the decrement.
            data.WaitFrames--;
            data.Finished = data.WaitFrames <= 0;
        }
    }
}
