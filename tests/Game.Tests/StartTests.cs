/*
 * Boots the game and checks the splash screen, its analytics lines and the change to Main, which
 * happens after 2.2 seconds and by 2.4 seconds.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesMainThroughSplash()
    {
        Session.Start();
        string splash = Session.Do("show");
        Assert.Contains("Splash  {Splash}  (playing bubble)", splash);
        Assert.Contains("Analytics: session started\nAnalytics: screen Splash Screen", Session.Log);

        Session.Do("wait 2.2");
        Assert.Equal("Splash", Session.Scene);
        string main = Session.Do("wait 0.2", "show");
        Assert.Equal("Main", Session.Scene);
        Assert.Contains("MusicButton  [button]", main);
        Assert.Contains("Analytics: screen Main Screen", Session.Log);
        // The music is already playing on arrival in Main, with no preference stored.
        Assert.True(Session.Find<AudioSource>("Music").isPlaying);
    }
}
