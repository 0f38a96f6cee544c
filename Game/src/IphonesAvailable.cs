/*
 * Draws a centred device-selection panel, or a fatal-error panel instead, inside an 810x540 area
 * on each GUI frame while the panel is visible. show() stores the ObtaNoDetection helper and an
 * error string, then makes the panel visible, and hide() makes it invisible again.
 * drawDeviceSelection lists the iPhone devices from DeviceStore, tracks the chosen one through the
 * static selectedDeviceID, and passes connect or play-online requests to ObtaNoDetection.
 * connectingDevice and releasingDevice lock the buttons while a request is pending, and
 * deviceDisconnected clears connectingDevice when the selected device drops.
 */
using System;
using UnityServer;
using UnityServer.Devices;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class IphonesAvailable : MonoBehaviour
{
	public Texture2D overlay;
	public Texture2D bgTexture;
	public Texture2D seperator;
	
	public GUIStyle textStyleHeader;
	public GUIStyle textStyleLabels;	
	public GUIStyle useDeviceStyle;
	public GUIStyle useMouseStyle;
	public GUIStyle errorStyle;
	public GUIStyle reconnectStyle;
	public GUIStyle ignoreStyle;
	public GUISkin buttonSkin;
	public GUISkin headerSkin;
	
	public bool showing = false;
	public Texture2D availHeaderTexture;
	
	/// <summary>
	/// Static, so the chosen id is shared by every instance and kept between show calls; each frame
	/// it is matched against device ids to rebuild selectedDevice.
	/// </summary>
	public static string selectedDeviceID = string.Empty;
	public string currentErr = string.Empty;
	/// <summary>
	/// Index into this frame's device list, with -1 meaning none; it is held as a double and cast
	/// to int before indexing.
	/// </summary>
	public double selectedDevice = -1;
	private bool connectingDevice = false;
	public bool releasingDevice = false;
	private bool showPlayOnlineButton = false;
	private ObtaNoDetection obtaNoDetection;
	public bool hasFatalError = false;
	public string fatalErrorMsg = string.Empty;

	/// <summary>
	/// Acts as the visibility gate: show sets it to 1 and hide sets it to 0.
	/// </summary>
	float alpha = 0;
  	int sw = 810;          // The original width of the menu background
  	int sh = 540;          // The original height of the menu background
  	Vector2 deviceScrollPos;
  	
  	/// <summary>
  	/// Layout of the scroll list inside the panel group; each row takes BUTTON_HEIGHT + GAP = 30
  	/// pixels.
  	/// </summary>
  	float TOP = 80;
  	float LEFT = 74;
  	float GAP = 5;
  	float BUTTON_WIDTH = 200;
  	float BUTTON_HEIGHT = 25;
    
    public IphonesAvailable()
    {
        this.showing = false;
        this.showPlayOnlineButton = false;
        this.alpha = 0;
        this.sw = 810;
        this.sh = 540;
        this.TOP = 80;
        this.LEFT = 74;
        this.GAP = 5;
        this.BUTTON_WIDTH = 200;
        this.BUTTON_HEIGHT = 25;
        this.currentErr = string.Empty;
        this.selectedDevice = -1;
        this.connectingDevice = false;
        this.releasingDevice = false;
        this.hasFatalError = false;
        this.fatalErrorMsg = string.Empty;
        this.deviceScrollPos = new Vector2();
    }
  
  	public void Start()
  	{}  
  
  	/// <summary>
  	/// Buttons act only while no connect or release is pending.
  	/// </summary>
  	public bool canPressButton()
  	{
		return !connectingDevice && !releasingDevice;
  	}
  
  	/// <summary>
  	/// With gw 350 and gh 244 the box starts at (230, 148) in the 810x540 group. The label colour
  	/// is restored to white afterwards, but the headerSkin box colour stays red.
  	/// </summary>
  	public void drawFatalError( double gw, double gh)
  	{
  		headerSkin.box.normal.textColor = new Color(1, 0, 0, 1);
  		GUI.skin = headerSkin;
        GUI.BeginGroup(new Rect(sw * 0.5f - (float)gw * 0.5f, sh * 0.5f - (float)gh * 0.5f, (float)gw, (float)gh));
         GUI.Box(new Rect(0, 0, (float)gw, (float)gh), string.Empty);
         
         textStyleHeader.normal.textColor = new Color(1, 0, 0, 1);
       	 GUI.Label(new Rect(0, 10, (float)gw, 20), "FATAL ERROR", textStyleHeader);
       	 GUI.Label(new Rect(0, 100, (float)gw, 106), fatalErrorMsg, textStyleHeader);
       	 textStyleHeader.normal.textColor = new Color(1, 1, 1, 1);
       	 
       	 // Hides the panel without clearing hasFatalError, so the fatal panel is drawn again the
       	 // next time the panel is shown.
       	 if (GUI.Button(new Rect(152 + 30, (float)(gh - 26 - 10), 152, 26), string.Empty, ignoreStyle))
       		hide();
       	
       	 if (GUI.Button(new Rect(15, (float)(gh - 26 - 10), 152, 26), string.Empty, reconnectStyle))
       	 	obtaNoDetection.Reconnect();
       
         GUI.EndGroup();
      }
   	
   public void drawDeviceSelection( double gw, double gh)
   	{
       // When an error line is present, it moves up 15 pixels and the panel moves down 15, so the
       // two don't overlap.
       int devicePadding = (!(currentErr == string.Empty)) ? 15 : 0;
       // Box text is red when idle and white while a request is pending.
       headerSkin.box.normal.textColor = (!connectingDevice && !releasingDevice) ? new Color(1, 0, 0, 1) : new Color(1, 1, 1, 1);
       
       GUI.skin = headerSkin;
       if (currentErr != string.Empty)
       GUI.Box(new Rect(sw * 0.5f - (float)gw * 0.5f, sh * 0.5f - (float)gh * 0.5f - devicePadding, (float)gw, 25), currentErr);
		
       GUI.BeginGroup(new Rect(sw * 0.5f - (float)gw * 0.5f, sh * 0.5f - (float)gh * 0.5f + devicePadding, (float)gw, (float)gh));
         GUI.Box(new Rect(0, 0, (float)gw, (float)gh), string.Empty);
          
         GUI.DrawTexture(new Rect((float)(gw - 210) / 2, 10, 210, 30), availHeaderTexture);
        
         UnityScript.Lang.Array devices = DeviceStore.GetInstance().GetDevicesOfType(UnityServer.DeviceType.iPhone);
        
         // A lone device is selected automatically, so Use Device works without a click.
         if (devices.length == 1)
           selectedDevice = 0;
                            
         // Content height is at least 110, otherwise rows times 30: five devices give 150, so the
         // 110-tall view scrolls.
         deviceScrollPos = GUI.BeginScrollView(new Rect(LEFT, TOP - 15, 260, 110), deviceScrollPos, new Rect(0, 0, 240, Mathf.Max(110, devices.length * (BUTTON_HEIGHT + GAP))));
         	
         // With more than one device, selectedDevice is rebuilt each frame only from a match
         // against selectedDeviceID or a click in the loop below.
         if (devices.length != 1)
           selectedDevice = -1;  
         for(int i = 0; i < devices.length; i++)
            {
               float x = 0;
               float y = i * (BUTTON_HEIGHT + GAP);
               float width = BUTTON_WIDTH;
               BMDevice device = (BMDevice)devices[i];               
               bool selected = false;
               
               if (device.GetDeviceId() == selectedDeviceID)
               {
                  selected = true;
                  selectedDevice = i;
               }

               textStyleLabels.onNormal.textColor = (!selected) ? new Color(1, 1, 1, 1) : new Color(0.23f, 0.8f, 0.113f, 1);
               // Toggle returns true while it is on, so the selected row re-stores its own id
               // every frame, and clicking another row stores that row's id.
               if (GUI.Toggle(new Rect(x, y, BUTTON_WIDTH, BUTTON_HEIGHT), selected, "  " + device.GetDeviceName(), textStyleLabels))
               {
                  selectedDeviceID = device.GetDeviceId();
                  selectedDevice = i;
               }
            }
         GUI.EndScrollView();
         GUI.skin = buttonSkin;
         
	         if (devices.length > 0)
	         {
		         // GUI.Button is evaluated first, so the button is always drawn and its click
		         // consumed even when nothing is selected or the panel is busy.
		         if (GUI.Button(new Rect(15, (float)gh - 26 - 10, 152, 26), string.Empty, useDeviceStyle) && ((selectedDevice > -1)
			                && canPressButton()))
		         {
		         	// Locks the buttons until show or a matching deviceDisconnected clears the
		         	// flag.
		         	connectingDevice = true;
		        
		         	currentErr = "Connecting: " + ((BMDevice)devices[(int)selectedDevice]).GetDeviceName() + "...";
		         	// If the chosen device is already ObtaNoDetection.iphone, no new connection is
		         	// made; the early return skips the group's normal EndGroup, so the group is
		         	// closed here.
		         	if (RuntimeServices.EqualityOperator(devices[(int)selectedDevice], ObtaNoDetection.iphone))
		            {
		                 hide();
		                 GUI.EndGroup();
		                 return;
		            }
		            
		            obtaNoDetection.ConnectDevice((BMDevice)devices[(int)selectedDevice]);
		         }
			
		         // Clearing the id means no row is highlighted the next time the list is drawn.
		         if (GUI.Button(new Rect(152 + 30, (float)gh - 26 - 10, 152, 26), string.Empty, useMouseStyle) && canPressButton())
		         {
		             selectedDeviceID = string.Empty;
		             obtaNoDetection.PlayOnline();
		         }
	         }
         else
         {
         	GUI.Label(new Rect(0, 70, (float)gw, 106), "NO DEVICES AVAILABLE*\n\nTo control the game using the ObtaNo Remote,\nyou will need to install and run Star Wars: Trench Run\non your iPod Touch or iPhone. Click the iPhone button\nbelow for a link to the App Store. You will also\n need to purchase the ObtaNo Remote\n upgrade within the app.", textStyleHeader);         
        
         	if (GUI.Button(new Rect((float)((gw - 152) * 0.5f), (float)gh - 26 - 10, 152, 26), string.Empty, useMouseStyle) && canPressButton())
	         {
	             selectedDeviceID = string.Empty;
	             obtaNoDetection.PlayOnline();
	         }
	         	
	     }
	         
         GUI.skin = headerSkin;             
         // While busy, a blank box is drawn over the whole panel.
         if (!canPressButton())
         	 GUI.Box(new Rect(0, 0, (float)gw, (float)gh), string.Empty);             
         
       GUI.EndGroup();
      
       // The help box sits below the panel, at y = 270 + 122 + padding + 10.
       if(devices.length == 0)
       {
         headerSkin.box.normal.textColor = new Color(1, 1, 1, 1);
		 GUI.Box(new Rect(sw * 0.5f - (float)gw * 0.5f, sh * 0.5f + (float)gh * 0.5f + devicePadding + 10, (float)gw, 45), "*If your device is not detecting turn off all firewalls,\n and open ports 9050-9061 on your router.");
       }
	}

  	public void OnGUI()
  	{
       // An exact comparison works because alpha only ever takes the values 0 and 1.
       if (alpha == 0.0f)
         return;
       double gw = 350;
       double gh = 244;
       // Depth 100 is used while drawing the panel and is reset to 0 afterwards.
       GUI.depth = 100;
       // The group is 810x540 and centred on screen, matching sw and sh, so the child rects use
       // sw/2 and sh/2 as the centre.
       GUI.BeginGroup(new Rect(Screen.width * 0.5f - 405, Screen.height * 0.5f - 270, 810, 540));
        
        
       if (hasFatalError)
       	drawFatalError(gw, gh);
       else
       	drawDeviceSelection(gw, gh);
       	
       GUI.EndGroup();
      
       GUI.depth = 0;
       return;
   	}
   	
    public void hide()
  	{
       alpha = 0;
       showing = false;
   	}
   
	/// <summary>
	/// Clears the lock only when the dropped id equals the selected one; the runtime equality
	/// operator handles the object-typed argument.
	/// </summary>
	public void deviceDisconnected(object deviceID)
	{
		if ((connectingDevice && RuntimeServices.EqualityOperator(selectedDeviceID, deviceID)))
			connectingDevice = false;
			
      return;
	}
	
	/// <summary>
	/// The arguments are coerced from object. err becomes currentErr and, if it is not empty, is
	/// shown above the panel. Only connectingDevice is reset here; releasingDevice is left as it
	/// is.
	/// </summary>
	public void show(object obtaNoDetection, object showPlayOnlineButton, object err)
	{
		connectingDevice = false;
		currentErr = ((string)RuntimeServices.Coerce(err, typeof(string)));
		this.obtaNoDetection = ((ObtaNoDetection)RuntimeServices.Coerce(obtaNoDetection, typeof(ObtaNoDetection)));
		this.showPlayOnlineButton = RuntimeServices.UnboxBoolean(showPlayOnlineButton);
		alpha = 1;
		showing = true;
	}
	
	public void Main()
	{}
  	
}
