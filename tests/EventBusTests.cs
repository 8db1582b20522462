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
}
