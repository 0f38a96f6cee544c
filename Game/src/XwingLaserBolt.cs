/*
 * Caches the game object of the flight controls instance when the bolt starts.
 */
using System;
using UnityEngine;

[System.Serializable]
public class XwingLaserBolt : MonoBehaviour
{
    private GameObject xwing;
    
    public void Start()
    {
        xwing = XWingFlightControls.getInstance().transform.gameObject;
    }
    
    public void Main()
    {
    }

}
