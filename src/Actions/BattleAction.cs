/*
 * Base for a battle action. The timeline registers each action under its ActionType and picks a
 * decider by DeciderType. It calls MountAndGetFrames once a decision exists, then calls Tick every
 * fixed frame with the data that mount returned.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.Timeline;

namespace Code.OfficeGame.BattleMode.Actions
{
    public abstract class BattleAction
    {
        // Действие-хранитель
        protected BattleTimeline battleTimeline;
        public abstract void Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult, 
            BattleActionData battleActionData);

        public abstract BattleActionType ActionType { get; }
        
        public abstract DeciderType DeciderType { get; }
        public abstract BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result);
        public void SetBattleTimeline(BattleTimeline battleTimeline) => this.battleTimeline = battleTimeline;
    }
}
