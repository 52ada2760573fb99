namespace SocketIO
{
	/// <summary>
	/// Filled by websocket threads and drained on the game thread, so every call locks.
	/// </summary>
	public class Queue<T>
	{
		private System.Collections.Generic.Queue<T> items = new System.Collections.Generic.Queue<T>();

		public void Enqueue(T item)
		{
			lock (items)
				items.Enqueue(item);
		}

		/// <summary>
		/// False, with item default, when empty.
		/// </summary>
		public bool Dequeue(out T item)
		{
			lock (items)
			{
				bool bHas = items.Count > 0;
				item = bHas ? items.Dequeue() : default(T);
				return bHas;
			}
		}
	}
}
