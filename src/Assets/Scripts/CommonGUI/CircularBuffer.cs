using System.Collections.Generic;

// The last items put, up to its capacity; the oldest go first.
public class CircularBuffer<T>
{
    private Queue<T> items = new Queue<T>();
    private int capacity;

    public CircularBuffer(int capacity)
    {
        this.capacity = capacity;
    }

    public void Put(T item)
    {
        if (items.Count == capacity)
        {
            items.Dequeue();
        }
        items.Enqueue(item);
    }

    public T[] ToArray()
    {
        return items.ToArray();
    }
}
