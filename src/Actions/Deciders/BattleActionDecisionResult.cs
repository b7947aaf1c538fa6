namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    /// <summary>
    /// Carries no parameters. A snapshot is a copy of every field, so subclasses only restore theirs.
    /// </summary>
    public class BattleActionDecisionResult
    {
        public BattleActionType ActionType;
        public BattleActionDecisionResultCode ResultCode;

        public BattleActionDecisionResult GetSnapshot() => (BattleActionDecisionResult)MemberwiseClone();

        public virtual void RestoreSnapshot(BattleActionDecisionResult snapshot)
        {
            ActionType = snapshot.ActionType;
            ResultCode = snapshot.ResultCode;
        }
    }
}
