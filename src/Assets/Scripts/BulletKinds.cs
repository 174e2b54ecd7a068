/*
 * Defines four projectile behaviours, each driving its own Rigidbody2D or transform every frame: a
 * single sideways kick after a delay, a slow start that keeps speeding up, repeated
 * stop-and-relaunch, and a spinning circular path. None of them read shared game state. They react
 * only to elapsed time and to the projectile's position relative to the world origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet_90 : MonoBehaviour
{
    public float MaxDelay;

    private float delay;
    private bool trigger = true;
    private int dir;
    void Update()
    {
        delay += Time.deltaTime;
        // A fresh random sign is drawn every frame, and only the one from the frame the kick fires
        // is used.
        int ran = Random.Range(0, 2);
        if (ran == 0)
            dir = 1;
        else if (ran == 1)
            dir = -1;
        if (delay > MaxDelay && trigger)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // A bullet that is off-centre in x is pushed along y, otherwise along x, which turns
            // its path 90 degrees; trigger limits this to one kick.
            if (transform.position.x > 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.up * 800 * dir);
            else if (transform.position.x < 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.up * 800 * dir);
            else if (transform.position.y > 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800 * dir);
            else if (transform.position.y < 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800 * dir);

            delay = 0;
            trigger = false;
        }
    }
}

public class Bullet_speed : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Rigidbody2D>().velocity *= 0.05f;
    }
    private void Update() 
    {
        // At 60 fps this grows speed by about 1% a frame, so 1.01^60 ≈ 1.82 times faster after one
        // second.
        GetComponent<Rigidbody2D>().velocity *= (Time.deltaTime * 0.6f) + 1;
    }
}

public class PauseBullet : MonoBehaviour
{
    public float pauseSecond;
    public float speed;

    float secondCount;
    float startPause;
    
    int pauseCount;
    bool onlyOnce = true;

    private void Awake()
    {
        speed *= 100;
    }

    void Update()
    {
        Pause();
        Shot();
    }

    private void Shot()
    {
        startPause += Time.deltaTime;
        secondCount += Time.deltaTime;
        // From pauseSecond + 1 seconds on, a coroutine starts every frame, and onlyOnce lets only
        // one relaunch through after each pause.
        if (secondCount > pauseSecond + 1)
        {
            StartCoroutine(ShotAgain());
        }
    }

    private void Pause()
    {
        if (startPause > 0.9f)
        {
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            startPause = 0;
            onlyOnce = true;
        }
    }

    IEnumerator ShotAgain()
    {
        yield return new WaitForSeconds(0.1f);
        if (onlyOnce)
        {
            if (transform.position.x > 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.right * speed, ForceMode2D.Impulse);
            else if (transform.position.x < 0)
                GetComponent<Rigidbody2D>().AddForce(-Vector2.right * speed, ForceMode2D.Impulse);
            else if (transform.position.y > 0)
                GetComponent<Rigidbody2D>().AddForce(Vector2.up * speed, ForceMode2D.Impulse);
            else if (transform.position.y < 0)
                GetComponent<Rigidbody2D>().AddForce(-Vector2.up * speed, ForceMode2D.Impulse);

            onlyOnce = false;
        }
    }
}

public class SnailBullet : MonoBehaviour
{
	#region Unity Events

	private void Start()
	{
		
	}

	private void Update()
	{
        // Moving 20 units/s forward while turning 300 degrees/s traces a circle of radius about 20
        // / 5.24 ≈ 3.8 units.
        transform.position += transform.right * Time.deltaTime * 20;
        transform.eulerAngles += new Vector3(0, 0, 1) * Time.deltaTime * 300;
    }

	#endregion Unity Events
}
