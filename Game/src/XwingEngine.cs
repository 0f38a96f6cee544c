/*
 * After a one-second delay, flickers the material by setting its tint alpha to a random value
 * between 0.35 and 0.65 every 0.025 seconds, with no end.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class XwingEngine : MonoBehaviour
{
    private Color clr;
    public Material mat;
    private float rAlpha;
    private float rWait;

    public void Start()
    {
        // Read once, so each flicker keeps the starting RGB and changes only alpha.
        clr = mat.GetColor("_TintColor");
        StartCoroutine(init());
    }

    private IEnumerator init()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(updateFlicker());
    }

    private IEnumerator updateFlicker()
    {
        while (true)
        {
            rAlpha = Random.Range(0.35f, 0.65f);
            clr.a = rAlpha;

            mat.SetColor("_TintColor", clr);

            yield return new WaitForSeconds(0.025f);
        }
    }

    public void Main()
    {

    }
}
