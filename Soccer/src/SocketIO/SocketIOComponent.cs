/*
 * Exposes SharpSocketIO under the SocketIOComponent name without adding members.
 */
using UnityEngine;

namespace SocketIO
{
    public class SocketIOComponent : SharpSocketIO
    {
    }
}
