using UnityEngine;

namespace Code.Infrastructure.Utils
{
    /// <summary> Holds the one config asset of its type. </summary>
    public class SingleConfig<T> where T : ScriptableObject
    {
        public T Config { get; }

        public SingleConfig(T config) => Config = config;
    }
}
