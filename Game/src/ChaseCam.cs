/*
 * Each physics step this moves the camera toward a target object's position. It then pins the
 * camera a fixed distance behind the target on the z axis and turns it toward the target, with
 * damped sideways and vertical aim.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class ChaseCam : MonoBehaviour
{
    public GameObject xwing;
    public float chaseDistance;
    public float chaseHeight;
    public float lookEase;
    public float chaseEase;
    private Transform xwingTransform;
    private GameObject dummy;
    private Transform dummyTransform;

    public ChaseCam()
    {
        this.chaseDistance = 350;
        this.chaseHeight = 1;
        this.lookEase = 10;
        this.chaseEase = 100;
    }

    public virtual void Start()
    {
        this.xwingTransform = xwing.transform;
        this.dummy = new GameObject();
        this.dummyTransform = dummy.transform;
    }

    public virtual void FixedUpdate()
    {
        Vector3 targetPos;
        targetPos = this.xwingTransform.position;
        // Lerp clamps its factor to 0..1. With the default chaseEase of 100 and a step of 0.02 s
        // the factor is 2, so the camera jumps straight onto the target's position.
        this.transform.position = Vector3.Lerp(this.transform.position, targetPos, this.chaseEase * Time.deltaTime);
        Vector3 relative;
        Vector3 position;
        position = this.transform.position;
        position.z = this.xwing.transform.position.z - this.chaseDistance;
        this.transform.position = position;
        relative = this.xwing.transform.position - this.transform.position;
        // Dividing x and y of the look direction by lookEase keeps the view mostly along z: with
        // lookEase 10, an offset of (50, 20, 350) becomes (5, 2, 350).
        relative.x = relative.x / this.lookEase;
        relative.y = relative.y / this.lookEase;
        this.transform.rotation = Quaternion.LookRotation(relative);
    }

    public virtual void Main()
    {
    }
}
