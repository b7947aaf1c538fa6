/*
 * Timeline panel text: the current frame as "Frame N" and the previous action's text, each in its
 * own Text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Code.OfficeGame.BattleMode.UI
{
    public class BattleTimelinePanel : MonoBehaviour
    {
        [SerializeField] private Text frameText;
        [SerializeField] private Text previousActionText;

        public void OnFrameTick(int frame) => frameText.text = $"Frame {frame}";

        public void SetPreviousActionText(string text) => previousActionText.text = $"Previous action: {text}";
    }
}
