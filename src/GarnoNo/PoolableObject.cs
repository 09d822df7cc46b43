/*
 * Base for pooled objects: Activate shows the object and then calls Init, while Deactivate calls
 * CleanUp, moves the object under the pooler and hides it.
 */
using UnityEngine;

namespace GarnoNo
{
    public abstract class PoolableObject : RGMonoBehaviour
    {
        public abstract void Init();
        public abstract void CleanUp();

        public void Activate()
        {
            gameObject.SetActive(true);
            Init();
        }

        public void Deactivate()
        {
            CleanUp();
            transform.SetParent(ObjectPooler.Instance.transform);
            gameObject.SetActive(false);
        }
    }
}
