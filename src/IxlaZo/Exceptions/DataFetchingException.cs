/*
 * Exception with a fixed message for a failure while fetching a UIItem element.
 */
using System;

namespace IxlaZo.Exceptions
{
    public class DataFetchingException : Exception
    {
        public override string Message
        {
            get { return "An error happened when fetching a UIItem element."; }
        }
    }
}
