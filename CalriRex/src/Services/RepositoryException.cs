namespace CalriRex.Services
{
    using System;

    /// <summary>
    /// Raised by Repository when a server call reports failure; the message holds the response's
    /// error text.
    /// </summary>
    public class RepositoryException : Exception
    {
        public RepositoryException(string message)
            : base(message)
        {
        }
    }
}
