using System.Collections.Generic;
using Infrastucture;
using Infrastucture.EventNames;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Business.Tests
{
    /// <summary>
    /// Collects the messages published on SendMessageEvent.
    /// </summary>
    internal static class Messages
    {
        private static readonly List<TrackedMessage> received = new List<TrackedMessage>();

        static Messages()
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Subscribe(received.Add);
        }

        /// <summary>
        /// The live list of messages published from now on.
        /// </summary>
        public static List<TrackedMessage> Listen()
        {
            received.Clear();
            return received;
        }
    }
}
