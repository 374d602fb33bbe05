/*
 * Marks a module method as callable from web pages through bridge URLs.
 */
using System;

namespace CalriRex.Bridge.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportJavascriptAttribute
    : Attribute
    {
        public ExportJavascriptAttribute() : base()
        {
        }
    }
}
