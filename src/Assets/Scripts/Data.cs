using UnityEngine;

/// <summary>
/// Keeps the first Data alive across scene loads; later copies destroy their own GameObject.
/// </summary>
public class Data : MonoBehaviour
{
    private static Data instance = null;
    private bool newObj = true;

    // Start is called before the first frame update
    void Start()
    {
        // The check runs in Start, so a duplicate still exists for its first frame.
        if (null == instance)
        {
            instance = this;
            newObj = true;
            DontDestroyOnLoad(this);
        }
        else Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
