using UnityEngine;

/// <summary>
/// Base of a behaviour that exists once per scene, reached through Instance. Awake registers the
/// component; before that, or once it is destroyed, Instance looks for one in the scene.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    /// <summary>
    /// Subclasses that override it call base.Awake(). The last one to wake is the instance.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this as T;
    }
}
