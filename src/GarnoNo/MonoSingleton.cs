using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Instance is looked up lazily, because most managers declare their own Awake, which hides the
    /// one here. A destroyed instance compares equal to null, so the new object of a reloaded scene
    /// is found again. Init runs once per instance.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;
        private bool isInitialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance != null)
                    {
                        instance.InitOnce();
                    }
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }
            InitOnce();
        }

        private void InitOnce()
        {
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;
            Init();
        }

        public virtual void Init()
        {
        }
    }
}
