using System;

namespace CommonCS
{
    // test code that throws exceptions, caught only once at a higher level of the code to prevent nuisance exception trapping
    [Serializable]
    public class TestException : Exception
    {
        public TestException(string msg) : base(msg)
        {
        }
    }

    // where an exception is to be displayed to the user like a validation error
    [Serializable]
    public class UserException : Exception
    {
        public UserException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public class ValidationException : UserException
    {
        public ValidationException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public class InvalidKeyException : UserException
    {
        public InvalidKeyException( string s) : base( s)
        {
        }
    }
}
