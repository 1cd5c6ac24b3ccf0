/*
 * An exception that carries a message and wraps the exception that caused it.
 */
using System;

namespace Spi.Shared.SpiException
{
    public class SpiRuntimeException : Exception
    {
        public SpiRuntimeException(string sMessage, Exception innerException)
            : base(sMessage, innerException)
        {
        }
    }
}
