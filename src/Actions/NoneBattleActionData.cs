namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Carries only the base fields.
    /// </summary>
    public class NoneBattleActionData : BattleActionData
    {
        public override BattleActionData GetSnapshot()
        {
            return new NoneBattleActionData();
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            TotalFrames = snapshot.TotalFrames;
        }
    }
}
