using UnityEngine;

/// <summary>
/// A pooled behaviour. OnEnabled and OnDisabled come from Get and Kill, not from the engine's
/// enabled flag, which only switches Update.
/// </summary>
public abstract class Recyclable<T> : MonoBehaviour where T : Recyclable<T> {
    private static readonly Pool<T> spares = new Pool<T>();

    public static T Get() {
        T item = spares.IsEmpty() ? new GameObject(typeof(T).Name).AddComponent<T>() : spares.Pop();
        item.gameObject.SetActive(true);
        item.OnEnabled();
        return item;
    }

    public void Kill() {
        OnDisabled();
        gameObject.SetActive(false);
        spares.Add((T)this);
    }

    protected virtual void Awake() {
    }

    protected virtual void OnEnabled() {
    }

    protected virtual void OnDisabled() {
    }
}
