using UnityEngine;

/// <summary>
/// One instance per type, registered in Awake; before that Awake has run, GetInstance finds the
/// object in the scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T _instance;

    public static T GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindFirstObjectByType<T>(FindObjectsInactive.Include);
        }
        return _instance;
    }

    protected virtual void Awake()
    {
        _instance = (T)this;
    }
}
