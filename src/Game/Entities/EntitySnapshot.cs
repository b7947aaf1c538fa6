/*
 * Read-only pair of position and rotation, the only state EntityProperties saves and restores for
 * an entity.
 */
using UnityEngine;

namespace Code.Game.Entities
{
    public readonly struct EntitySnapshot
    {
        public readonly Vector3 Position;
        public readonly Quaternion Rotation;

        public EntitySnapshot(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }
    }
}
