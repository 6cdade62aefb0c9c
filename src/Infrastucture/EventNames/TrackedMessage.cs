using System;

namespace Infrastucture.EventNames
{
    public enum MessageType
    {
        Error,
    }

    /// <summary>
    /// A message for the user or the log; IsShow false asks that it be logged without being shown.
    /// </summary>
    public class TrackedMessage
    {
        public TrackedMessage(string message, MessageType type, Exception exception, bool isShow = true)
        {
            Message = message;
            Type = type;
            Exception = exception;
            IsShow = isShow;
        }

        public string Message { get; }

        public MessageType Type { get; }

        public Exception Exception { get; }

        public bool IsShow { get; }
    }
}
