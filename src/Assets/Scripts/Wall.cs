/*
 * Each wall guards one side. Pressing its key tags the wall "barrier" for a few hundredths of a
 * second, and that is the window in which Bullet and Perfect count a block. On tutorial walls, a
 * bullet that stays inside the trigger builds up time; past a threshold, the wall slows that
 * bullet and shows a prompt naming the key. Play waits for GameManager's three-second countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wall : MonoBehaviour
{
    public bool right;
    public bool left;
    public bool up;
    public bool down;

    bool getAnyKey;
    float delay;

    public GameManager GM;

    [Header("tutorialSetting")]
    public bool tutorial;
    float tutorialDelay;

    public Text tutorialText;

    GameObject tutorialBullet;

    bool trigger;

    private void Update()
    {
        if (GM.Cnt < 3)
        {
            return;
        }
        if (getAnyKey)
        {
            delay += Time.deltaTime;
        }
        // The expiry check runs before the key check, so delay starts counting the frame after a
        // press. At 60 fps it passes 0.03 on the second frame, which leaves the tag set for about
        // two frames.
        if (0.03f < delay)
        {
            gameObject.tag = "Untagged";
            delay = 0;
            getAnyKey = false;
        }
        if (Input.GetKeyDown(KeyCode.J) && left)
        {
            gameObject.tag = "barrier";
            getAnyKey = true;
        }
        else if (Input.GetKeyDown(KeyCode.K) && right)
        {
            gameObject.tag = "barrier";
            getAnyKey = true;
        }
        else if (Input.GetKeyDown(KeyCode.R) && up)
        {
            gameObject.tag = "barrier";
            getAnyKey = true;
        }
        else if (Input.GetKeyDown(KeyCode.F) && down)
        {
            gameObject.tag = "barrier";
            getAnyKey = true;
        }

        tutorialGuide();
    }

    void tutorialGuide()
    {
        

        // tutorialDelay grows only in OnTriggerStay2D on tutorial walls, so on other walls this
        // block never runs.
        if (tutorialDelay > 0.35f)
        {
            tutorialText.gameObject.SetActive(true);
            if (tutorialBullet != null && trigger)
            {
                // Cuts the velocity of the projectile's parent to a thousandth, nearly halting it
                // so the player can press the key; trigger makes this happen once per bullet
                // entry.
                tutorialBullet.transform.parent.GetComponent<Rigidbody2D>().velocity *= 0.001f;
                trigger = false;
            }

            if (up)
            {
                tutorialText.rectTransform.localPosition = new Vector3(0, 328, 0);
                tutorialText.text = "R를 눌러 위쪽 대포알을 없애보자!";
                
            }
            else if (down)
            {
                tutorialText.rectTransform.localPosition = new Vector3(0, -328, 0);
                tutorialText.text = "F를 눌러 아래쪽 대포알을 없애보자!";
            }
            else if (left)
            {
                tutorialText.rectTransform.localPosition = new Vector3(-104, 131, 0);
                tutorialText.text = "J를 눌러 왼쪽 대포알을 없애보자!";
            }
            else if (right)
            {
                tutorialText.rectTransform.localPosition = new Vector3(104, 131, 0);
                tutorialText.text = "K를 눌러 오른쪽 대포알을 없애보자!";
            }
            else
            {
                tutorialText.gameObject.SetActive(false);
            }
            // The reset makes the prompt refresh after every further 0.35 s that the bullet stays
            // inside.
            tutorialDelay = 0;

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(tutorial && collision.tag == "bullet")
        {
            trigger = true;
            tutorialBullet = collision.gameObject;
            tutorialText.text = " ";
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(tutorial && collision.tag == "bullet")
        {
            
            tutorialBullet = collision.gameObject;
            tutorialText.gameObject.SetActive(false);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (tutorial && collision.tag == "bullet")
        {
            tutorialDelay += Time.deltaTime;
        }
    }
}
