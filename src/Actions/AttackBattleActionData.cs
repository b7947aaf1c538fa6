/*
 * Per-entity progress for an attack action: a frame counter and the finished flag that the
 * timeline reads. GetSnapshot copies them out, and RestoreSnapshot writes them back during
 * previews.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Snapshots keep TotalFrames, CurrentFrame and Finished only.
    /// </summary>
    public class AttackBattleActionData : BattleActionData
    {
        public int CurrentFrame = 0;
        public int TransitionFrames;
        public override BattleActionData GetSnapshot()
        {
            return new AttackBattleActionData()
            {
                TotalFrames = TotalFrames,
                CurrentFrame = CurrentFrame,
                Finished = Finished
            };
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            // A snapshot of another action type leaves this instance untouched, TotalFrames
            // included.
            if (snapshot is not AttackBattleActionData actionData)
                return;
            TotalFrames = actionData.TotalFrames;
            CurrentFrame = actionData.CurrentFrame;
            Finished = actionData.Finished;
        }
    }
}
