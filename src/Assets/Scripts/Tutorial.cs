/*
 * Declares an empty component that carries no fields or behaviour.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    
}
