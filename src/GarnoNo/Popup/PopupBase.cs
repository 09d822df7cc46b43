/*
 * Base for popups. Close either waits in a coroutine and then closes, or at once notifies OnClose
 * listeners, returns pooled children to the pooler and destroys the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo.Popup
{
    public class PopupBase : RGMonoBehaviour
    {
        public UnityAction<PopupBase> OnClose;

        public virtual void Close(float delay = 0f)
        {
            if (delay > 0)
            {
                StartCoroutine(DelayedClose(delay));
            }
            else
            {
                if (OnClose != null)
                {
                    OnClose(this);
                }

                // Pooled objects are moved under the pooler and deactivated first, so that Destroy
                // on this object does not take them with it.
                var pooledObjects = transform.GetComponentsInChildren<PoolableObject>();
                foreach (var pooledObject in pooledObjects)
                {
                    pooledObject.transform.SetParent(ObjectPooler.Instance.transform);
                    pooledObject.Deactivate();
                }

                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        IEnumerator DelayedClose(float delay)
        {
            yield return new WaitForSeconds(delay);
            Close();
        }
    }
}
