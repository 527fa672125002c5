/*
 * Checks GameControls.FormatTime and Anim's frame stepping without loading a scene.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void FormatTimePadsMinutesAndSecondsAndAddsHoursPastAnHour()
    {
        // 65 s gives 01:05; 3600 s adds the hours field.
        Assert.Equal("01:05", GameControls.FormatTime(65));
        Assert.Equal("01:00:00", GameControls.FormatTime(3600));
    }

    [Fact]
    public void AnimLoopsBackToItsFirstFrameAndHoldsTheLastWhenNotLooping()
    {
        var anim = new Anim();
        anim.AddFrame(new Sprite());
        anim.AddFrame(new Sprite());
        // Two frames, one per 0.07 s step: index 1, then back to 0.
        anim.Update(0.07f);
        Assert.Equal(1, anim.CURFRAMEINDEX);
        anim.Update(0.07f);
        Assert.Equal(0, anim.CURFRAMEINDEX);
        anim.Update(0.07f, false);
        Assert.False(anim.ONLASTFRAME);
        anim.Update(0.07f, false);
        Assert.True(anim.ONLASTFRAME);
    }
}
