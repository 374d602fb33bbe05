using CalriRex.Data.Messages;
using System.Windows.Input;

namespace CalriRex.Services
{
	/// <summary>
	/// Handles sending messages across the bridge
	/// </summary>
    public interface IBridgeRequestDispatcher
    {
	    /// <summary>
	    /// Registers a command to handle a bridge action and invokes it when a response is received
	    /// </summary>
	    /// <typeparam name="TBridgeRequest">The trigger type for the command (matches the request action)</typeparam>
	    /// <param name="commandHandler">The command to invoke on the returned request</param>
	    void RegisterCommandHandler<TBridgeRequest>(ICommand commandHandler) where TBridgeRequest : BridgeRequestBase;

		/// <summary>
		/// Dispatches a message over the bridge with the specified model as the message content
		/// </summary>
		/// <typeparam name="TBridgeRequest">The trigger type of the request</typeparam>
		/// <param name="model">The data to send along with the request</param>
		void Send<TBridgeRequest>(object model = null) where TBridgeRequest : BridgeRequestBase;
    }
}
