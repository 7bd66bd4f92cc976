using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's host: its scenes, frames, touch and clicks.
/// </summary>
static class Play
{
    public static StringWriter Log;

    /// <summary>Starts as a new process would, with its own saved prefs.</summary>
    public static void Launch(int seed, params (string key, int value)[] prefs)
    {
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        foreach (var pref in prefs)
        {
            PlayerPrefs.SetInt(pref.key, pref.value);
        }
        AdsManager.instance = null;
        MainGame.ShowAds = 0;
        MainGame.YouWin = MainGame.Over = false;
        typeof(RewardBasedVideoAd).GetProperty("Instance").SetValue(null, new RewardBasedVideoAd());
        Log = new StringWriter();
        Console.SetOut(Log);
        Program.Start(seed);
    }

    public static void Do(string command) => Assert.Null(Program.Run(command));

    public static GameObject BallObject => Scenes.Game.Balls;
    public static Ball Ball => BallObject.GetComponent<Ball>();
    public static Image Meter => Scenes.Game.Reward.transform.GetChild(0).GetComponent<Image>();
    public static Transform Tower => ((Tourno)UnityEngine.Object.FindObjectOfType(typeof(Tourno))).transform;
    public static int ActiveRings => GameObject.FindGameObjectsWithTag("ParentKnops").Length;

    public static string Under() => Under(0);

    /// <summary>The tag under the ball once the tower has turned that many degrees more.</summary>
    static string Under(double degrees)
    {
        Vector3 p = BallObject.transform.position;
        double angle = Math.Atan2(p.x, p.z) - degrees * Math.PI / 180, radius = Math.Sqrt(p.x * p.x + p.z * p.z);
        Vector3 origin = new Vector3((float)(radius * Math.Sin(angle)), p.y, (float)(radius * Math.Cos(angle)));
        return Physics.Raycast(origin, Vector3.down, out RaycastHit hit) ? hit.collider.gameObject.tag : "none";
    }

    /// <summary>
    /// Runs frames, holding the touch while hold() says so, until done() or the frame limit; then
    /// lets go.
    /// </summary>
    public static bool Until(Func<bool> done, Func<bool> hold, int frames = 3000)
    {
        while (!done() && frames-- > 0)
        {
            Engine.Touch(hold());
            Engine.RunFrame();
        }
        Engine.Touch(false);
        return done();
    }

    /// <summary>
    /// Holds over safe segments, or over any while flame mode lasts, until done(). The touch acts a
    /// frame late, so it looks two frames of the tower's turn ahead.
    /// </summary>
    public static bool Smash(Func<bool> done, int frames = 3000)
    {
        return Until(done, () => new[] { 0, 1.2, 2.4 }.All(d => Under(d) != "Enemy") || Ball.Flame.activeInHierarchy && Meter.fillAmount > 0.1f, frames);
    }

    /// <summary>Holds only over a black segment, until the ball dies.</summary>
    public static void Die()
    {
        Assert.True(Until(() => !BallObject.activeInHierarchy, () => Under() == "Enemy"));
    }

    public static void Frames(int count)
    {
        Until(() => false, () => false, count);
    }
}
