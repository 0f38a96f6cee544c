/*
 * Drives the two texture slots and the _Blend value of one material from forcePower, so that the
 * shown image crossfades through five textures as the power rises. showForce turns the per-frame
 * update on and resets the cached slot indices. hideForce turns it off and puts clearTex in both
 * slots. While it is on, each Update turns forcePower into a quarter-step stage, picks a main
 * texture and a next texture, and sets the blend to the fraction within that step. getInstance
 * finds the one scene instance lazily and caches it.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AnimatedForce : MonoBehaviour
{
    private static AnimatedForce instance;
    public Material mat;
    public Texture2D clearTex;
    public Texture2D mat1;
    public Texture2D mat2;
    public Texture2D mat3;
    public Texture2D mat4;
    
    public float blended = 0;
    public int currentTex = 0;
    public Array mats;
    
    public bool isOn = false;
    public bool poweringOff = false;
    
    public double blendSpeed = 4;
    private bool isRamping = false;
    
    public float forcePower = 0;
    
    private bool rep1 = false;
    private bool rep2 = false;
    private int c1 = 0;
    private int c2 = 0;
    private int n1 = 0;
    private int n2 = 0;
    
    public int stage = 0;

    public static AnimatedForce getInstance()
	{
		if (!instance)
		{
			instance = FindObjectOfType(typeof (AnimatedForce)) as AnimatedForce;
			if (!instance)
				Debug.LogError("There needs to be one active AnimatedForce script on a GameObject in your scene.");
		}
		
		return instance;
	}
    
    //  Start
    public void Start()
    {
        // Index 0 must be clearTex: stage 0 maps to it, and the cached indices start at 0.
        mats = new Texture2D[] { 
                    clearTex,
                    mat1,
                    mat2,
                    mat3,
                    mat4
               };
        
        mat.SetTexture("_MainTex", clearTex);
        mat.SetTexture("_BackTex", clearTex);
    }
    
    //  showForce
    //  render the rotating cylinder force
    public void showForce()
    {
        if (isOn) return;
        isOn = true;
        
        // Resetting to 0 matches the clearTex that Start and hideForce leave in both slots, so a
        // slot is only rewritten once its index moves off 0.
        n1 = 0;
        n2 = 0;
        
        c1 = 0;
        c2 = 0;
    }
    
    //  nextTexture
    //  scroll to the next texture
    public void nextTexture()
    {
        isRamping = false;
        blended = 0;
    }
    
    //  hideForce
    //  set main texture as 0x0 texture
    public void hideForce()
    {
        blended = 0;
        isOn = false;
        mat.SetTexture("_MainTex",clearTex);
        mat.SetTexture("_BackTex",clearTex);
    }
    
    public void Update()
    {
        if(isOn) 
        {
            // Take forcePower 0.6: the stage is 2, the main texture is mats[2] and the back
            // texture is mats[3], and the blend is (0.6 % 0.25) / 0.25 = 0.4.
            stage = (int)Mathf.Floor(forcePower / .25f);
            
            if(forcePower == 0) 
            {
                n1 = 0;
                n2 = 0;
            }
            else
            {
                n1 = stage;
                // The back index is capped at 4, the last of the five entries, so at forcePower
                // 1.0 both slots hold mats[4] and the blend is 0.
                n2 = Mathf.Min(stage+1, 4);
            }
            
            mat.SetFloat("_Blend", (forcePower % .25f) / .25f);
            
            // SetTexture is only called when an index changes, not on every frame.
            if(n1 != c1) 
            {
                mat.SetTexture("_MainTex", (Texture)mats[n1]);
                c1 = n1;
            }
            if(n2 != c2) 
            {
                mat.SetTexture("_BackTex", (Texture)mats[n2]);
                c2 = n2;
            }
        }
    }
    
    public void Main() {}
}
