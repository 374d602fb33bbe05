/*
 * Signals a lookup of a key that the in-memory cache does not hold.
 */
using System;

namespace CalriRex.Services
{
  public class CacheMissException : Exception
  {
    public CacheMissException(string message) : base(message)
    {

    }
  }
}
