/*
 * Carries a TrackedMessage to every subscriber; the tests listen on it to catch reported errors.
 */
using Microsoft.Practices.Prism.Events;

namespace Infrastucture.EventNames
{
    public class SendMessageEvent : CompositePresentationEvent<TrackedMessage>
    {
    }
}
