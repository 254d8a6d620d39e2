// Stand-in for NGUI's BetterList<T>: a growable array list.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer = new T[8];

	public int size;

	public void Add(T Item)
	{
		if (size == buffer.Length)
			System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = Item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++)
			yield return buffer[i];
	}
}
