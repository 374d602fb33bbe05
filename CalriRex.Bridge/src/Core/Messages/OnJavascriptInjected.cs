/*
 * Empty message sent after the bridge evaluates its bundled JavaScript.
 */
namespace CalriRex.Bridge.Core.Messages
{
    public class OnJavascriptInjected
    {
    }
}
