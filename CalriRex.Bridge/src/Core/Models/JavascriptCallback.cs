/*
 * Names a JavaScript function and argument strings inserted verbatim into the call.
 */
namespace CalriRex.Bridge.Core.Models
{
    public class JavascriptCallback
    {
        public string FunctionName { get; set; }
        public string[] Args { get; set; }
    }
}
