/*
 * Attribute for classes, interfaces and enums carrying one settable flag, IsBlocking, which the
 * constructor sets to false.
 */
using System;


namespace CALVILIO.POS.Common
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Enum)]
    public class TypeScriptMessageAttribute : System.Attribute
    {
        public TypeScriptMessageAttribute()
        {
            this.IsBlocking = false;
        }
        public bool IsBlocking { get; set; }

    }
}
