// Stand-in for the Parse Unity SDK's ParseException: the error a faulted Parse task carries;
// written for this project, not the SDK's code.
using System;

namespace Parse
{
    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            OtherCause = -1,
            InternalServerError = 1,
            ConnectionFailed = 100,
            ObjectNotFound = 101,
            InvalidQuery = 102,
            InvalidClassName = 103,
            MissingObjectId = 104,
            InvalidKeyName = 105,
            ScriptFailed = 141,
            ValidationFailed = 142,
            UsernameMissing = 200,
            PasswordMissing = 201,
            UsernameTaken = 202
        }

        public ParseException(ErrorCode code, string message, Exception cause = null)
            : base(message, cause)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}
