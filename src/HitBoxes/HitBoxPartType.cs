/*
 * Body parts that can carry hit colliders; RightHand is the only one.
 */
namespace Code.OfficeGame.BattleMode.HitBoxes
{
    public enum HitBoxPartType
    {
        RightHand
    }
}
