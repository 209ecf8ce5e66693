/*
 * Exception that carries an error code and a severity level with its message; both can be
 * reassigned after construction.
 */
namespace Velrono
{
    using System;

    public class VelronoException : Exception
    {
        public VelronoException(ErrorCode code, ErrorLevel level, string message) : base(message)
        {
            Code = code;
            Level = level;
        }

        public ErrorCode Code { get; set; }

        public ErrorLevel Level { get; set; }

        /// <summary>
        /// Ordered from None = 0 up to High = 3, so levels compare numerically.
        /// </summary>
        public enum ErrorLevel
        {
            None,
            Low,
            Middle,
            High,
        }
    }
}
