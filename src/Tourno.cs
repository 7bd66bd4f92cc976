/*
 * At startup, builds a tower of 100 stacked copies of one saved prefab under this object, colours
 * it from one randomly chosen palette index, and tags its black parts as enemies. The tower then
 * spins around Y on every physics step.
 */
using UnityEngine;

public class Tourno : MonoBehaviour
{
    [Header("Float")]
    public float Speed;
    float RotationY, PositionY;
    public float GColor;

    [Header("GameObject")]
    public GameObject[] Knops;
    public GameObject Balls;

    [Header("Int")]
    int RandomEnemy, ProgramEnemy;
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key is unset, so the first Knops prefab is used.
    /// </summary>
    public static int RangeKnops;

    [Header("Colors")]
    public Color[] BG; //0 = topRightbg //1 = bottomLeftbg
    public Color[] Colors;
    public Color[] BallColors;
    public Color ThisColor;

    [Header("Bool")]
    public bool GradientColor;

    [Header("SpriteRender")]
    public SpriteRenderer[] SR;

    private void Awake()
    {      
        int Random = UnityEngine.Random.Range(0, 2);
        int RandomColors = UnityEngine.Random.Range(0, Colors.Length);
        int i = 0;

        RangeKnops = PlayerPrefs.GetInt("RangeKnops");

        // Clamp returns the index unchanged only inside 5 to 7, so this holds for 2 or 5 to 7, and
        // those pick a random ball colour.
        if(RandomColors == 2 || RandomColors == Mathf.Clamp(RandomColors, 5, 7))
        {
            Balls.GetComponent<MeshRenderer>().material.color = BallColors[UnityEngine.Random.Range(0, BallColors.Length)];
        }
        else if(RandomColors == 1)
        {
            Balls.GetComponent<MeshRenderer>().material.color = BallColors[1];
        }
        else
        {
            Balls.GetComponent<MeshRenderer>().material.color = BallColors[0];
        }

        ThisColor = Colors[RandomColors];

        // For palette index n, this copies BG[2n] and BG[2n+1] into SR[0] and SR[1]; for n = 3
        // that is BG[6] and BG[7].
        for ( int StartColor = RandomColors * 2; StartColor < RandomColors * 2 + 2; StartColor++)
        {
            SR[i].color = BG[StartColor];
            i++;
        }

        switch (Random)
        {
            // Starting at 25/0, the counters below step one way for 25 pieces before alternating;
            // starting at 0/25, they alternate from the first piece.
            case 0:
                ProgramEnemy = 25;
                RandomEnemy = 0;
                GradientColor = true;
                ThisColor.g = 0;
                break;
            case 1:
                ProgramEnemy = 0;
                RandomEnemy = 25;
                GradientColor = false;
                break;
        }
        
        PositionY = -0.5f;
        RotationY = -3;

        for (int j = 0; j < 100; j++)
        {
            if(j > 0 && GradientColor)
            { 
                // After the first piece, green rises by GColor per piece, and GColor changes sign
                // once green reaches 1.
                if (ThisColor.g >= 1)
                {
                    GColor = -GColor;
                }

                ThisColor.g += GColor;
            }

            GameObject Instan = Instantiate(Knops[RangeKnops], transform.position, Quaternion.identity);

            // The first piece sits at y = -1 with 0 degrees of rotation, and each later one is 0.5
            // lower and turned 3 degrees more.
            Instan.transform.position = new Vector3(0, PositionY - 0.5f, 0);
            Instan.transform.rotation = Quaternion.Euler(0, RotationY + 3, 0);
            Instan.transform.parent = transform;

            PositionY -= 0.5f;
            RotationY += 3f;

            if(RandomEnemy < 25 && ProgramEnemy > 0)
            {
                RandomEnemy++;
                ProgramEnemy--;
            }
            else if(RandomEnemy > 0 && ProgramEnemy < 25)
            {
                RandomEnemy--;
                ProgramEnemy++;
            }

            for(int c = 0; c < Instan.transform.childCount; c++)
            {
                Instan.transform.GetChild(c).GetComponent<MeshRenderer>().material.color = ThisColor;

                // Black is applied at the last child so the loop cannot repaint it with ThisColor;
                // after the first branch the last part turns black, after the second a random part
                // does.
                if(c == Instan.transform.childCount -1)
                {
                    if (RandomEnemy < 25 && ProgramEnemy > 0)
                    {
                        Instan.transform.GetChild(c).GetComponent<MeshRenderer>().material.color = Color.black;
                    }
                    else if (RandomEnemy > 0 && ProgramEnemy < 25)
                    {
                        Instan.transform.GetChild(UnityEngine.Random.Range(0, Instan.transform.childCount)).GetComponent<MeshRenderer>().material.color = Color.black;
                    }

                    for (int h = 0; h < Instan.transform.childCount; h++)
                    {
                        // Tagging compares material colours, so any child whose colour equals
                        // black is tagged.
                        if (Instan.transform.GetChild(h).GetComponent<MeshRenderer>().material.color == Color.black)
                        {
                            Instan.transform.GetChild(h).gameObject.tag = "Enemy";
                        }
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Turns the tower Speed degrees per second around Y.
        transform.Rotate(new Vector3(0, Speed * Time.fixedDeltaTime, 0));
    }
}
