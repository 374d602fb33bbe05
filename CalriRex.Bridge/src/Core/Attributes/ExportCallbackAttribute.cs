/*
 * Marks a module method as allowed to invoke JavaScript callbacks by name.
 */
using System;

namespace CalriRex.Bridge.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportCallbackAttribute
    : Attribute
    {
        public ExportCallbackAttribute() : base()
        {
        }
    }
}
