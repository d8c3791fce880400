// Stand-in for the game's server: a refused call, answered with its message as the error.
using System;

namespace GameServer
{
    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }
}
