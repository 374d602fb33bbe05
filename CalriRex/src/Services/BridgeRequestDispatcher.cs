/*
 * Passes bridge requests through the messaging service. Send wraps a model in a fresh request of
 * the given type and publishes it, and a handler registered for that type runs its command with
 * the request's Model.
 */
using System;
using System.Windows.Input;
using CalriRex.Data.Messages;
using CalriRex.Data.Services;
using Autofac;

namespace CalriRex.Services
{
  public class BridgeRequestDispatcher : IBridgeRequestDispatcher
  {
    private IMessagingService _messagingService;

    public BridgeRequestDispatcher()
    {
      _messagingService = Resolver.Resolve<IMessagingService>();
    }

    public void RegisterCommandHandler<TBridgeRequest>(ICommand commandHandler) where TBridgeRequest : BridgeRequestBase
    {
      _messagingService.Subscribe<TBridgeRequest>(this, bridgeRequest => {
        commandHandler.Execute(bridgeRequest.Model);
      });
    }

    public void Send<TBridgeRequest>(object model = null) where TBridgeRequest : BridgeRequestBase
    {
      // Needs a public parameterless constructor on TBridgeRequest; otherwise this call throws.
      TBridgeRequest request = Activator.CreateInstance<TBridgeRequest>();
      request.Model = model;

      _messagingService.Send(request);
    }
  }
}
