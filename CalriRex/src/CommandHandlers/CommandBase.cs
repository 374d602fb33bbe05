/*
 * Base for command holders: each subclass builds its ICommand once in its constructor and exposes
 * it here.
 */
using System.Windows.Input;

namespace CalriRex.CommandHandlers
{
    public abstract class CommandBase
    {
        public ICommand Command { get; protected set; }
    }
}
