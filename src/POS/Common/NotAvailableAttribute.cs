/*
 * Marker attribute with no members that can be placed on any kind of code element.
 */
using System;

namespace CALVILIO.POS.Common
{
    [AttributeUsage(AttributeTargets.All)]
    public class NotAvailableAttribute : Attribute
    { }
}
