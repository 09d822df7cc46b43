// Stand-in for the Tenjin SDK (Tenjin, BaseTenjin): prints connects and events.
using UnityEngine;

public static class Tenjin
{
    public static BaseTenjin getInstance(string apiKey)
    {
        return new BaseTenjin(apiKey);
    }
}

public class BaseTenjin
{
    private readonly string apiKey;

    public BaseTenjin(string apiKey)
    {
        this.apiKey = apiKey;
    }

    public void Connect()
    {
        Debug.Log("Tenjin.Connect " + apiKey);
    }

    public void SendEvent(string eventName)
    {
        Debug.Log("Tenjin.SendEvent " + eventName);
    }
}
