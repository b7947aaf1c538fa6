/*
 * Holds an entity's body-part box colliders and checks, on request, which colliders on the HitBox
 * layer overlap one part's box. Awake turns the serialized part list into a lookup and switches
 * the boxes off, so they serve only as shapes for the overlap query. Each check passes every
 * overlapping collider outside this entity's own hierarchy root to the caller's callback, triggers
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.HitBoxes
{
    public class EntityHitBoxes : MonoBehaviour
    {
        /// <summary> One entry of bodyParts, which Awake builds: the engine serializes no dictionary. </summary>
        [Serializable]
        public struct BodyPart
        {
            public HitBoxPartType partType;
            public BoxCollider boxCollider;
        }

        [SerializeField] 
        private BodyPart[] bodyPartColliders;

        /// <summary>
        /// Each part's collider, built in Awake; a part missing from it throws
        /// KeyNotFoundException in CheckHitsForCurrentFrame.
        /// </summary>
        private Dictionary<HitBoxPartType, BoxCollider> bodyParts;
        
        private LayerMask _hitBoxLayerMask;

        private void Awake()
        {
            // ToDictionary throws ArgumentException if two entries share a part type.
            bodyParts = bodyPartColliders.ToDictionary(x => x.partType, x => x.boxCollider);
            foreach (var boxCollider in bodyParts.Values)
            {
                boxCollider.enabled = false;
            }
            _hitBoxLayerMask = LayerMask.GetMask("HitBox");
        }

        /// <summary>
        /// Reused buffer: a check reports at most 8 overlaps, and any further ones are dropped.
        /// </summary>
        private readonly Collider[] _hitResults = new Collider[8];
        
        public void CheckHitsForCurrentFrame(Action<Collider> onNewTargetHit, HitBoxPartType hitBoxPartType)
        {
            var boxCollider = bodyParts[hitBoxPartType];
            
            var boxTransform = boxCollider.transform;

            // Трансформ мирового центра коллайдера
            Vector3 hitCenter = boxTransform.TransformPoint(boxCollider.center);
            // Gives the half-size in world units. For example, size (2,1,1) with lossy scale
            // (1,2,1) gives (1,1,0.5).
            Vector3 halfExtents = Vector3.Scale(boxCollider.size * 0.5f, boxTransform.lossyScale);
            var rotation = boxTransform.rotation;
            
            int count =Physics.OverlapBoxNonAlloc(hitCenter, halfExtents, _hitResults, rotation, _hitBoxLayerMask, QueryTriggerInteraction.Collide);
            for (int i = 0; i < count; i++)
            {
                var hit = _hitResults[i];
                
                Debug.Log($"Попадание по {hit.name}");
                if (hit.transform.root == this.transform.root)
                    continue; // Пропускаем себя
                
                onNewTargetHit?.Invoke(hit);
            }
        }
    }
}
