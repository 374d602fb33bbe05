/*
 * Module exporting a parameterless Debug method that web pages can call.
 */
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Modules;

namespace CalriRex.Bridge.V1.Modules
{
    public class Logger
    : ModuleBase
    {
        [ExportJavascript]
        private void Debug()
        {

        }
    }
}
