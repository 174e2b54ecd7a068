/*
 * When its object touches a wall tagged as an active barrier, it swaps the good effect for the
 * perfect one, adds 5 points and removes the parent object.
 */
using UnityEngine;

public class Perfect : MonoBehaviour
{

    GameManager gm;

    private void Awake()
    {
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "barrier")
        {
            gm.perfect.Play();
            gm.good.Stop();
            gm.score += 5;
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
