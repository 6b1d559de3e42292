/*
 * Carries a licence failure with its LicenseErrorType, set once at construction; KillApplication
 * is the type's only member.
 */
using System;

namespace CALVILIO.POS.Common.Exceptions
{
    public enum LicenseErrorType
    {
        KillApplication
    }

    public class LicenseException : Exception
    {
        public LicenseException(string message, LicenseErrorType errorType) : base(message)
        {
            this.ErrorType = errorType;
        }

        public LicenseErrorType ErrorType { get; }
    }
}
