// Stand-in for the CMS host's command events (namespace Telerik). The host program is not rebuilt here.
using System;
using System.ComponentModel;

namespace Telerik
{
    public interface IEventExecute
    {
        event EventHandler<ExecutingEventArgs> Executing;
        event EventHandler<ExecutedEventArgs> Executed;
    }

    /// <summary>Raised before a command is carried out; setting Cancel stops it.</summary>
    public class ExecutingEventArgs : CancelEventArgs
    {
        public ExecutingEventArgs(string commandName, object data)
        {
            this.CommandName = commandName;
            this.Data = data;
        }

        public string CommandName { get; private set; }
        public object Data { get; private set; }
    }

    /// <summary>Raised after a command has been carried out.</summary>
    public class ExecutedEventArgs : EventArgs
    {
        public ExecutedEventArgs(string commandName, Guid id, Type type, object data)
        {
            this.CommandName = commandName;
            this.ID = id;
            this.Type = type;
            this.Data = data;
        }

        public string CommandName { get; private set; }
        public Guid ID { get; private set; }
        public Type Type { get; private set; }
        public object Data { get; private set; }
    }
}
