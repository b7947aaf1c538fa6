/*
 * Battle action kinds; None is what the menu returns for an unused key.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    public enum BattleActionType
    {
        None,
        Movement,
        Attack,
        Wait,
        Stugger
    }
}
