using System;
using EventBus;
using UnityEngine;
using Xunit;

public class GameCoreTests
{
    /// <summary>
    /// The app-wide event bus rests on MonoSingleton: nothing is delivered before the singleton
    /// exists, the first Instance access creates it once (its Init builds the bus), and later
    /// accesses find the same object until the scene objects are destroyed.
    /// </summary>
    [Fact]
    public void EventBusCommonLivesAsOneSingleton()
    {
        Host.Reset();
        Assert.False(EventBusCommon.HasInstance);
        Assert.Null(EventBusCommon.Subscribe<EventAfterLevelFinish>(e => { }));

        EventBusCommon bus = EventBusCommon.Instance;
        Assert.True(EventBusCommon.HasInstance);
        Assert.Same(bus, EventBusCommon.Instance);
        Assert.Same(bus, UnityEngine.Object.FindObjectOfType<EventBusCommon>());

        int received = 0;
        SubscriptionToken token = EventBusCommon.Subscribe<EventAfterLevelFinish>(e => received++);
        Assert.NotNull(token);
        EventBusCommon.Publish(new EventAfterLevelFinish());
        Assert.Equal(1, received);
        EventBusCommon.Unsubscribe(token);
        EventBusCommon.Publish(new EventAfterLevelFinish());
        Assert.Equal(1, received);

        Host.Reset();
        Assert.False(EventBusCommon.HasInstance);
    }

    private class Item : IWeightObject
    {
        public float Weight { get; set; }
    }

    /// <summary>
    /// WeightedList picks through RandFuncs: an item of weight 0 is never drawn by weight, while
    /// the uniform pick reaches every item.
    /// </summary>
    [Fact]
    public void WeightedListFollowsWeights()
    {
        var heavy = new Item { Weight = 3f };
        var light = new Item { Weight = 1f };
        var never = new Item { Weight = 0f };
        var list = new WeightedList<Item> { heavy, never, light };
        int heavyCount = 0, lightCount = 0;
        var uniform = new System.Collections.Generic.HashSet<Item>();
        for (int i = 0; i < 2000; i++)
        {
            Item item = list.GetRandomWeightedItem();
            Assert.NotSame(never, item);
            if (item == heavy) heavyCount++; else lightCount++;
            uniform.Add(list.GetRandomItem());
        }
        Assert.InRange(heavyCount / (float)lightCount, 2f, 4.5f);
        Assert.Equal(3, uniform.Count);
    }
}
