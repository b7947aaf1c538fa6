/*
 * Player decider for a frame count. Each GetDecision call waits one frame at a time until W, S,
 * Return or Escape is pressed, then returns a result, so the caller must call again to follow
 * further changes. The count persists between calls and is reset to 60 only by MountDecider.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Player
{
    /// <summary>
    /// W/S raise or lower the number of frames by FramesStep, Return confirms, Escape cancels.
    /// </summary>
    public class PlayerFramesDecider : BattleActionDecider
    {
        private const int DefaultFrames = 60;
        private const int FramesStep = 10;
        private int _frames;
        private EntityProperties _entity;

        public override DeciderType DeciderType => DeciderType.Frames;

        public override void MountDecider(EntityProperties entity)
        {
            _entity = entity;
            _frames = DefaultFrames;
        }

        public override async UniTask<BattleActionDecisionResult> GetDecision()
        {
            while (true)
            {
                // Throws OperationCanceledException once the entity is destroyed, which ends the
                // decision.
                await UniTask.Yield(PlayerLoopTiming.Update, _entity.destroyCancellationToken);
                // W is checked before S, one step a frame. Starting from 10, one S gives max(1, 0)
                // = 1, and a W after that gives 11, not 10.
                int step = Input.GetKeyDown(KeyCode.W) ? FramesStep : Input.GetKeyDown(KeyCode.S) ? -FramesStep : 0;
                // At least one frame, which the wait needs to finish.
                _frames = Mathf.Max(1, _frames + step);
                if (step != 0)
                    Debug.Log($"Кадров: {_frames}");

                // Return and Escape take precedence, so a frame with both W and Return returns
                // Decided with the raised count.
                BattleActionDecisionResultCode? resultCode = Input.GetKeyDown(KeyCode.Return) ? BattleActionDecisionResultCode.Decided
                    : Input.GetKeyDown(KeyCode.Escape) ? BattleActionDecisionResultCode.CancelDecision
                    : step != 0 ? BattleActionDecisionResultCode.Deciding
                    : null;
                if (resultCode != null)
                    return new FramesDecisionResult() { ResultCode = resultCode.Value, Frames = _frames };
            }
        }

        public override void UnmountDecider()
        {
        }
    }
}
