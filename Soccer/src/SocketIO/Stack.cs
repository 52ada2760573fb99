namespace SocketIO
{
	/// <summary>
	/// Filled by websocket threads and drained on the game thread, so every call locks.
	/// </summary>
	public class Stack<T>
	{
		private System.Collections.Generic.Stack<T> items = new System.Collections.Generic.Stack<T>();

		public void Push(T item)
		{
			lock (items)
				items.Push(item);
		}

		/// <summary>
		/// False, with item default, when empty.
		/// </summary>
		public bool Pop(out T item)
		{
			lock (items)
			{
				bool bHas = items.Count > 0;
				item = bHas ? items.Pop() : default(T);
				return bHas;
			}
		}
	}
}
