using Cysharp.Threading.Tasks;

namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    /// <summary> Lets an entity choose the parameters of an action, one result per change. </summary>
    public abstract class BattleActionDecider
    {
        public abstract DeciderType DeciderType { get; }
        public abstract void MountDecider(EntityProperties entity);
        public abstract UniTask<BattleActionDecisionResult> GetDecision();
        public abstract void UnmountDecider();
    }
}
