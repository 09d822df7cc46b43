using UnityEngine;
#if FACEBOOK
#endif
public class FacebookManager : MonoBehaviour
{
    private void Awake()
    {
    }

    private void InitCallback()
    {
    }


    private void OnHideUnity(bool isGameShown)
    {
    }
}
