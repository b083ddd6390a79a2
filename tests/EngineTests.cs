/*
 * Checks two timed behaviours against the simulated clock of Engine.RunSeconds: GameTimer's
 * once-a-second callback, and the island map toast.
 */
using UnityEngine;
using Xunit;

public class TimingTests : GameTest
{
    [Fact]
    public void GameTimerTicksEachSecondOnlyWhileStartedAndARestartDropsThePartSecond()
    {
        int ticks = 0;
        GameTimer timer = new GameObject("Timer").AddComponent<GameTimer>();
        timer.OnSecondTimer = () => ticks++;
        timer.StartTimer();
        Engine.RunSeconds(3.5f);
        Assert.Equal(3, ticks);
        timer.StopTimer();
        Engine.RunSeconds(2f);
        Assert.Equal(3, ticks);
        // Restart trace: after 0.6 s, StartTimer runs again and the count restarts, so 0.8 s later
        // no tick has come. A further 0.3 s makes 1.1 s since the restart and gives the fourth
        // tick.
        timer.StartTimer();
        Engine.RunSeconds(0.6f);
        timer.StartTimer();
        Engine.RunSeconds(0.8f);
        Assert.Equal(3, ticks);
        Engine.RunSeconds(0.3f);
        Assert.Equal(4, ticks);
    }

    [Fact]
    public void ToastShowsForFiveSecondsAndDropsAMessageSentWhileItIsUp()
    {
        Start();
        UISectionScript map = Object.FindObjectOfType<UISectionScript>();
        map.ShowToast("one");
        Assert.Equal("Show", State("IslandMap/Toast"));
        // The toast stays up five seconds. At 4.9 s the message "two" is dropped, and by 5.1 s the
        // toast is hidden. "three", sent right after it hides, is dropped too and the text stays
        // "one". One second later, "four" is shown.
        Engine.RunSeconds(4.9f);
        map.ShowToast("two");
        Assert.Equal("Show", State("IslandMap/Toast"));
        Engine.RunSeconds(0.2f);
        Assert.Equal("Hide", State("IslandMap/Toast"));
        map.ShowToast("three");
        Assert.Equal("one", TextOf("IslandMap/Toast/Message"));
        Engine.RunSeconds(1f);
        map.ShowToast("four");
        Assert.Equal("four", TextOf("IslandMap/Toast/Message"));
        Assert.Equal("Show", State("IslandMap/Toast"));
    }
}
