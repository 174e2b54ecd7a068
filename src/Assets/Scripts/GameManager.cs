/*
 * Runs a stage. A three-second countdown gates play; after it, each frame checks for game over,
 * plays music once, dims lost hearts, treats a J/K/F/R press with no bullet in that side's zone as
 * a hit, and checks for a clear. Bullet, Wall and Canon share its fields: bullets set InBulletCnt,
 * cnt counts resolved bullets, Cnt gates the other scripts, and tutorialTrigger paces tutorial
 * shots. The other public methods load scenes or step through character selection, and the chosen
 * character is kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    bool playMusic = true;

    public bool isStage;
    public int stageNum;

    public Image[] heartImage;
    public int score;
    public int heart;
    /// <summary>
    /// Holds one flag per side, indexed 0 left, 1 right, 2 down, 3 up; a flag is 1 while a bullet
    /// is inside that side's barrier zone.
    /// </summary>
    public int[] InBulletCnt;
    float delay;

    AudioSource audio;

    public GameObject reStartBtn;
    public Text FinScore;

    public Canon canon;
    public GameObject gayClear;
    /// <summary>
    /// Counts bullets resolved so far, whether blocked or past the dead line; reaching the canon's
    /// entry count clears the stage.
    /// </summary>
    public int cnt = 0;
    
    public bool damage = true;

    public ParticleSystem good;
    public ParticleSystem perfect;

    /// <summary>
    /// Seconds since the stage began; while below 3 it holds back this class, Canon and Wall.
    /// </summary>
    public float Cnt = 0;
    public Text cntTxt;

    public GameObject Select;

    public GameObject Mainmenu;
    public Text curScore;

    public GameObject character;
    public GameObject mode;

    public Text stopTroll;

    public bool tutorialTrigger = true;
    public bool isTutorial;

    public GameObject gotoMainManuBtn;


    private float changeTime;

    int charNum = 0;
    public bool isCharSelect;
    public Sprite[] charImage;
    public string[] charText;
    public Text charName;
    public Image characterObj;

    public Image charImg;

    public string[] selectChar;
    public Text chooseText;

    public bool infinity;

    public Text infinityHighScoreText;
    int highScore;

    private void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run shows character 0 and a
        // best score of 0.
        highScore = PlayerPrefs.GetInt("bestScore");
        audio = GetComponent<AudioSource>();
        int num = PlayerPrefs.GetInt("Char");
        charImg.sprite = charImage[num];
    }
    void Update()
    {
        if (infinity)
        {
            infinityHighScoreText.text = "BestScore : " + highScore.ToString();
        }

        if (isCharSelect)
        {
            charName.text = charText[charNum];
            characterObj.sprite = charImage[charNum];
        }
        if (isStage)
        {
            // The text is set before Cnt advances: it reads 3 while Cnt is under 1, then 2, then
            // 1.
            cntTxt.text = (3 - (int)Cnt).ToString();
            Cnt += Time.deltaTime;
            if (Cnt <= 1)
            {
                cntTxt.color = Color.red;
            }
            else if (Cnt <= 2)
            {
                cntTxt.color = Color.yellow;
            }
            else if (Cnt <= 3)
            {
                cntTxt.color = Color.green;
            }

            if (Cnt < 3)
            {
                return;
            }
            cntTxt.gameObject.SetActive(false);
            // Runs every frame while heart stays 0, so the end screen is refreshed and the best
            // score is rewritten whenever score beats the value loaded at start.
            if (heart == 0)
            {
                reStartBtn.SetActive(true);
                gotoMainManuBtn.SetActive(true);
                FinScore.gameObject.SetActive(true);
                FinScore.text = "Score : " + score.ToString();
                canon.gameObject.SetActive(false);
                if (highScore < score)
                {
                    PlayerPrefs.SetInt("bestScore", score);
                }
            }
            delay += Time.deltaTime;
            // Music starts once, 1.6 s after the countdown ends.
            if (delay > 1.6f && playMusic)
            {
                audio.Play();
                playMusic = false;
                delay = 0;
            }
            if (heart != 3)
            {
                // heart is also the index of the most recently lost heart image: after one hit
                // heart is 2 and heartImage[2] dims, and earlier ones keep their dimmed colour.
                heartImage[heart].color = new Color(255, 255, 255, 0.5f);
            }
            curScore.text = score.ToString();

            // A key pressed while its side's flag is 0 means there was nothing to block, and it
            // costs a heart.
            if (Input.GetKeyDown(KeyCode.J) && InBulletCnt[0] == 0)
            {
                OnHit();
            }

            if (Input.GetKeyDown(KeyCode.K) && InBulletCnt[1] == 0)
            {
                OnHit();
            }

            if (Input.GetKeyDown(KeyCode.F) && InBulletCnt[2] == 0)
            {
                OnHit();
            }

            if (Input.GetKeyDown(KeyCode.R) && InBulletCnt[3] == 0)
            {
                OnHit();
            }
            GameClear();
            StopTrolling();
        }
        
    }

    public static void Quit()
    {
        Application.Quit();
    }

    public void characterChoose()
    {
        PlayerPrefs.SetInt("Char", charNum);
    }

    public void start()
    {
        SceneManager.LoadScene("Menu");
    }

    public void stage()
    {
        SceneManager.LoadScene("Mode");
    }

    public void _character()
    {
        SceneManager.LoadScene("Character");
    }

    public void tutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }

    public void SelectStage()
    {
        SceneManager.LoadScene("StageSelect");
    }

    public void Stage1()
    {
        SceneManager.LoadScene("stage1");
    }

    public void Stage2()
    {
        SceneManager.LoadScene("stage2");
    }

    public void Stage3()
    {
        SceneManager.LoadScene("stage3");
    }

    public void Stage4()
    {
        SceneManager.LoadScene("stage4");
    }

    public void Stage5()
    {
        SceneManager.LoadScene("stage5");
    }

    public void Stage6()
    {
        SceneManager.LoadScene("stage6");
    }

    public void Stage7()
    {
        SceneManager.LoadScene("stage7");
    }

    public void Stage8()
    {
        SceneManager.LoadScene("stage8");
    }

    public void Stage9()
    {
        SceneManager.LoadScene("stage9");
    }

    public void reStart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void gotoMainManu()
    {
        SceneManager.LoadScene("MainMenu");
    }
    
    public void BackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }


    public void Infinity()
    {
        SceneManager.LoadScene("Infinity");
    }

    public void GameClear()
    {
        if (canon.Node.Length == cnt && !canon.infinity)
        {
            gayClear.SetActive(true);
            gotoMainManuBtn.SetActive(true);
        }
    }

    public void CharacterNext()
    {
        charNum++;
        // Wraps charNum through 0 to 3, so charText and charImage need four entries.
        if (charNum >= 4)
        {
            charNum = 0;
        }
    }

    public void CharacterBack()
    {
        charNum--;
        if (charNum <= -1)
        {
            charNum = 3;
        }
    }

    public void TextGone()
    {
       
        chooseText.text = selectChar[charNum];
        chooseText.gameObject.SetActive(true);
    }

    public void OnHit()
    {
        // The damage flag allows at most one lost heart per second; Invoke sets it again after 1
        // s.
        if (damage && heart > 0)
        {
            heart -= 1;
            damage = false;
            Invoke("OnHitEnd", 1);
        }

    }
    void OnHitEnd()
    {
        Debug.Log("end");
        damage= true;
    }

    void StopTrolling()
    {
        if (heart == 1 && isTutorial)
        {
            // Once the tutorial is down to one heart, this clears the flag every frame and
            // overrides OnHitEnd, so the last heart cannot be lost.
            damage = false;
            stopTroll.gameObject.SetActive(true);
        }
    }
}
