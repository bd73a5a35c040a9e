/*
 * Carries the reason parameter parsing failed; Program prints its message and stops.
 */
using System;

namespace CwlCounter
{
  class InvalidParamsException : Exception
  {
    public InvalidParamsException(string errordescription)
      : base(errordescription)
    { }
  }
}
