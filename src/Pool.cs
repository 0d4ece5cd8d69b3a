using System.Collections.Generic;

/// <summary>
/// A stack of spare objects.
/// </summary>
public sealed class Pool<T> {
    private readonly Stack<T> items = new Stack<T>();

    public void Add(T item) {
        items.Push(item);
    }

    public T Pop() {
        return items.Pop();
    }

    public bool IsEmpty() {
        return items.Count == 0;
    }
}
