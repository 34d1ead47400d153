/*
 * Receives Unity trigger-enter callbacks and does nothing with them.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour {

    private void OnTriggerEnter(Collider col)
    {
    }
} 
