/*
 * Declares an exception type whose only constructor passes its message to Exception.
 */
using System;

namespace ZalraTec
{
    public class ProtocalException : Exception
    {
        public ProtocalException(string message)
            : base(message)
        {
        }
    }
}
