/*
 * The exception used for calls made without an authenticated user, with a fixed message.
 */
using System;

namespace Mellavio.TM
{
    public class UnauthenticatedException : Exception
    {
        public UnauthenticatedException() : base("User is not authenticated")
        {
        }
    }

}
