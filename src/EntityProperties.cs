/*
 * Per-entity data the battle reads: animator, menu actions, hit boxes and move speed, plus an id
 * and a position snapshot.
 */
using Code.Game.Entities;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.HitBoxes;
using UnityEngine;

namespace Code.OfficeGame.BattleMode
{
    public class EntityProperties : MonoBehaviour
    {
        public Animator animator;
        /// <summary> The actions its menu offers. </summary>
        public BattleActionType[] battleActionTypes;
        public EntityHitBoxes hitBoxes;
        /// <summary> Units a second. </summary>
        public float moveSpeed = 3f;

        /// <summary>
        /// The id is built from the GameObject name, so two entities with the same name get equal
        /// ids.
        /// </summary>
        public EntityId GetEntityId() => new EntityId(name);

        public EntitySnapshot GetSnapshot() => new EntitySnapshot(transform.position, transform.rotation);

        public void RestoreSnapshot(EntitySnapshot snapshot)
        {
            transform.position = snapshot.Position;
            transform.rotation = snapshot.Rotation;
        }
    }
}
