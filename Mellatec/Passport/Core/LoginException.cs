/*
 * An Exception subclass, marked serializable, that only forwards its message to the base class.
 */
using System;

namespace Mellatec.Passport.Core
{
    [Serializable]
    public class LoginException : Exception
    {
        public LoginException(string message)
            : base(message)
        {

        }
    }
}
