using System;

namespace GarnoNo
{
    [Serializable]
    public class ObjectPoolItem
    {
        /// <summary>
        /// Serializable, so a list of these can be filled in from the inspector.
        /// </summary>
        public PoolableObject ObjectToPool;
        public int AmountToPool;
        public bool ShouldExpand;
    }
}
