/*
 * Runs the level flow around Ball. On scene start it shows the tap-to-start screen when arriving
 * from the menu and displays the current and next level numbers. Update polls the static YouWin
 * and Over flags that Ball sets, and starts a delayed win or game-over sequence once for each.
 * Button handlers advance the level, restart, revive the ball after an interstitial, or decline
 * the revive. Progress is kept in PlayerPrefs (Level, Score, BestScore, RangeKnops, FirstTime),
 * and AdsManager.instance must already exist when the ad-related paths run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainGame : MonoBehaviour
{
    [Header("GameObject")]
    public GameObject Win;
    public GameObject GameOver, TapToStart, Reward, Flash, Revived, Balls;

    [Header("Int")]
    public int BestScore;
    int FirstTime,CurrentLevel;
    /// <summary>
    /// ShowAds is static, so it survives scene reloads and paces interstitials across levels;
    /// UnShowAds is per-scene and counts revives.
    /// </summary>
    public static int ShowAds;
    int UnShowAds;

    [Header("UI")]
    public Text[] BestScores;
    public Text[] Level;

    [Header("Bool")]
    public static bool YouWin;
    public static bool Over;
    bool Stop;

    private void Start()
    {
        YouWin = false;
        Over = false;
        if (MainMenu.ShowMenu)
        {
            MainMenu.ShowMenu = false;
            // FirstTime set to 1 blocks Ball input until Starts clears it.
            FirstTime = 1;
            PlayerPrefs.SetInt("FirstTime", FirstTime);

            TapToStart.SetActive(true);

            BestScore = PlayerPrefs.GetInt("BestScore");
            BestScores[0].text = BestScore.ToString();
        }
        // GetInt returns 0 when nothing is saved, so a fresh player starts at level 1; Level[1]
        // shows the next level number.
        if (PlayerPrefs.GetInt("Level") == 0)
        {
            CurrentLevel = 1;
            Level[0].text = CurrentLevel.ToString();
            Level[1].text = (CurrentLevel + 1).ToString();
        }
        else
        {
            CurrentLevel = PlayerPrefs.GetInt("Level");
            Level[0].text = CurrentLevel.ToString();
            Level[1].text = (CurrentLevel + 1).ToString();
        }
    }
    private void Update()
    {
        // Stop keeps each coroutine from being started every frame while its flag stays set; the
        // coroutine clears both after its 2-second wait.
        if (YouWin && !Stop)
        {
            Stop = true;
            StartCoroutine(Winners());
        }
        else if (Over && !Stop)
        {
            Stop = true;
            StartCoroutine(Overs());
        }
    }
    public void Starts()
    {
        FirstTime = 0;
        PlayerPrefs.SetInt("FirstTime", FirstTime);
        TapToStart.SetActive(false);
    }
    public void NextLevel()
    {
        // The counter runs 0, 1, 2, 3, and at 3 it resets and shows an interstitial, so every
        // third NextLevel or Restart shows an ad; none of this happens in a scene where the player
        // revived.
        if (ShowAds < 3 && UnShowAds == 0)
        {
            ShowAds++;
            if (ShowAds >= 3)
            {
                ShowAds = 0;
                AdsManager.instance.ShowInterstitial();
            }
        }

        // The score is saved so Ball.Start reloads it in the next level.
        PlayerPrefs.SetInt("Score", Ball.CurrentScore);

        CurrentLevel++;
        PlayerPrefs.SetInt("Level", CurrentLevel);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void Continue()
    {
        AdsManager.instance.ShowInterstitial();

        // This cancels the pending ShowGameOver timer. Incrementing UnShowAds makes Overs skip the
        // revive offer next time and pauses the ad counter for this scene.
        StopAllCoroutines();

        Balls.SetActive(true);
        Revived.SetActive(false);
        UnShowAds++;
    }
    public void NoThanks()
    {
        StopAllCoroutines();

        Revived.SetActive(false);
        GameOver.SetActive(true);

        if (Ball.CurrentScore > PlayerPrefs.GetInt("BestScore"))
        {
            BestScore = Ball.CurrentScore;
            // On decline, the best score is shown in slot 2 of the game-over panel.
            BestScores[2].text = BestScore.ToString();
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        else
        {
            BestScore = PlayerPrefs.GetInt("BestScore");
            BestScores[2].text = BestScore.ToString();
        }
    }
    public void Restart()
    {
        if (ShowAds < 3 && UnShowAds == 0)
        {
            ShowAds++;
            if (ShowAds >= 3)
            {
                ShowAds = 0;
                AdsManager.instance.ShowInterstitial();
            }
        }

        // The score resets to 1, matching MainMenu.
        Ball.CurrentScore = 1;

        PlayerPrefs.SetInt("Score", Ball.CurrentScore);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    IEnumerator Winners()
    {
        yield return new WaitForSeconds(2.0f);
        YouWin = false;
        Stop = false;

        Win.SetActive(true);

        // RangeKnops advances while the saved value is below 2 and otherwise wraps to 0, and is
        // stored for Tourno.
        if(PlayerPrefs.GetInt("RangeKnops") < 2)
        {
            Tourno.RangeKnops++;
            PlayerPrefs.SetInt("RangeKnops", Tourno.RangeKnops);
        }
        else
        {
            Tourno.RangeKnops = 0;
            PlayerPrefs.SetInt("RangeKnops", Tourno.RangeKnops);
        }

        if (Ball.CurrentScore > PlayerPrefs.GetInt("BestScore"))
        {
            BestScore = Ball.CurrentScore;
            BestScores[1].text = BestScore.ToString();
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        else
        {
            BestScore = PlayerPrefs.GetInt("BestScore");
            BestScores[1].text = BestScore.ToString();
        }
    }
    IEnumerator Overs()
    {
        yield return new WaitForSeconds(2.0f);
        Over = false;
        Stop = false;
        Reward.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
        Reward.SetActive(false);
        Flash.SetActive(false);

        // A revive is offered only when an interstitial is loaded and the player has not yet
        // revived; otherwise the game-over panel opens directly. The revive panel uses best-score
        // slot 3.
        if (AdsManager.instance.interstitial.IsLoaded() && UnShowAds != 1)
        {
            if (Ball.CurrentScore > PlayerPrefs.GetInt("BestScore"))
            {
                BestScore = Ball.CurrentScore;
                BestScores[3].text = BestScore.ToString();
                PlayerPrefs.SetInt("BestScore", BestScore);
            }
            else
            {
                BestScore = PlayerPrefs.GetInt("BestScore");
                BestScores[3].text = BestScore.ToString();
            }

            Revived.SetActive(true);

            StartCoroutine(ShowGameOver());

            yield break;
        }

        if (Ball.CurrentScore > PlayerPrefs.GetInt("BestScore"))
        {
            BestScore = Ball.CurrentScore;
            BestScores[2].text = BestScore.ToString();
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        else
        {
            BestScore = PlayerPrefs.GetInt("BestScore");
            BestScores[2].text = BestScore.ToString();
        }

        GameOver.SetActive(true);
    }

   /// <summary>
   /// Gives the revive panel 10 seconds before falling back to game over, unless Continue or
   /// NoThanks stops it first.
   /// </summary>
   IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(10.0f);

        if (Ball.CurrentScore > PlayerPrefs.GetInt("BestScore"))
        {
            BestScore = Ball.CurrentScore;
            BestScores[2].text = BestScore.ToString();
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        else
        {
            BestScore = PlayerPrefs.GetInt("BestScore");
            BestScores[2].text = BestScore.ToString();
        }

        Revived.SetActive(false);
        GameOver.SetActive(true);
    }
}
