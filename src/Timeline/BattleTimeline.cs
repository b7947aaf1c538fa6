/*
 * Runs a battle as fixed 60 Hz ticks that pause whenever an entity's action data reports Finished,
 * then asks the player for new actions. Live per-entity state sits in two maps keyed by EntityId,
 * one for decision results and one for action data. SimulateSingleFrame ticks every entity that
 * has both, then steps animators and physics. While the player decides, each tentative decision is
 * previewed by replaying its frames in a loop, with snapshots restored between passes.
 * RunBattleLoopAsync builds the entity map the other methods rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Code.Game.Entities;
using Code.Game.OfficeGame.BattleMode;
using Code.Infrastructure.Camera;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Cysharp.Threading.Tasks;
using R3;
using Code.OfficeGame.BattleMode.UI;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Timeline
{
    // Реализует логику прокручивания кадров битвы и FixedUpdate
    public class BattleTimeline
    {
        // Для более стабильного обсчета физики в FixedUpdate
        public const int TicksPerSecond = 60;
        /// <summary>
        /// About 0.0167 s. Every simulated frame advances actions, animators and physics by exactly
        /// this step, whatever the render frame rate.
        /// </summary>
        public const float TickDelta = 1f / TicksPerSecond;
        
        private readonly BattleTimelinePanel _timelinePanel;
        /// <summary>
        /// Counts real battle ticks from 0 on each run; only PlayTimelineUntilPause advances it, so
        /// preview passes leave it unchanged.
        /// </summary>
        private readonly ReactiveProperty<int> _currentBattleFrame = new (0);
        public ReadOnlyReactiveProperty<int> CurrentBattleFrame => _currentBattleFrame;
        private DisposableBag _battleSubscriptions;
        private Dictionary<BattleActionType, BattleAction> _battleActions;
        private Dictionary<DeciderType, BattleActionDecider> _battleActionDeciders;
        private Dictionary<EntityId, EntityProperties> _entities;
        private BattleActionDecisionPanel _battleActionDecisionPanel;
        
        private Dictionary<EntityId, BattleActionData> _battleActionDatas = new ();
        private Dictionary<EntityId, BattleActionDecisionResult> _actionDecisionResults = new ();

        private CameraStateMachine _cameraStateMachine;
        
        public BattleTimeline(
            BattleTimelinePanel timelinePanel, 
            IEnumerable<BattleAction> battleActions, 
            IEnumerable<BattleActionDecider> battleActionDeciders,
            BattleActionDecisionPanel battleActionDecisionPanel,
            CameraStateMachine cameraStateMachine)
        {
            _cameraStateMachine = cameraStateMachine;
            _battleActionDecisionPanel = battleActionDecisionPanel;
            _timelinePanel = timelinePanel;
            _battleActions = new Dictionary<BattleActionType, BattleAction>();
            foreach (var battleAction in battleActions)
            {
                battleAction.SetBattleTimeline(this);
                // Add throws ArgumentException if two actions share an ActionType, as ToDictionary
                // below does for duplicate DeciderTypes.
                _battleActions.Add(battleAction.ActionType, battleAction);
            }
            _battleActionDeciders = battleActionDeciders.ToDictionary(x => x.DeciderType);
        }
        
        public async UniTask RunBattleLoopAsync(List<EntityProperties> entities, CancellationToken ctx)
        {
            _entities = entities.ToDictionary(x => x.GetEntityId());
            _currentBattleFrame.Value = 0;
            _battleSubscriptions = new DisposableBag();
            try
            {   
                // An R3 ReactiveProperty sends its current value on subscribe, so the panel first
                // receives frame 0.
                _currentBattleFrame.Subscribe(_timelinePanel.OnFrameTick).AddTo(ref _battleSubscriptions);
                
                // Первое принятие решений
                await DecideActions(_entities.Keys.ToArray(), ctx);

                while (!ctx.IsCancellationRequested)
                {
                    // Only entities whose action data reports Finished get new orders; the rest
                    // keep their current action when ticking resumes.
                    var entitiesNeedOrders = await PlayTimelineUntilPause(ctx);
                    // Cancellation inside UniTask.Yield throws OperationCanceledException instead,
                    // and that still runs the finally that disposes the subscriptions.
                    if(ctx.IsCancellationRequested) return;
                    await DecideActions(entitiesNeedOrders, ctx);
                }
            }
            finally
            {
                _battleSubscriptions.Dispose();
            }
        }

        private async UniTask<EntityId[]> PlayTimelineUntilPause(CancellationToken ctx)
        {

            // Fixed-step accumulator on unscaled time, so Time.timeScale has no effect. A 0.05 s
            // render frame runs about three 1/60 s ticks and carries the remainder to the next
            // frame.
            float accumulator = 0f;
            
            while (!ctx.IsCancellationRequested)
            {
                await UniTask.Yield(PlayerLoopTiming.Update, ctx);
                accumulator += Time.unscaledDeltaTime;
                while (accumulator >= TickDelta)
                {
                    accumulator -= TickDelta;
                    _currentBattleFrame.Value++;

                    // Returns on the first tick that leaves any data Finished; the ticks still
                    // owed for this render frame and the accumulated remainder are dropped.
                    EntityId[] readyEntities = SimulateSingleFrame(_entities);
                    if(readyEntities.Length > 0)
                        return readyEntities;
                }
            }

            return null;
        }
        
        
        /// <summary>
        /// Replays the next frameCount ticks over and over until ctx is cancelled. Every
        /// snapshotted entity is restored before each pass and once more at the end, so the live
        /// battle is left as it was when the preview began.
        /// </summary>
        private async UniTask PreviewBattleLoopAsync(int frameCount, Dictionary<EntityId, EntityProperties> entities, CancellationToken ctx)
        {
            // Снимки для восстановления сущностей после предпросмотра
            Dictionary<EntityId, BattleActionData> actionDataSnapshots = new();
            Dictionary<EntityId, BattleActionDecisionResult> resultsSnapshots = new();
            Dictionary<EntityId, EntitySnapshot> entitySnapshots = new();
            foreach (var (entityId, entity) in entities)
            {
                // An entity without both a result and data is not snapshotted, and
                // RestoreFromSnapshots then skips it.
                if(!_actionDecisionResults.TryGetValue(entityId, out var actionDecisionResult) || 
                   !_battleActionDatas.TryGetValue(entityId, out var battleActionData))
                    continue;
                resultsSnapshots.Add(entityId, actionDecisionResult.GetSnapshot());
                actionDataSnapshots.Add(entityId, battleActionData.GetSnapshot());
                entitySnapshots.Add(entityId, entity.GetSnapshot());
            }

            try
            {
                while(!ctx.IsCancellationRequested)
                {
                    RestoreFromSnapshots(entities, resultsSnapshots, actionDataSnapshots, entitySnapshots);
                    // AttachExternalCancellation ends this await as soon as ctx is cancelled, so
                    // the final restore does not wait for the pass to notice.
                    await PlayTimelineForCertainFrames(frameCount, ctx)
                            .AttachExternalCancellation(ctx);
                }
            }
            finally
            {
                RestoreFromSnapshots(entities, resultsSnapshots, actionDataSnapshots, entitySnapshots);
            }
            
        }

        /// <summary>
        /// Writes snapshot state back into the live entries. If the live action type differs from
        /// the snapshot, a copy of the snapshot replaces the entry; otherwise its values are
        /// copied in. The snapshots themselves are never ticked, so every pass starts alike.
        /// </summary>
        private void RestoreFromSnapshots(Dictionary<EntityId, EntityProperties> entities, Dictionary<EntityId, BattleActionDecisionResult> resultsSnapshots,
            Dictionary<EntityId, BattleActionData> actionDataSnapshots, Dictionary<EntityId, EntitySnapshot> entitySnapshots)
        {
            foreach (var (entityId, entity) in entities)
            {
                if(!resultsSnapshots.TryGetValue(entityId, out var actionDecisionResult) || 
                   !actionDataSnapshots.TryGetValue(entityId, out var battleActionData))
                    continue;
                
                // The result's action type decides for both entries, because a data object's
                // RestoreSnapshot fully applies only its own type. For example, Wait data given a
                // Movement snapshot takes just TotalFrames. TryAdd succeeds where a pass removed
                // finished entries.
                bool isReplaced = false;
                if (!_actionDecisionResults.TryAdd(entityId, actionDecisionResult.GetSnapshot()))
                {
                    isReplaced = actionDecisionResult.ActionType != _actionDecisionResults[entityId].ActionType;
                    if(isReplaced)
                        _actionDecisionResults[entityId] = actionDecisionResult.GetSnapshot();
                    else
                        _actionDecisionResults[entityId]?.RestoreSnapshot(actionDecisionResult);
                }

                if (!_battleActionDatas.TryAdd(entityId, battleActionData.GetSnapshot()))
                {
                    if(isReplaced)
                        _battleActionDatas[entityId] = battleActionData.GetSnapshot();
                    else
                        _battleActionDatas[entityId]?.RestoreSnapshot(battleActionData);
                }
                // entitySnapshots holds every id that the other two snapshot maps hold, since all
                // three were filled in the same loop, so this lookup finds it.
                entity.RestoreSnapshot(entitySnapshots[entityId]);
            }
        }
        
        // Прокручивает время на определенное количество кадров
        private async UniTask PlayTimelineForCertainFrames(int frameCount, CancellationToken ctx)
        {
            float accumulator = 0f;
            // Runs exactly frameCount ticks unless cancelled; at 60 ticks per second, 90 frames
            // take 1.5 s of real time.
            while (frameCount > 0 && !ctx.IsCancellationRequested)
            {
                await UniTask.Yield(PlayerLoopTiming.Update, ctx);
                accumulator += Time.unscaledDeltaTime;
                while (accumulator >= TickDelta)
                {
                    accumulator -= TickDelta;
                    frameCount--;
                    EntityId[] readyEntities = SimulateSingleFrame(_entities);
                    if (readyEntities.Length > 0)
                    {
                        // Finished entities are dropped from both maps so they are not ticked for
                        // the rest of the pass; the next restore puts them back.
                        foreach (EntityId entityID in readyEntities)
                        {
                            _battleActionDatas.Remove(entityID);
                            _actionDecisionResults.Remove(entityID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ticks every entity that has both a result and data, then steps physics once for all of
        /// them. Returns the ids of every Finished entry in the whole data map.
        /// </summary>
        private EntityId[] SimulateSingleFrame(Dictionary<EntityId, EntityProperties> inEntities)
        {
            foreach (var (entityId, entity) in inEntities)
            {
                if(!_actionDecisionResults.TryGetValue(entityId, out var actionDecisionResult) || 
                   !_battleActionDatas.TryGetValue(entityId, out var battleActionData))
                    continue;

                _battleActions[actionDecisionResult.ActionType]
                    .Tick(TickDelta, entity, actionDecisionResult, battleActionData);

                // The animator is advanced by the fixed step too, so poses follow simulated
                // frames, previews included.
                entity.animator.Update(TickDelta);
            }
            
            // Physics advances by one tick here. SyncTransforms then applies pending Transform
            // changes to the physics scene, so the next tick's overlap queries see current poses.
            Physics.Simulate(TickDelta);
            Physics.SyncTransforms();
            
            return _battleActionDatas
                .Where(x => x.Value.Finished)
                .Select(x => x.Key)
                .ToArray();
        }
        
        
        // == ПРИНЯТИЯ РЕШЕНИЙ ==
        private async UniTask DecideActions(EntityId[] entities, CancellationToken ctx)
        {
            foreach (var entityId in entities)
            {
                var (decisionResult, battleActionData) = await DecideAction(ctx, _entities[entityId]);
                _actionDecisionResults[entityId] = decisionResult;
                _battleActionDatas[entityId] = battleActionData;
            }
        }
        
        
        /// <summary>
        /// The player chooses an action type in the panel, then that action's decider supplies
        /// results. A Deciding result is stored live and previewed while the decider is asked
        /// again. CancelDecision goes back to the panel, and any other code ends the loop.
        /// </summary>
        private async UniTask<(BattleActionDecisionResult, BattleActionData)> DecideAction(CancellationToken ctx, EntityProperties entity)
        {
            _battleActionDecisionPanel.SetEntityInfo(entity.battleActionTypes);
            var decidedActionType = BattleActionType.None;
            BattleActionDecisionResult decisionResult = null;
            BattleActionData actionData = null;

            EntityId entityId = entity.GetEntityId();
            BattleActionData entityActionDataSnapshot = null;
            BattleActionDecisionResult entityResultSnapshot = null;
            if (_battleActionDatas.TryGetValue(entityId, out var battleActionData))
                entityActionDataSnapshot = battleActionData.GetSnapshot();

            if (_actionDecisionResults.TryGetValue(entityId, out var actionDecisionResult))
            {
                entityResultSnapshot = actionDecisionResult.GetSnapshot();
                _timelinePanel.SetPreviousActionText(entityResultSnapshot.ActionType.ToString());
            }

            while (decidedActionType == BattleActionType.None || ctx.IsCancellationRequested)
            {
                // The cast throws InvalidCastException if the camera is not in its battle-mode
                // state. The flag stays set while the panel is open and is cleared before the
                // decider runs.
                Cursor.lockState = CursorLockMode.Confined;
                ((CameraBattleModeState)_cameraStateMachine.CurrentBaseState).battleDeciding = true;
                
                await _battleActionDecisionPanel.Open(ctx);
                decidedActionType = await _battleActionDecisionPanel.GetDecision(ctx);
                if (decidedActionType == BattleActionType.None)
                    continue;
                
                var deciderType = _battleActions[decidedActionType].DeciderType;
                // The decider is mounted for each chosen action type and unmounted once its inner
                // loop ends normally.
                _battleActionDeciders[deciderType].MountDecider(entity);

                // Each Deciding result cancels the previous preview and starts a new one with its
                // own token source, linked to the battle's.
                var previewCancellationSource = new CancellationTokenSource();
                try
                {
                    while (!ctx.IsCancellationRequested)
                    {
                        Cursor.lockState = CursorLockMode.Locked;
                        ((CameraBattleModeState)_cameraStateMachine.CurrentBaseState).battleDeciding = false;

                        await _battleActionDecisionPanel.Close(ctx);
                        decisionResult = await _battleActionDeciders[deciderType].GetDecision();
                        // The chosen type is written into the result so SimulateSingleFrame
                        // dispatches it to this action.
                        decisionResult.ActionType = decidedActionType;
                    
                        // On the first pass this cancels the unused initial source; after that it
                        // stops the preview started by the previous Deciding result.
                        previewCancellationSource.Cancel();
                        previewCancellationSource.Dispose();
                        // Mounted once the cancelled preview has put the entities back.
                        actionData = _battleActions[decidedActionType].MountAndGetFrames(entity, decisionResult);

                        switch (decisionResult.ResultCode)
                        {
                            case BattleActionDecisionResultCode.Deciding:
                                _actionDecisionResults[entityId] = decisionResult;
                                _battleActionDatas[entityId] = actionData;

                                previewCancellationSource = CancellationTokenSource.CreateLinkedTokenSource(ctx);
                                // Runs in the background while the next decider result is awaited;
                                // with TotalFrames 90, the preview loops over the coming 1.5 s.
                                PreviewBattleLoopAsync(actionData.TotalFrames, _entities, previewCancellationSource.Token).Forget();
                                continue;
                        
                            case BattleActionDecisionResultCode.CancelDecision:
                                decidedActionType = BattleActionType.None;
                                break;
                        }
                        break;
                    }
                }
                finally
                {
                    // Stops a preview still running when the battle is cancelled or the decider throws.
                    if (!previewCancellationSource.IsCancellationRequested)
                        previewCancellationSource.Cancel();
                    previewCancellationSource.Dispose();
                }
                _battleActionDeciders[deciderType].UnmountDecider();
            }
            // TryAdd fails when a Deciding result already sits in the map, so its fields are
            // restored from the earlier copy; DecideActions then stores the returned pair in its
            // place.
            if (entityResultSnapshot != null && !_actionDecisionResults.TryAdd(entityId, entityResultSnapshot))
                _actionDecisionResults[entityId]?.RestoreSnapshot(entityResultSnapshot);
                            
            if (entityActionDataSnapshot != null && !_battleActionDatas.TryAdd(entityId, entityActionDataSnapshot))
                _battleActionDatas[entityId]?.RestoreSnapshot(entityActionDataSnapshot);

            // Если вышли из цикла - то решишили
            if(decisionResult == null || actionData == null)
                throw new ArgumentNullException(nameof(decisionResult));
            
            return (decisionResult, actionData);
        }
        
        
        /// <summary>
        /// Replaces an entity's live data and result outright, with no panel or decider. During a
        /// preview, a changed action type makes RestoreFromSnapshots replace these entries with
        /// snapshot copies.
        /// </summary>
        public void ForceDecideAction(EntityId entityId, BattleActionData forcedBattleActionData, BattleActionDecisionResult forcedBattleActionDataResult)
        {
            _battleActionDatas[entityId] = forcedBattleActionData;
            _actionDecisionResults[entityId] = forcedBattleActionDataResult;
            
            Debug.Log($"Задано действие {forcedBattleActionDataResult.ActionType} для {entityId}");
        }
    }
}
