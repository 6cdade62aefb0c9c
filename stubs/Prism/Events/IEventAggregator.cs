// Stand-in for Prism's event aggregator interface, written from the library's callers.
namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }
}
