using System.Collections.Generic;

namespace ddNet.BaseLogic.Helpers
{
	/// <summary>
	/// Remembers the last capacity items enqueued; each new one pushes out the oldest.
	/// </summary>
	public class LogRingBuffer<T>
	{
		private readonly Queue<T> items = new Queue<T>();
		private readonly int capacity;

		public LogRingBuffer(int capacity)
		{
			this.capacity = capacity;
		}

		public void Enqueue(T item)
		{
			items.Enqueue(item);
			while (items.Count > capacity)
			{
				items.Dequeue();
			}
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}
	}
}
