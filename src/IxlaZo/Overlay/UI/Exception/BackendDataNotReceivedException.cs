/*
 * Exception with a fixed message for an operation attempted before backend data arrived; it
 * carries no other data.
 */
using System;

namespace IxlaZo.Overlay.UI.Exception
{
    public class BackendDataNotReceivedException : System.Exception
    {
        public BackendDataNotReceivedException()
        {
        }

        public override string Message
        {
            get { return "The backend data was not received. Operation forbidden."; }
        }
    }
}
