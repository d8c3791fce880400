using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step of the message manager's queues. The next command starts only after the promise
    /// of this one has settled.
    /// </summary>
    public interface ICommand
    {
        Promise<Exception> Execute();
    }
}
