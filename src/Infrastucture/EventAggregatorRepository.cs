using Microsoft.Practices.Prism.Events;

namespace Infrastucture
{
    /// <summary>
    /// The one event aggregator of the program, through which messages are published.
    /// </summary>
    public class EventAggregatorRepository
    {
        private static readonly EventAggregatorRepository instance = new EventAggregatorRepository();

        public IEventAggregator eventAggregator = new EventAggregator();

        private EventAggregatorRepository()
        {
        }

        public static EventAggregatorRepository GetInstance()
        {
            return instance;
        }
    }
}
