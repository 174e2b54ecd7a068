/*
 * Fires projectiles from four spawn points offset 2 units from the cannon, on a timer that starts
 * once the countdown ends. Each shot's wait and prefab index come from a list of "delay,kind"
 * strings or, in endless mode, from random values. Every shot advances level and clears the
 * manager's tutorialTrigger, which in tutorial mode holds the next shot until a bullet is blocked.
 */
using UnityEngine;

public class Canon : MonoBehaviour
{
    public GameManager gm;
    
    public string[] Node;
    float Delay = 0;
    float speed;

    public GameObject[] bullet;
    GameObject bullet_;

    public int level;

    public bool tutorial;

    int ran;

    public bool infinity;
    void Update()
    {
        if (tutorial && !gm.tutorialTrigger)
        {
            return;
        }
        if (Node.Length <= level && !infinity)
        {
            return;
        }
        if (gm.Cnt < 3)
        {
            return;
        }
        
        Delay += Time.deltaTime;

        
        float delay;
        int kind;
        if (infinity)
        {
            delay = Random.Range(0.5f, 2.5f);
            kind = Random.Range(0, 5);
        }
        else
        {
            // An entry "1.5,2" waits 1.5 s and then fires bullet[2]; level picks the entry, and
            // firing stops after the last one.
            delay = float.Parse(Node[level].Split(',')[0]);
            kind = int.Parse(Node[level].Split(',')[1]);
        }

        if (Delay > delay)
        {
            // In tutorial mode ran is not randomised but counts up after each shot, so shots go
            // up, down, left, right. From the fifth shot on no branch matches and nothing spawns,
            // though level still advances.
            if(!tutorial) ran = Random.Range(0, 4);
            if (ran == 0)
            {
                bullet_ = Instantiate(bullet[kind], transform.position + new Vector3(0, 2), transform.rotation);
                bullet_.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 800);
            }
            else if (ran == 1)
            {
                bullet_ = Instantiate(bullet[kind], transform.position + new Vector3(0, -2), transform.rotation);
                bullet_.GetComponent<Rigidbody2D>().AddForce(-Vector2.up * 800);
            }
            else if (ran == 2)
            {
                bullet_ = Instantiate(bullet[kind], transform.position + new Vector3(-2, 0), transform.rotation);
                bullet_.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 800);
            }
            else if (ran == 3)
            {
                bullet_ = Instantiate(bullet[kind], transform.position + new Vector3(2, 0), transform.rotation);
                bullet_.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800);
            }
            level++;
            Delay = 0;
            if (tutorial)
            {
                ran++;
            }
            gm.tutorialTrigger = false;

        }
    }
}
