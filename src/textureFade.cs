/*
 * Empty component: Start and Update have no body.
 */
using UnityEngine;

public class textureFade : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
