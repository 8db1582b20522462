// Stand-in for Unity IAP's UnityEngine.Purchasing.Security namespace (named by a using in
// src/IPaymentSystem.cs). The code calls no receipt validator, so only the namespace's exception type
// is here; nothing in this stand-in ever declares a receipt valid.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }
}
