/*
 * Action menu panel. SetEntityInfo stores the entity's actions and writes them as a numbered list,
 * and it must run before GetDecision, which reads that array. Open and Close only switch the
 * object on or off and complete at once. GetDecision checks the number keys once a frame until one
 * is pressed.
 */
using System.Linq;
using System.Threading;
using Code.OfficeGame.BattleMode.Actions;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Code.OfficeGame.BattleMode.UI
{
    /// <summary> The action menu: number key N picks the Nth action. </summary>
    public class BattleActionDecisionPanel : MonoBehaviour
    {
        [SerializeField] private Text menuText;
        private BattleActionType[] _battleActionTypes;

        public void SetEntityInfo(BattleActionType[] battleActionTypes)
        {
            _battleActionTypes = battleActionTypes;
            // Movement, Wait, Attack becomes "1 Movement  2 Wait  3 Attack".
            menuText.text = string.Join("  ", battleActionTypes.Select((x, i) => $"{i + 1} {x}"));
        }

        public UniTask Open(CancellationToken ctx)
        {
            gameObject.SetActive(true);
            return UniTask.CompletedTask;
        }

        public UniTask Close(CancellationToken ctx)
        {
            gameObject.SetActive(false);
            return UniTask.CompletedTask;
        }

        /// <summary> Waits for a number key; one with no action behind it gives None. </summary>
        public async UniTask<BattleActionType> GetDecision(CancellationToken ctx)
        {
            while (true)
            {
                await UniTask.Yield(PlayerLoopTiming.Update, ctx);
                // Lower keys are checked first. Alpha0, and any key past the end of the list, give
                // None, so with three actions Alpha4 gives None.
                for (int i = 0; i <= 9; i++)
                {
                    if (Input.GetKeyDown(KeyCode.Alpha0 + i))
                        return i >= 1 && i <= _battleActionTypes.Length ? _battleActionTypes[i - 1] : BattleActionType.None;
                }
            }
        }
    }
}
