/*
 * Exception type for this namespace, passing the three standard Exception constructors through to
 * the base.
 */
using System;

namespace SocketIO
{
	public class SocketIOException : Exception
	{
		public SocketIOException() : base() {}
		public SocketIOException(string message) : base(message) {}
		public SocketIOException(string message, Exception innerException) : base(message, innerException) {}
	}
}
