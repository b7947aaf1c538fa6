/*
 * Soul asset type that the editor creates through the Configs/Soul menu.
 */
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Souls
{
    [CreateAssetMenu(fileName = "Soul", menuName = "Configs/Soul")]
    public class PlayerSoul : Soul
    {
    }
}
