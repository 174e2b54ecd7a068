/*
 * Reacts to a projectile's trigger contacts. Touching a wall while it holds the "barrier" tag
 * counts as a block: it adds 5 points, plays the good effect, counts the bullet, lets the tutorial
 * cannon fire again and removes the parent object. Leaving through the dead line costs a heart.
 * Entering or leaving a zone named "barrier" sets that side's flag in GameManager, which uses the
 * flag to decide whether a key press was a miss.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    GameManager gm;
    public GameObject PS;

    private void Awake()
    {
        // Needs an object tagged "GM" with a GameManager on it to exist before any bullet wakes.
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
    }

    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "barrier")
        {
            gm.tutorialTrigger = true;
            gm.score += 5;
            gm.good.Play();
            gm.cnt++;
            Instantiate(PS, transform.position, transform.rotation);
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "barrier")
        {
            if (collision.GetComponent<Wall>().left == true)
            {
                gm.InBulletCnt[0] = 1;
            }
            else if (collision.GetComponent<Wall>().right == true)
            {
                gm.InBulletCnt[1] = 1;
            }
            else if (collision.GetComponent<Wall>().down == true)
            {
                gm.InBulletCnt[2] = 1;
            }
            else if (collision.GetComponent<Wall>().up == true)
            {
                gm.InBulletCnt[3] = 1;
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "deadLine")
        {
            gm.OnHit();
            gm.cnt++;
            Destroy(gameObject);
        }
        if (collision.name == "barrier")
        {
            if (collision.GetComponent<Wall>().left == true)
            {
                gm.InBulletCnt[0] = 0;
            }
            else if (collision.GetComponent<Wall>().right == true)
            {
                gm.InBulletCnt[1] = 0;
            }
            else if (collision.GetComponent<Wall>().down == true)
            {
                gm.InBulletCnt[2] = 0;
            }
            else if (collision.GetComponent<Wall>().up == true)
            {
                gm.InBulletCnt[3] = 0;
            }
        }
    }
}
