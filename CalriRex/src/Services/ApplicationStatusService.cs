/*
 * Tracks whether the app is in the foreground by listening for lifecycle messages on the messaging
 * service. The subscriptions are made once in the constructor, with this instance as subscriber.
 * IsApplicationInForeground reads false until a start or resume message arrives, and false again
 * after a sleep message.
 */
using CalriRex.Data.Messages;
using CalriRex.Data.Services;
using CalriRex.Messages;

namespace CalriRex.Services
{
  public class ApplicationStatusService : IApplicationStatusService
  {
    private IMessagingService _messagingService;
    private bool _isApplicationInForeground;

    public bool IsApplicationInForeground
    {
      get
      {
        return _isApplicationInForeground;
      }
    }

    public ApplicationStatusService(IMessagingService messagingService)
    {
      _messagingService = messagingService;
      _isApplicationInForeground = false;

      SubscribeToMessages();
    }

    private void SubscribeToMessages()
    {
      _messagingService.Subscribe<OnApplicationStartMessage>(this, message => {
        _isApplicationInForeground = true;
      });

      _messagingService.Subscribe<OnApplicationSleepMessage>(this, message => {
        _isApplicationInForeground = false;
      });

      _messagingService.Subscribe<OnApplicationResumeMessage>(this, message => {
        _isApplicationInForeground = true;
      });
    }
  }
}
