/*
 * Holds aiming data for one TieFighter and projects a point ahead along its facing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HitData
{
    public float mua;
    public float mub;
    public Vector3 pa;
    public Vector3 pb;
    public Transform hitTarget;
    public Rigidbody rigidBody;
    public Renderer renderer;
    public Boolean hasHit;

    public Vector3 hitTarget2;

    public TieFighter tie;
    public float headRate;

    public HitData(TieFighter fighter, float speed)
    {
        tie = fighter;
        pa = new Vector3();
        pb = new Vector3();
        hitTarget = fighter.gameObject.transform;
        rigidBody = fighter.gameObject.rigidbody;
        renderer = fighter.gameObject.renderer;
        hasHit = false;
    }

    /// <summary>
    /// Position plus forward times rate, e.g. (5,0,0), (0,0,1), rate 2 gives (5,0,2); skipped once
    /// the transform is gone.
    /// </summary>
    public void update(double rate)
    {
        if (!hitTarget) return;

        hitTarget2 = hitTarget.forward * (float)rate + hitTarget.position;
    }
}
