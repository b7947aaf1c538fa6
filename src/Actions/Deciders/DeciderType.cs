namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    public enum DeciderType
    {
        /// <summary> For actions that are never chosen from the menu. </summary>
        None,
        Point,
        Frames
    }
}
