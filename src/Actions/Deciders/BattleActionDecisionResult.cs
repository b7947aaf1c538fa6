namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    /// <summary>
    /// Carries no parameters; subclasses copy theirs in snapshots.
    /// </summary>
    public class BattleActionDecisionResult
    {
        public BattleActionType ActionType;
        public BattleActionDecisionResultCode ResultCode;

        public virtual BattleActionDecisionResult GetSnapshot()
        {
            return new BattleActionDecisionResult()
            {
                ActionType = ActionType,
                ResultCode = ResultCode
            };
        }

        public virtual void RestoreSnapshot(BattleActionDecisionResult snapshot)
        {
            ActionType = snapshot.ActionType;
            ResultCode = snapshot.ResultCode;
        }
    }
}
