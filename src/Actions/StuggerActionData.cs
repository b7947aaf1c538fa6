/*
 * Frame progress for the Stugger action, which the timeline saves and restores around previews;
 * restore ignores snapshots of other action types.
 */
using Code.OfficeGame.BattleMode.Timeline;

namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// TransitionFrames defaults to one second of ticks.
    /// </summary>
    public class StuggerActionData : BattleActionData
    {
        public int CurrentFrame = 0;
        /// <summary>
        /// This is 60 frames while TicksPerSecond is 60. GetSnapshot does not copy this field, so a
        /// snapshot carries this default.
        /// </summary>
        public int TransitionFrames = BattleTimeline.TicksPerSecond;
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
