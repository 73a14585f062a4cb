using System;

namespace ZenriRen.Util
{
    /// <summary>
    /// Thrown when the device has no network and nothing is kept locally. The screens show its
    /// message under "CONNECTION ISSUE!".
    /// </summary>
    public class ConnectivityException : Exception
    {
        public const string DefaultMessage = "Check your wifi or cellular data connection and retry";

        public ConnectivityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the portal answers with an empty list. It ends paging in the lists and its
    /// message is shown as is.
    /// </summary>
    public class NoDataAvailabilityException : Exception
    {
        public const string DefaultMessage = "No data available";

        public NoDataAvailabilityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the portal answers with an error status. A portal that cannot be reached at
    /// all reaches the screens as a WebException instead.
    /// </summary>
    public class InternalCommunicationException : Exception
    {
        public const string DefaultMessage = "Unable to reach the server, please retry";

        public InternalCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
