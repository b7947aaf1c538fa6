namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Snapshots keep TotalFrames and WaitFrames.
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
            };
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            TotalFrames = snapshot.TotalFrames;
            if (snapshot is not WaitBattleActionData actionData)
                return;
            WaitFrames = actionData.WaitFrames;
        }
    }
}
