namespace Code.OfficeGame.BattleMode.Actions
{
    /// <summary>
    /// Base per-action run state; subclasses must copy their mutable fields in snapshots for
    /// previews to rewind correctly.
    /// </summary>
    public abstract class BattleActionData
    {
        /// <summary> Сколько фреймов ушло на выполнение </summary>
        public int TotalFrames;
        /// <summary> Закончилось ли действие </summary>
        public bool Finished = false;

        public abstract BattleActionData GetSnapshot();
        public abstract void RestoreSnapshot(BattleActionData snapshot);
    }
}
