using UnityEngine;

[System.Serializable]
public class HorizontalSlider : MonoBehaviour
{
	public bool isShowing = false;
	private Texture2D ball;
	private Texture2D sliderBG;
	public int value;
	
	private Rect ballRect = new Rect(211, 193, 64, 64);
	private Rect sliderAreaRect = new Rect(132, 220, 220, 10);
	private bool isFollowing = false;
	
	public GUISkin skin;
	
	public int guiDepth = 1;
	
	private Vector2 pos;
	
	public void Start()
	{
		hide();
	}
	
	public void hide()
	{
		isShowing = false;
		sliderBG = null;
		ball = null;
	}
	
	public void show()
	{
		sliderBG = Resources.Load("bitmaps/Buttons/sliderBack") as Texture2D;
		ball = Resources.Load("bitmaps/Buttons/sliderBall") as Texture2D;
		isShowing = true;
	}
	
	public void setInitialValue(int newValue)
	{
		// Inverse of the drag mapping: 50 gives 132 + 220 * 0.5 = 242, then minus 32 centers the
		// ball at 210.
		ballRect.x = sliderAreaRect.x + (sliderAreaRect.xMax - sliderAreaRect.x) * (newValue * 0.01f);
		ballRect.x = ballRect.x - 32;
		pos = new Vector2(ballRect.x, ballRect.y);
		value = newValue;
	}
	
	public void drawGUI()
	{
		if(!isShowing)
			return;
			
		GUI.skin = skin;
		GUI.depth = guiDepth;
		
		//kills dragging when user lifts a finger
		if(iPhoneInput.touchCount == 0)
			isFollowing = false;
		
		// show must have been called first; after hide the textures are null.
		GUI.DrawTexture(sliderAreaRect, sliderBG);
		
		//get the ball position first
		for(var i = 0; i < iPhoneInput.touches.Length; i++)
		{
			pos = iPhoneInput.touches[i].position;
			// Assumes a 320-pixel-tall screen in landscape; GUI coordinates grow downward while
			// touch positions grow upward.
			pos.y = 320 - pos.y; //flip y-axis since unity resports 0 at iphone bottom
			
			if(iPhoneInput.touches[i].phase == iPhoneTouchPhase.Stationary || iPhoneInput.touches[i].phase == iPhoneTouchPhase.Moved)
			{
				//if we're not already following the ball
				if(!isFollowing)
				{
					// Only a touch starting on the ball starts a drag, and the first one found
					// wins; pos then stays on that touch.
					isFollowing = ballRect.Contains(pos);
					//if we found the ball, we can break from this loop
					if(isFollowing)
						break; 
				}
			}
			else if(iPhoneInput.touches[i].phase == iPhoneTouchPhase.Canceled)
			{
				isFollowing = false;
			}
		}
		
		//if we're still following the ball
		if(isFollowing && iPhoneInput.touchCount > 0)
		{
			//first check if we're sliding on the slider
			if(pos.x >= sliderAreaRect.x && pos.x <= sliderAreaRect.xMax)
			{
				// Keeps the ball centered under the finger, since the ball is 64 wide and its x is
				// its left edge.
				ballRect.x = pos.x - 32; //32 = 1/2 width of ball image; this is to center in touch point
				// Maps the finger along the 220-wide track to 0..100, truncated; x 242 gives (110
				// / 220) * 100 = 50.
				value = (int)(((pos.x - sliderAreaRect.x) / (sliderAreaRect.xMax - sliderAreaRect.x)) * 100);
			}
			else if(pos.x < sliderAreaRect.x)
				value = 0;
			else if(pos.x > sliderAreaRect.xMax)
				value = 100;
		}
		
		GUI.Label(new Rect(360, 215, 40, 26), "100");
		GUI.Label(new Rect(109, 215, 40, 26), value.ToString());
		
		GUI.DrawTexture(ballRect, ball);
	}
}
