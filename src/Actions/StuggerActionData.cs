namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// TransitionFrames defaults to 60 ticks, which is one second.
    /// </summary>
    public class StuggerActionData : BattleActionData
    {
        public int CurrentFrame = 0;
        public int TransitionFrames = 60;
        public override BattleActionData GetSnapshot()
        {
            return new StuggerActionData()
            {
                TotalFrames = TotalFrames,
                CurrentFrame = CurrentFrame,
                Finished = Finished
            };
        }

        public override void RestoreSnapshot(BattleActionData snapshot)
        {
            if (snapshot is not StuggerActionData actionData)
                return;
            TotalFrames = actionData.TotalFrames;
            CurrentFrame = actionData.CurrentFrame;
            Finished = actionData.Finished;
        }
    }
}
