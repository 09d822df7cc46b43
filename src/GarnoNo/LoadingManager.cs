using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GarnoNo
{
    public class LoadingManager : MonoSingleton<LoadingManager>
    {
        public List<string> PermanentScenes;
        public bool WillLoadPermanentScenes;

        public string InitialScene = "Menu";
        public string PreviousScene = string.Empty;

        protected void Awake()
        {
            // Making sure that the Application always runs at 60 FPS.
            Application.targetFrameRate = 60;
            // Might not help making the game run better. Nevertheless, it's a good idea to include it.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // Called first when the game first starts.
        protected void Start()
        {
            Initialize();
            if (WillLoadPermanentScenes)
                LoadPermanentScenes();
        }

        // The main initialization process for this class.
        protected virtual void Initialize()
        {

            // Main Initial Scene to be loaded and active.
            LoadInitialScene();
        }

        private void Update()
        {

        }

        public virtual void LoadScene(string name)
        {
            // Pooled objects go back under the pooler first so they are not unloaded with the
            // outgoing scene.
            ObjectPooler.CallAllPooledObjects();
            string removingScene = LoadingManager.Instance.PreviousScene;
            SceneManager.UnloadSceneAsync(removingScene);
            // The unload is asynchronous, so both scenes may be loaded briefly. PreviousScene then
            // names the scene to unload on the next call.
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
            LoadingManager.Instance.PreviousScene = name;
        }

        public static void LoadInitialScene()
        {
            // If this Scene is the only Scene currently loaded, then...
            if (SceneManager.sceneCount == 1)
            {
                // Load the Initial Scene.
                SceneManager.LoadScene(Instance.InitialScene, LoadSceneMode.Additive);
                Instance.PreviousScene = Instance.InitialScene;
            }
            else
            {
                // When more than one scene is already open, the scene at index 1 is treated as the
                // current content scene.
                Instance.PreviousScene = SceneManager.GetSceneAt(1).name;
            }
        }

		private void LoadPermanentScenes()
		{
			foreach (string scene in PermanentScenes)
			{
				SceneManager.LoadScene(scene, LoadSceneMode.Additive);
			}
		}
	}
}
