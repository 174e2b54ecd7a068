/*
 * Tints sprites and cycles UI text through colours. TxtColor reapplies a fixed translucent red
 * tint to its SpriteRenderer every frame. ColorTxt starts a coroutine on wake that steps its Text
 * through seven colours without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TxtColor : MonoBehaviour
{
    int r;
    int g;
    int b;
    Text txt;

    private void Update()
    {
        txt = GetComponent<Text>();
        GetComponent<SpriteRenderer>().color = new Color(1, 0.3f, 0.3f, 0.5f);
    }
}

public class ColorTxt : MonoBehaviour
{
    float r;
    float g = 0;
    float b = 0;

    bool a = false;

    

    private void Awake()
    {
        StartRainbow();
    }
    void StartRainbow()
    {
        StartCoroutine("Rainbow");
    }
    
    IEnumerator Rainbow()
    {
        // Each colour shows for 0.12 s, so one full cycle takes 0.84 s; the loop stops only when
        // the object is deactivated or destroyed.
        while(true){
            GetComponent<Text>().color = Color.red;

            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = new Color(255f/255f, 157f / 255, 0/ 255f);
            
            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = Color.yellow;

            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = Color.green;
           
            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = Color.blue;

            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = new Color(0f, 27f / 255f, 211f / 255f);

            yield return new WaitForSeconds(.12f);
            GetComponent<Text>().color = new Color(180f / 255f, 0f / 255f, 255f / 255f);

            yield return new WaitForSeconds(.12f);
        }
        
    }   
}
