/*
 * Checks the game's rules end to end. Each test launches with a fixed seed and optional saved
 * prefs, then steps the engine frame by frame or through the host's text commands. It asserts on
 * the scene objects, the static score and level fields, and the saved prefs. Times are counted in
 * 0.02 s frames. Panels that appear after a death or a finish are checked just before and just
 * after 2 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The MainGame made by the latest scene build; it changes after each reload.
    /// </summary>
    static MainGame Game => Scenes.Game;

    /// <summary>
    /// Reads as "current&gt;next", for example "5&gt;6".
    /// </summary>
    static string Levels => Game.Level[0].text + ">" + Game.Level[1].text;

    static void Start(int seed, params (string key, int value)[] prefs)
    {
        Play.Launch(seed, prefs);
        // Clicking Starts hides TapToStart, after which touches play.
        Play.Do("click MainGame.Starts");
    }

    static void Win()
    {
        // A failure message carries the screen status.
        Assert.True(Play.Smash(() => MainGame.YouWin, 10000), Program.Screen());
        // Waits past the 2 s before the Win panel shows.
        Play.Do("wait 2.1");
    }

    /// <summary>Degrees about Y from the tower's axis to a ring's first segment.</summary>
    static float Angle(int ring)
    {
        // atan2(x, z) measures from +z, where each prefab's first segment lies; a segment at (1.5,
        // 0, 0) gives 90.
        Vector3 p = Play.Tower.GetChild(ring).GetChild(0).position;
        return (float)(Math.Atan2(p.x, p.z) * 180 / Math.PI);
    }

    [Fact]
    public void LaunchShowsTapToStartWithSavedBestScoreScoreOneAndSavedLevel()
    {
        Play.Launch(1, ("BestScore", 7), ("Level", 3), ("Score", 9));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Game.TapToStart.activeInHierarchy);
        Assert.Equal("7", Game.BestScores[0].text);
        // The saved Score of 9 is not used: a launch starts the score at 1.
        Assert.Equal("1", Play.Ball.Score.text);
        Assert.Equal("3>4", Levels);

        Play.Launch(1);
        Assert.Equal("1>2", Levels);
    }

    [Fact]
    public void TouchDropsTheBallOnlyAfterTapToStart()
    {
        Play.Launch(1);
        Play.Until(() => false, () => true, 50);
        Assert.Equal("1", Play.Ball.Score.text);
        Assert.True(Play.BallObject.activeInHierarchy);

        Play.Do("click MainGame.Starts");
        Assert.False(Game.TapToStart.activeInHierarchy);
        // After Starts, a touch breaks a ring within 100 frames.
        Assert.True(Play.Smash(() => Ball.CurrentScore == 2, 100));
    }

    [Fact]
    public void TowerHasHundredRingsOfTheSavedPrefabInThemeColoursAndTurnsAtSpeed()
    {
        Play.Launch(3, ("RangeKnops", 2));
        Tourno tourno = Play.Tower.GetComponent<Tourno>();
        Assert.Equal(100, Play.Tower.childCount);
        Assert.Equal(16, Play.ActiveRings);
        // The theme is recovered from the top-right sprite's index in BG: BG[6] gives theme 3, so
        // the bottom-left sprite must be BG[7].
        int theme = Array.IndexOf(tourno.BG, tourno.SR[0].color) / 2;
        Assert.Equal(tourno.BG[theme * 2 + 1], tourno.SR[1].color);
        Assert.Contains(Play.BallObject.GetComponent<MeshRenderer>().material.color, tourno.BallColors);
        for (int j = 0; j < 100; j++)
        {
            Transform ring = Play.Tower.GetChild(j);
            Assert.Equal(-1 - 0.5f * j, ring.position.y, 3);
            // Each ring turns 3° more than the one above. Adding 720 keeps the remainder positive
            // for differences down to -720.
            Assert.Equal(3 * j, (Angle(j) - Angle(0) + 720) % 360, 1);
            Assert.Equal(12, ring.childCount);
            List<Color> colours = Enumerable.Range(0, 12).Select(i => ring.GetChild(i).GetComponent<MeshRenderer>().material.color).ToList();
            Assert.All(Enumerable.Range(0, 12), i => Assert.Equal(colours[i] == Color.black, ring.GetChild(i).gameObject.tag == "Enemy"));
            Assert.Contains(Color.black, colours);
            Color safe = colours.First(c => c != Color.black);
            // Only red and blue are compared with the theme colour.
            Assert.Equal((tourno.Colors[theme].r, tourno.Colors[theme].b), (safe.r, safe.b));
        }

        float before = Angle(0);
        Play.Frames(25);
        // 25 frames are 0.5 s, and at Speed 60 that makes 30°.
        Assert.Equal(30, (Angle(0) - before + 360) % 360, 1);
    }

    [Fact]
    public void HeldTouchBreaksTheRingUnderTheBall()
    {
        Start(1);
        Transform ring = Play.Tower.GetChild(0);
        int pieces = ring.childCount;
        Assert.True(Play.Smash(() => Ball.CurrentScore == 2));
        Assert.Equal("2", Play.Ball.Score.text);
        // One ring out of 100 gives 0.01 progress, and each break adds 0.04 to the meter.
        Assert.Equal(0.01f, Play.Ball.Progress.fillAmount, 4);
        Assert.Equal(0.04f, Play.Meter.fillAmount, 4);
        // One ring more than the 16 at launch becomes active after a break.
        Assert.Equal(17, Play.ActiveRings);
        Assert.Equal(pieces, ring.childCount);
        // The broken pieces last 24 frames more and are gone by 26, about 0.5 s after the break.
        Play.Frames(24);
        Assert.Equal(pieces, ring.childCount);
        Play.Frames(2);
        Assert.Equal(0, ring.childCount);
    }

    [Fact]
    public void ReleasedBallBouncesOnTheTopRingAndTheScoreStays()
    {
        Start(1);
        int bounces = 0;
        float last = Play.BallObject.transform.position.y;
        bool falling = true;
        for (int frame = 0; frame < 150; frame++)
        {
            Engine.RunFrame();
            float y = Play.BallObject.transform.position.y;
            // Without a touch the ball stays above the top ring, which sits at -1.
            Assert.InRange(y, -1, 0);
            // A bounce counts each frame where falling turns to rising.
            if (falling && y > last)
            {
                bounces++;
            }
            falling = y < last;
            last = y;
        }
        Assert.InRange(bounces, 3, 10);
        Assert.Equal("1", Play.Ball.Score.text);
        Assert.Equal(8, Play.Tower.GetChild(0).childCount);
    }

    [Fact]
    public void FullMeterTurnsOnFlameModeUntilItDrains()
    {
        Start(1);
        Assert.True(Play.Smash(() => Play.Meter.color == Color.red));
        // At 0.04 per break, 25 breaks fill the meter, and the score starts at 1, so it is at
        // least 26.
        Assert.True(Ball.CurrentScore >= 26);
        Assert.Equal(1, Play.Meter.fillAmount);
        Assert.True(Play.Ball.Flame.activeInHierarchy);

        // Held through flame mode, but for its last ticks: breaks score 2, black ones too, and the
        // meter drains.
        bool enemyBroken = false;
        List<float> drops = new List<float>();
        for (int frame = 0; frame < 500 && Play.Ball.Flame.activeInHierarchy; frame++)
        {
            string under = Play.Under();
            int score = Ball.CurrentScore;
            float fill = Play.Meter.fillAmount;
            // Held only while the fill is over 0.08, so the last ticks of flame mode run released.
            Engine.Touch(fill > 0.08f);
            Engine.RunFrame();
            if (Ball.CurrentScore != score && Play.Ball.Flame.activeInHierarchy)
            {
                Assert.Equal(score + 2, Ball.CurrentScore);
                Assert.Equal(Color.red, Play.Ball.Score.color);
                enemyBroken |= under == "Enemy";
            }
            drops.Add(fill - Play.Meter.fillAmount);
        }
        Engine.Touch(false);
        Assert.False(Play.Ball.Flame.activeInHierarchy);
        Assert.True(enemyBroken);
        Assert.False(Play.Ball.Reward.activeInHierarchy);
        Assert.Equal(Color.white, Play.Meter.color);
        Assert.Equal(Color.white, Play.Ball.Score.color);
        AssertDrains(drops, 0.04f);

        // A part-full meter drains at half the rate once released.
        Assert.True(Play.Smash(() => Play.Meter.fillAmount >= 0.2f));
        drops.Clear();
        for (int frame = 0; frame < 500 && Play.Ball.Reward.activeInHierarchy; frame++)
        {
            float fill = Play.Meter.fillAmount;
            Engine.RunFrame();
            drops.Add(fill - Play.Meter.fillAmount);
        }
        AssertDrains(drops, 0.02f);
    }

    /// <summary>The meter loses the step once every 0.1 s tick (5 or 6 frames).</summary>
    static void AssertDrains(List<float> drops, float step)
    {
        // A tick is a frame where the meter dropped. The last tick may be smaller, because
        // fillAmount clamps at 0.
        List<int> ticks = Enumerable.Range(0, drops.Count).Where(i => drops[i] > 0.001f).ToList();
        Assert.True(ticks.Count > 3);
        Assert.All(ticks.Take(ticks.Count - 1), i => Assert.Equal(step, drops[i], 3));
        // 0.1 s is 5 frames; a gap of 6 is also accepted.
        Assert.All(ticks.Skip(1).Zip(ticks, (a, b) => a - b), gap => Assert.InRange(gap, 5, 6));
    }

    [Fact]
    public void BlackSegmentKillsThenReviveOfferContinueAndSecondDeathEndsTheGame()
    {
        Start(1, ("BestScore", 5));
        Play.Die();
        Assert.True(Game.Flash.activeInHierarchy);
        Play.Do("wait 1.9");
        Assert.False(Game.Revived.activeInHierarchy);
        Play.Do("wait 0.2");
        Assert.False(Game.Flash.activeInHierarchy);
        Assert.True(Game.Revived.activeInHierarchy);
        // BestScores[3] is the Revived panel's text.
        Assert.Equal("5", Game.BestScores[3].text);

        Play.Do("click MainGame.Continue");
        Assert.Contains("Ad: interstitial shown", Play.Log.ToString());
        Assert.True(Play.BallObject.activeInHierarchy);
        Assert.False(Game.Revived.activeInHierarchy);

        // A second death gives no revive offer and goes straight to GameOver.
        Play.Die();
        Play.Do("wait 2.1");
        Assert.False(Game.Revived.activeInHierarchy);
        Assert.True(Game.GameOver.activeInHierarchy);
    }

    [Fact]
    public void ReviveOfferEndsInGameOverOnNoThanksOrAfterTenSecondsWithTheHigherBestScore()
    {
        Start(1, ("BestScore", 5));
        Play.Die();
        Play.Do("wait 2.1");
        Play.Do("click MainGame.NoThanks");
        Assert.False(Game.Revived.activeInHierarchy);
        Assert.True(Game.GameOver.activeInHierarchy);
        // The saved best of 5 is kept in both the panel and the prefs.
        Assert.Equal("5", Game.BestScores[2].text);
        Assert.Equal(5, PlayerPrefs.GetInt("BestScore"));

        Start(1);
        Play.Die();
        Play.Do("wait 2.1");
        // 2.1 s plus 9.8 s is still inside the offer; 0.2 s more passes its 10 s.
        Play.Do("wait 9.8");
        Assert.True(Game.Revived.activeInHierarchy);
        Play.Do("wait 0.2");
        Assert.False(Game.Revived.activeInHierarchy);
        Assert.True(Game.GameOver.activeInHierarchy);
        Assert.Equal(Ball.CurrentScore.ToString(), Game.BestScores[2].text);
        // With no earlier best saved, the death score becomes the best.
        Assert.Equal(Ball.CurrentScore, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void ReachingTheFinishShowsWinAndTheNextSceneUsesTheNextRings()
    {
        Start(1);
        Assert.True(Play.Smash(() => MainGame.YouWin, 10000));
        Play.Do("wait 1.9");
        Assert.True(Play.Ball.Effect.activeInHierarchy);
        Assert.False(Game.Win.activeInHierarchy);
        Play.Do("wait 0.2");
        Assert.True(Game.Win.activeInHierarchy);
        Assert.Equal(Ball.CurrentScore.ToString(), Game.BestScores[1].text);
        // Winning with the default prefab 0 saves 1, so the next scene's rings have 10 segments.
        Assert.Equal(1, PlayerPrefs.GetInt("RangeKnops"));
        Play.Do("click MainGame.NextLevel");
        Play.Frames(1);
        Assert.Equal(10, Play.Tower.GetChild(0).childCount);

        // After the last prefab comes the first.
        Start(1, ("RangeKnops", 2));
        Win();
        // From prefab 2 a win wraps round to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("RangeKnops"));
    }

    [Fact]
    public void NextLevelKeepsTheScoreRaisesTheLevelAndShowsAnAdEveryThirdLevel()
    {
        Start(1, ("Level", 4));
        // With the counter at 2, the next counted win shows an ad.
        MainGame.ShowAds = 2;
        Win();
        int score = Ball.CurrentScore;
        Play.Do("click MainGame.NextLevel");
        Play.Frames(2);
        Assert.Contains("Ad: interstitial shown", Play.Log.ToString());
        Assert.Equal("5>6", Levels);
        Assert.Equal(score.ToString(), Play.Ball.Score.text);
        Assert.False(Game.TapToStart.activeInHierarchy);

        // A level finished after a revive is not counted.
        Play.Die();
        Play.Do("wait 2.1");
        Play.Do("click MainGame.Continue");
        Win();
        Play.Do("click MainGame.NextLevel");
        // The counter stays 0: the ad reset it, and the win after a revive does not raise it.
        Assert.Equal(0, MainGame.ShowAds);
    }

    [Fact]
    public void RestartResetsTheScoreAndBuildsTheSceneAgain()
    {
        Start(1);
        Assert.True(Play.Smash(() => Ball.CurrentScore == 4));
        Play.Die();
        Play.Do("wait 2.1");
        Play.Do("click MainGame.NoThanks");
        MainGame old = Game;
        Play.Do("click MainGame.Restart");
        Play.Frames(2);
        // Restart rebuilds the scene, so a new MainGame replaces the old one.
        Assert.NotSame(old, Game);
        Assert.Equal("1", Play.Ball.Score.text);
        Assert.Equal(16, Play.ActiveRings);
        Assert.True(Play.BallObject.activeInHierarchy);
        Assert.False(Game.GameOver.activeInHierarchy);
    }

    [Fact]
    public void CameraFollowsTheBallDownAndNeverRises()
    {
        Start(1);
        float start = Scenes.Camera.position.y, camera = start, lowest = 0;
        bool rose = false;
        int frames = 0;
        Play.Until(() =>
        {
            float y = Play.BallObject.transform.position.y;
            Assert.True(Scenes.Camera.position.y <= camera);
            camera = Scenes.Camera.position.y;
            lowest = Math.Min(lowest, y);
            rose |= y > lowest + 0.3f;
            return ++frames == 200;
        }, () => Ball.CurrentScore < 6 && Play.Under() != "Enemy");
        Assert.True(Ball.CurrentScore >= 6 && rose);
        // The camera ends VR's 4 units above the lowest point the ball reached.
        Assert.Equal(lowest + 4, camera, 3);
    }

    [Fact]
    public void OneAdsManagerShowsTheBannerAndRewardedVideoAcrossReloads()
    {
        Play.Launch(1);
        AdsManager ads = AdsManager.instance;
        Assert.True(ads.rewardBasedVideo.IsLoaded());
        Play.Do("click MainGame.Restart");
        Play.Frames(2);
        Assert.Same(ads, AdsManager.instance);
        // The loaded ad logged only once, so the reload made no second AdsManager load.
        Assert.Single(Play.Log.ToString().Split('\n'), l => l.StartsWith("HandleAdLoaded"));

        Play.Do("click AdsManager.ShowBanner");
        Play.Do("click AdsManager.HideBanner");
        Play.Do("click AdsManager.ShowVideoReward");
        Assert.EndsWith("Ad: banner shown\nAd: banner hidden\nAd: rewarded video shown\n", Play.Log.ToString());
        // The rewarded video is still loaded after being shown.
        Assert.True(ads.rewardBasedVideo.IsLoaded());
    }
}
