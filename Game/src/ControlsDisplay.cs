/*
 * Shows an 810x540 control-scheme image in the centre of the screen. It fades in, holds, then
 * fades out, after which it turns gameplay flags back on and removes its own component.
 * showControls hides the radar, resets alpha and starts doFadeOut. doFadeOut starts a 2.5 second
 * timer and polls isWaiting until the timer or a click clears it, then sets doFade. OnGUI draws
 * the image and moves alpha by 0.025 per call toward 1, or toward 0 once doFade is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ControlsDisplay : MonoBehaviour
{
    private static ControlsDisplay instance;
    public Texture2D texture;
    private float alpha = 0;
    private bool doFade = false;
    private bool doFadeIn = false;
    
    public bool isWaiting = true;
    
    /// <summary>
    /// This flag is static, so every instance shares it; OnGUI draws nothing while it is false.
    /// </summary>
    public static bool doShowControls = false;
    
    public static ControlsDisplay getInstance()
	{
		if (!instance)
		{
			instance = FindObjectOfType(typeof (ControlsDisplay)) as ControlsDisplay;
			if (!instance)
				Debug.LogError("There needs to be one active ControlsDisplay script on a GameObject in your scene.");
		}
		
		return instance;
	}
    
    ///  Start
    public void Start()
    {
        alpha = 0;
    }
    
    //  showControls
	//  shows an animated image (control scheme)
    public void showControls()
    {
        Radar.canShowRadar = false;
        
        doShowControls = true;
        doFade = false;
        alpha = 0;
        doFadeIn = true;
        
        // The fade-out coroutine only sets doFade once waiting has ended; OnGUI does the actual
        // fading.
        StartCoroutine( doFadeOut() );
    }
    
    //  doFadeOut
    //  while still waiting, check every .015 time to see if we're done waiting, then fade out
    private IEnumerator doFadeOut()
    {
        StartCoroutine( setIsWaiting() );
        while(isWaiting) yield return new WaitForSeconds(.015f);
        doFade = true;
    }
    
    //  setIsWaiting
    //  Wait a while, then stop waiting
    private IEnumerator setIsWaiting()
    {
        yield return new WaitForSeconds(2.5f);
        isWaiting = false;
    }
    
    private void finalize() 
    {
        // This runs only after the fade-out completes, so these GameEngine flags stay as they were
        // until then.
        GameEngine.canTiesFly = true;
        GameEngine.canDoUIUpdate = true;
        Destroy(this);
    }
    
    /// OnGUI
    //  alpha off / on image
    public void OnGUI()
    {
        if(!doShowControls) return;
        
        Color color = GUI.color;
        color.a = alpha;
        GUI.color = color;
        
        // The group is offset by half its size (405, 270), which centres it on the screen.
        GUI.BeginGroup (new Rect (Screen.width / 2f - 405, Screen.height / 2f - 270, 810, 540));
        GUI.DrawTexture(new Rect(0,0,810,540), texture);
        GUI.EndGroup ();
        
        if(doFade)
        {
            // Going from full opacity to the 0.02 cutoff takes about 40 OnGUI calls.
            alpha -= .025f;
            
            if(alpha <= .02f) 
            {
                alpha = 0;
                color = GUI.color;
                color.a = alpha;
                GUI.color = color;
                doShowControls = false;
                finalize();    
            }
        }
        else if (doFadeIn)
        {
            alpha += .025f;
            
            if(alpha >= .99f) 
            {
                alpha = 1;
                color = GUI.color;
                color.a = alpha;
                GUI.color = color;
            } 
        }
        
        // A click only ends the wait once the image is almost fully faded in (alpha above 0.98).
        if(Input.GetMouseButtonDown(0) && doShowControls && alpha > .98f) isWaiting = false;
        
        GUI.depth = 0;
    }
    
    public void Main() {}
}
