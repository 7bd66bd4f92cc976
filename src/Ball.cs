/*
 * Moves a ball that bounces on stacked platforms and, while the player holds the button, plunges
 * down and shatters each platform it touches. Plunging scores points, fills a progress bar and
 * fills a Reward meter; a full meter turns red and activates Flame, which doubles points and lets
 * the ball pass through Enemy-tagged pieces. FixedUpdate casts a ray straight down to find
 * contact, and Update only switches the dragging state. Static CurrentScore and Draging are shared
 * with other classes, and reaching Finish or hitting an Enemy is reported to MainGame through
 * MainGame.YouWin and MainGame.Over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
    [Header("GameObject")]
    GameObject Platform;
    public GameObject Explosion, Flame, ExplosionBall, Reward, Flash, Effect;
    public GameObject[] Splatter,Knops;

    [Header("Transform")]
    public Transform Finish;

    [Header("Float")]
    public float Force;
    /// <summary>
    /// Rate is the fixedTime at which the Reward meter may drain next, and Timer is that interval
    /// in seconds; each smashed platform adds 1/NumberKnops to the progress bar, so 100 platforms
    /// fill it.
    /// </summary>
    float Rate, Timer, NumberKnops;

    [Header("Int")]
    int KnopsLength;
    /// <summary>
    /// Saved to PlayerPrefs "Score" between levels and read by MainGame for best-score checks.
    /// </summary>
    public static int CurrentScore;

    [Header("Bool")]
    public static bool Draging;
    /// <summary>
    /// Set once Finish is reached, which freezes all FixedUpdate logic for the rest of the scene.
    /// </summary>
    bool Stop;

    [Header("RigidBody")]
    Rigidbody RB;

    [Header("Colors")]
    public Color TrailColor;

    [Header("RayCast")]
    public RaycastHit Hit;

    [Header("UI")]
    public Image Progress;
    public Text Score;
    private void Start()
    {
        Timer = 0.1f;
        Draging = false;
        NumberKnops = 100;
        KnopsLength = 16;
        RB = GetComponent<Rigidbody>();
        Physics.gravity = new Vector3(0, -25, 0);
        Finish = GameObject.FindGameObjectWithTag("Finish").transform;

        // Score carries over from the previous level through PlayerPrefs.
        CurrentScore = PlayerPrefs.GetInt("Score");
        Score.text = CurrentScore.ToString();

        TrailColor = GetComponent<MeshRenderer>().material.color;
        // The trail takes the ball's colour at half opacity.
        TrailColor.a = 0.5f;

        GetComponent<TrailRenderer>().material.color = TrailColor;

        Knops = GameObject.FindGameObjectsWithTag("ParentKnops");
        // Every object in the array from index 16 on is hidden, and FixedUpdate shows them again
        // one per smashed platform; with 16 or fewer found, nothing is hidden.
        for (int i = KnopsLength; i < Knops.Length; i++)
        {
            Knops[i].SetActive(false);
        }
    }
    private void Update()
    {
        // FirstTime is 1 while the tap-to-start screen is up, so that tap does not start a plunge;
        // Stop blocks input after the finish.
        if (Input.GetMouseButtonDown(0) && !Stop && PlayerPrefs.GetInt("FirstTime") != 1)
        {
            Draging = true;
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Draging = false;
            Physics.gravity = new Vector3(0, -25, 0);
        }
    }
    private void FixedUpdate()
    {
        if (!Stop)
        {
            if (Draging)
            {
                // While dragging, velocity is overwritten every physics step, so the plunge speed
                // stays at 10 units per second whatever the gravity.
                RB.velocity = Vector3.down * 10;
            }
            if (Reward.activeInHierarchy)
            {
                // Draining runs on a 0.1-second tick, and only when not dragging or once the meter
                // is red. A red meter loses 0.04 per tick, so a full one empties in about 25 ticks
                // (about 2.5 s); a white meter loses 0.02.
                if (Time.fixedTime >= Rate)
                {
                    if (!Draging || Reward.transform.GetChild(0).GetComponent<Image>().color == Color.red)
                    {
                        if (Reward.transform.GetChild(0).GetComponent<Image>().color == Color.red)
                        {
                            Reward.transform.GetChild(0).GetComponent<Image>().fillAmount -= 0.04f;

                            if (Reward.transform.GetChild(0).GetComponent<Image>().fillAmount <= 0.5f && !Reward.transform.GetChild(1).gameObject.activeInHierarchy)
                            {
                                Reward.transform.GetChild(1).gameObject.SetActive(true);
                            }
                        }
                        else if (Reward.transform.GetChild(0).GetComponent<Image>().color != Color.red)
                        {
                            Reward.transform.GetChild(0).GetComponent<Image>().fillAmount -= 0.02f;
                        }
                        // An empty meter resets to white and hides itself and its second child;
                        // any active Flame ends, the trail comes back and the score text goes back
                        // to white.
                        if (Reward.transform.GetChild(0).GetComponent<Image>().fillAmount <= 0)
                        {
                            Reward.transform.GetChild(0).GetComponent<Image>().color = Color.white;

                            if (Reward.transform.GetChild(1).gameObject.activeInHierarchy)
                            {
                                Reward.transform.GetChild(1).gameObject.SetActive(false);
                            }

                            Reward.SetActive(false);

                            if (Flame.activeInHierarchy && Reward.transform.GetChild(0).GetComponent<Image>().fillAmount <= 0)
                            {
                                GetComponent<TrailRenderer>().enabled = true;
                                Flame.SetActive(false);
                                if (Score.color == Color.red)
                                {
                                    Score.color = Color.white;
                                } 
                            }
                        }
                        // Rate moves forward only when a drain tick actually runs.
                        Rate = Time.fixedTime + Timer;
                    }
                }
            }
            // The ray has no length limit or layer mask, so the nearest collider below is used.
            if (Physics.Raycast(transform.position, Vector3.down, out Hit))
            {
                // Contact is checked only while falling, so the upward bounce cannot trigger it
                // again.
                if (RB.velocity.y < 0)
                {
                    Debug.DrawLine(transform.position, Hit.point, Color.red);

                    if (Hit.collider.CompareTag("Finish"))
                    {
                        // Stop ends further play, and MainGame.Update sees YouWin and starts the
                        // win sequence; Effect appears 0.25 s later.
                        Stop = true;
                        MainGame.YouWin = true;
                        Reward.SetActive(false);
                        Flame.SetActive(false);

                        GameObject Explod = Instantiate(Explosion, transform.position, Quaternion.identity);
                        var ExplodMain = Explod.GetComponent<ParticleSystem>().main;
                        ExplodMain.startColor = GetComponent<MeshRenderer>().material.color;
                        Destroy(Explod, 1.0f);
                        StartCoroutine(EnabledEffect());

                        if (Score.color == Color.red)
                        {
                            Score.color = Color.white;
                        }
                    }

                    // Clamp returns the gap unchanged only when it lies within 0 to 0.25, so this
                    // is a contact test: a gap of 0.2 passes, while a gap of 0.3 clamps to 0.25
                    // and fails.
                    if (transform.position.y - Hit.point.y == Mathf.Clamp(transform.position.y - Hit.point.y, 0, 0.25f))
                    {
                        if (Draging)
                        {
                            // A normal piece is always smashed, and an Enemy piece is smashed only
                            // while Flame is active.
                            if (!Hit.collider.CompareTag("Enemy") || Flame.activeInHierarchy)
                            {
                                if (!Reward.activeInHierarchy)
                                {
                                    Reward.SetActive(true);
                                }
                                if (Reward.activeInHierarchy)
                                {
                                    if (Reward.transform.GetChild(0).GetComponent<Image>().color != Color.red)
                                    {
                                        // Each smashed platform adds 0.04 until the meter turns
                                        // red, so about 25 platforms fill it from empty.
                                        Reward.transform.GetChild(0).GetComponent<Image>().fillAmount += 0.04f;

                                        if (Reward.transform.GetChild(0).GetComponent<Image>().fillAmount >= 1)
                                        {
                                            Reward.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                                        }
                                    }
                                }
                                if (!Flame.activeInHierarchy)
                                {
                                    // Flame starts only when the meter is red and not yet drained;
                                    // the trail is hidden while it burns.
                                    if (Reward.transform.GetChild(0).GetComponent<Image>().fillAmount > 0 && Reward.transform.GetChild(0).GetComponent<Image>().color == Color.red)
                                    {
                                        GetComponent<TrailRenderer>().enabled = false;

                                        Flame.SetActive(true);
                                    }
                                }

                                // Reveals the next hidden knop, bounded by the array length.
                                if (KnopsLength < Knops.Length)
                                {
                                    Knops[KnopsLength].SetActive(true);
                                    KnopsLength++;
                                }
                                // The collider is solid while plunging and becomes a trigger when
                                // bouncing.
                                GetComponent<SphereCollider>().isTrigger = false;

                                // The hit collider's parent is treated as the whole platform, and
                                // all of its children shatter; a collider without a parent would
                                // fail here.
                                Platform = Hit.collider.gameObject.transform.parent.gameObject;

                                Progress.fillAmount += 1.0f / NumberKnops;

                                if (!Flame.activeInHierarchy)
                                {
                                    // Normal smashes give 1 point; with Flame each gives 2 and the
                                    // score text turns red.
                                    CurrentScore++;
                                    Score.text = CurrentScore.ToString();

                                    // The trail is shortened while plunging and lengthened again
                                    // on a bounce.
                                    if (GetComponent<TrailRenderer>().time == 0.2f)
                                    {
                                        GetComponent<TrailRenderer>().time = 0.1f;
                                    }
                                }
                                else if (Flame.activeInHierarchy)
                                {
                                    CurrentScore += 2;
                                    Score.text = CurrentScore.ToString();

                                    if (Score.color != Color.red)
                                    {
                                        Score.color = Color.red;
                                    }
                                }

                                for (var i = 0; i < Platform.transform.childCount; i++)
                                {
                                    // Each piece becomes a convex, non-kinematic body so it can
                                    // move under physics. It is thrown up with an impulse of 8,
                                    // halved in size, pushed by an explosion force of 500 from the
                                    // platform centre and spun randomly (the integer Range gives
                                    // -10 to 9). Its collider is then removed and the piece is
                                    // destroyed after 0.5 s.
                                    Platform.transform.GetChild(i).GetComponent<MeshCollider>().convex = true;

                                    Platform.transform.GetChild(i).GetComponent<Rigidbody>().isKinematic = false;

                                    Platform.transform.GetChild(i).GetComponent<Rigidbody>().AddForce(Vector3.up * 8, ForceMode.Impulse);
                                    Platform.transform.GetChild(i).localScale = new Vector3(Platform.transform.GetChild(i).localScale.x / 2, Platform.transform.GetChild(i).localScale.y / 2, Platform.transform.GetChild(i).localScale.z / 2);
                                    Platform.transform.GetChild(i).GetComponent<Rigidbody>().AddExplosionForce(500, Platform.transform.position, 0);
                                    Platform.transform.GetChild(i).GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0);

                                    Destroy(Platform.transform.GetChild(i).GetComponent<MeshCollider>());

                                    Destroy(Platform.transform.GetChild(i).gameObject, 0.5f);
                                }
                            }
                            else if (Hit.collider.CompareTag("Enemy") && !Flame.activeInHierarchy)
                            {
                                // Hitting an Enemy without Flame ends the run, and MainGame picks
                                // up Over.
                                Handheld.Vibrate();
                                MainGame.Over = true;
                                Flash.SetActive(true);

                                // The ball is deactivated rather than destroyed, so
                                // MainGame.Continue can reactivate it where it stopped; dragging
                                // and gravity are reset here because Update will no longer see the
                                // button release.
                                gameObject.SetActive(false);
                                Draging = false;
                                Physics.gravity = new Vector3(0, -25, 0);

                                GameObject ExplodBall = Instantiate(ExplosionBall, transform.position, Quaternion.identity);
                                var ExplodBallMain = ExplodBall.GetComponent<ParticleSystem>().main;
                                ExplodBallMain.startColor = GetComponent<MeshRenderer>().material.color;
                            }
                        }
                        else if (!Draging)
                        {
                            // A bounce without dragging: the trail lengthens, the collider becomes
                            // a trigger and the velocity is replaced by Force straight up.
                            if (GetComponent<TrailRenderer>().time == 0.1f)
                            {
                                GetComponent<TrailRenderer>().time = 0.2f;
                            }

                            GetComponent<SphereCollider>().isTrigger = true;
                            RB.velocity = Vector3.zero;
                            RB.velocity = Vector3.up * Force;
                            GetComponent<Animator>().SetTrigger("Bouncing");

                            // A random splatter is placed 0.25 above the hit piece's origin and
                            // lying flat. It is parented to that piece so it moves with it, its
                            // scale is reset to one after parenting, and it is tinted like the
                            // ball along with the explosion.
                            GameObject Splat = Instantiate(Splatter[Random.Range(0, Splatter.Length)], new Vector3(transform.position.x, Hit.collider.transform.position.y + 0.25f, transform.position.z), Quaternion.Euler(-90, 0, 0));

                            GameObject Explod = Instantiate(Explosion, transform.position, Quaternion.identity);
                            Splat.transform.parent = Hit.collider.transform;
                            Splat.transform.localScale = Vector3.one;

                            var SplatMain = Splat.GetComponent<ParticleSystem>().main;
                            var ExplodMain = Explod.GetComponent<ParticleSystem>().main;

                            SplatMain.startColor = GetComponent<MeshRenderer>().material.color;
                            ExplodMain.startColor = SplatMain.startColor;

                            Destroy(Splat, 5.0f);

                            Destroy(Explod, 1.0f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Delays Effect by 0.25 s after the finish explosion.
    /// </summary>
    IEnumerator EnabledEffect()
    {
        yield return new WaitForSeconds(0.25f);
        Effect.SetActive(true);
    }
}
