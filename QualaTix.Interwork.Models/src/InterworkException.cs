/*
 * An exception carrying a message, optionally wrapping an underlying cause.
 */
using System;

namespace QualaTix.Interwork.Models
{
    public class InterworkException:Exception
    {
        public InterworkException(string message) : base(message) { }
        /// <summary>
        /// Passes e to the base constructor, so it becomes InnerException.
        /// </summary>
        public InterworkException(string message, Exception e) : base(message, e) { }
    }
}
