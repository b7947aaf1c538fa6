/*
 * Wait action state: how many frames to wait and whether waiting has begun. The timeline saves and
 * restores it so a preview can repeat the same wait.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Snapshots keep TotalFrames, WaitFrames and the flags.
    /// </summary>
    public class WaitBattleActionData : BattleActionData
    {
        public int WaitFrames;
        public bool StartedWaiting = false;
        public override BattleActionData GetSnapshot()
        {
            return new WaitBattleActionData()
            {
                TotalFrames = TotalFrames,
                WaitFrames = WaitFrames,
                StartedWaiting = StartedWaiting,
                Finished = Finished,
            };
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            // TotalFrames is copied from a snapshot of any type; the remaining fields come only
            // from another wait snapshot.
            TotalFrames = snapshot.TotalFrames;
            if (snapshot is not WaitBattleActionData actionData)
                return;
            WaitFrames = actionData.WaitFrames;
            StartedWaiting = actionData.StartedWaiting;
            Finished = actionData.Finished;
        }
    }
}
