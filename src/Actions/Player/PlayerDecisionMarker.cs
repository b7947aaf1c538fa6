using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Player
{
    /// <summary> Shows the player the point being chosen. </summary>
    public class PlayerDecisionMarker : MonoBehaviour
    {
        public void Toggle(bool isOn) => gameObject.SetActive(isOn);
    }
}
