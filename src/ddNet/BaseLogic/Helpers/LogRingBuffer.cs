using System.Collections.Generic;

namespace ddNet.BaseLogic.Helpers
{
	/// <summary>
	/// Remembers the last Capacity items enqueued; each new one pushes out the oldest.
	/// </summary>
	public class LogRingBuffer<T>
	{
		private readonly Queue<T> items = new Queue<T>();

		public LogRingBuffer(int capacity)
		{
			Capacity = capacity;
		}

		public int Capacity { get; private set; }

		public int Count
		{
			get { return items.Count; }
		}

		public void Enqueue(T item)
		{
			items.Enqueue(item);
			while (items.Count > Capacity)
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
