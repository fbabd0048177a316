/*
 * Exception with a fixed message, thrown when IAP.Initialize runs a second time.
 */
using System;

namespace IxlaZo.Exceptions
{
    public class IAPInitializedException : Exception
    {
        public override string Message
        {
            get { return "IAP was already initialized."; }
        }
    }
}
