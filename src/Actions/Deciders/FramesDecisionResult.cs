/*
 * Frame-count decision result; restoring from a snapshot of another result type leaves Frames as
 * it is.
 */
namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    public class FramesDecisionResult : BattleActionDecisionResult
    {
        public int Frames;

        public override void RestoreSnapshot(BattleActionDecisionResult snapshot)
        {
            base.RestoreSnapshot(snapshot);
            if (snapshot is FramesDecisionResult result)
                Frames = result.Frames;
        }
    }
}
