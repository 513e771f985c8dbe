/*
 * Base that records the latest component to run Awake as the static instance; with isPersistant,
 * the first one survives scene loads and later duplicates destroy their own object.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T instance;
    public bool isPersistant;
    public virtual void Awake()
    {
        if (isPersistant)
        {
            if (!instance)
            {
                instance = this as T;
            }
            else
            {
                DestroyObject(this.gameObject);
            }
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            instance = this as T;
        }
    }
}
