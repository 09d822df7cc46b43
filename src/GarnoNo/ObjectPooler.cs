/*
 * Keeps prebuilt, inactive copies of prefabs and hands them out on request. The copies are keyed
 * by the full runtime type name of each prefab's PoolableObject component. Start fills the lists
 * from ItemsToPool. GetPooledObject returns the first inactive copy of a type, spawns one more if
 * that item allows expanding, and activates the result. Every spawned copy is also kept in
 * PooledObjects, so CallAllPooledObjects can deactivate all of them and place them back under the
 * pooler.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace GarnoNo
{
    public class ObjectPooler : MonoSingleton<ObjectPooler>
    {

        public List<ObjectPoolItem> ItemsToPool;
        /// <summary>
        /// The key is the concrete subclass name from GetType, not the declared type, so lookups
        /// must use that same concrete name.
        /// </summary>
        public Dictionary<string, List<PoolableObject>> PoolDictionary;

        public List<PoolableObject> PooledObjects;

        void Start()
        {
            // The dictionary is only created here, so GetPooledObject and SpawnObject called
            // before Start fail on a null dictionary.
            PoolDictionary = new Dictionary<string, List<PoolableObject>>();
            foreach (var item in ItemsToPool)
            {
                for (int i = 0; i < item.AmountToPool; i++)
                {
                    SpawnObject(item);
                }
            }
        }

        void Awake()
        {
        }

        public static void CallAllPooledObjects()
        {

            foreach(PoolableObject poolableObject in ObjectPooler.Instance.PooledObjects)
            {
                // Deactivate also runs CleanUp on objects that were already inactive, and it
                // reparents them to the pooler itself as well.
                poolableObject.Deactivate();
                poolableObject.transform.SetParent(ObjectPooler.Instance.transform);
            }
        }

		public PoolableObject GetPooledObject(string typeName)
		{
			PoolableObject pooledObject = null;
			List<PoolableObject> list = GetList(typeName);
			if (list != null)
			{
                // An object counts as free when it is inactive in the hierarchy, which is also
                // true of an active object under an inactive parent.
                pooledObject = list.FirstOrDefault(o => !o.gameObject.activeInHierarchy);

                if (pooledObject == null)
                {
                    //if need extend
                    ObjectPoolItem item = ItemsToPool.FirstOrDefault(o => o.ObjectToPool.GetType().FullName == typeName);
                    if (item.ShouldExpand)
                    {
                        pooledObject = SpawnObject(item);
                    }

                }

                if (pooledObject != null)
                {
                    pooledObject.Activate();
                }
            }
			return pooledObject;
		}

        public T GetPooledObject<T>() where T : Component
        {
            // The lookup uses T's full name, so T must be the exact pooled subclass. A base type
            // or another component type finds no list, logs the error and returns null.
            PoolableObject go = GetPooledObject(typeof(T).FullName);
            T component = go != null ? go.GetComponent<T>() : null;
            if (component == null)
            {
                Debug.LogError("Component: " + typeof(T) + " does not exist in PooledObject.");
                if (go != null)
                {
                    // A copy that lacks the component is deactivated again, so it goes straight
                    // back to the pool.
                    go.Deactivate();
                }
            }

            return component;
        }

        private List<PoolableObject> GetList(string type)
        {
            List<PoolableObject> list = null;
            if (PoolDictionary.ContainsKey(type))
                list = PoolDictionary[type];
            return list;
        }

        private PoolableObject SpawnObject(ObjectPoolItem item)
        {
            // Instantiate on a component clones its whole GameObject. Deactivating it at once
            // keeps the copy out of play until it is requested.
            PoolableObject pooledObject = Instantiate(item.ObjectToPool);
            pooledObject.gameObject.SetActive(false);
            pooledObject.transform.SetParent(transform);

            List<PoolableObject> objs = GetList(item.ObjectToPool.GetType().FullName);

            if(objs == null)
            {
                objs = new List<PoolableObject>();
                PoolDictionary.Add(item.ObjectToPool.GetType().FullName, objs);
            }

            objs.Add(pooledObject);

            PooledObjects.Add(pooledObject);

            return pooledObject;
        }

    }
}
