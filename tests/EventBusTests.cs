/*
 * Checks event delivery at two levels: a single typed Subscription that hands on only its own
 * event type, and an EventBus that routes each published event to the subscribers of that type
 * until their token is unsubscribed.
 */
using System;
using EventBus;
using Xunit;

public class EventBusTests
{
    private class OtherEvent : EventBase { }

    [Fact]
    public void SubscriptionDeliversItsOwnEventTypeAndRefusesAnother()
    {
        EventAfterLevelFinish received = null;
        var token = new SubscriptionToken(typeof(EventAfterLevelFinish));
        var subscription = new Subscription<EventAfterLevelFinish>(e => received = e, token);
        var sent = new EventAfterLevelFinish();

        subscription.Publish(sent);

        Assert.Same(sent, received);
        Assert.Throws<ArgumentException>(() => subscription.Publish(new OtherEvent()));
        Assert.Throws<ArgumentException>(() => subscription.Publish(null));
    }

    [Fact]
    public void BusDeliversToSubscribersOfTheEventTypeUntilTheyUnsubscribe()
    {
        var bus = new EventBus.EventBus();
        int kept = 0, dropped = 0, other = 0;
        bus.Subscribe<EventAfterLevelFinish>(e => kept++);
        var token = bus.Subscribe<EventAfterLevelFinish>(e => dropped++);
        bus.Subscribe<OtherEvent>(e => other++);

        bus.Publish(new EventAfterLevelFinish());
        bus.Unsubscribe(token);
        // Publishing through the event itself reaches the same bus, so kept counts both publishes
        // while dropped, unsubscribed in between, counts one.
        new EventAfterLevelFinish().Publish(bus);

        Assert.Equal(2, kept);
        Assert.Equal(1, dropped);
        Assert.Equal(0, other);
    }
}
