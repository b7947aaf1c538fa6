/*
 * Abstract asset base for souls; it declares no data or behaviour.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Souls
{
    [Config("Configs/Soul", true)]
    public abstract class Soul : ScriptableObject
    { }
}
