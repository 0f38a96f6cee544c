/*
 * Connects the game to handheld controller devices over a UDP connection and switches flight input
 * between a connected device and keyboard and mouse. Start does one-time library setup, guarded by
 * a static flag, then subscribes to connection events and registers a local UnityDevice. Device
 * state events lead to connect and disconnect handlers that swap the flight controller and show or
 * hide the device chooser (iPhonesAvailable). Server errors either retry another socket or fall
 * back to keyboard with a fatal message. Pause requests raised from events are stored by
 * triggerPause and applied in the next Update.
 */
using System;
using System.Net.Sockets;
using UnityServer;
using UnityEngine;
using UnityServer.IO;
using UnityServer.Util;
using UnityServer.Util.Logging;
using UnityServer.Devices;

[System.Serializable]
public class ObtaNoDetection : MonoBehaviour {
	
	public Texture2D bmLogo;
	public Texture2D bmLogoWithDevice;
	public Texture2D bmLogoError;
	public Texture2D bmLogoWithConnection;
	
	protected IphonesAvailable iPhonesAvailable;
	protected FloodWarning floodWarning;
	protected UDPNetConnection connection;
	public static bool keyboardControl=true;
	private bool waitingDevice=false;
	private bool deviceConnected=false;
	private static ObtaNoDetection instance;
	private iPhone deviceToReset;
	
	/// <summary>
	/// Static, like iphone and brassInitialized, so the registered device and the controlling
	/// device outlive a scene reload of this component.
	/// </summary>
	private static UnityDevice unityDevice;
	
	public static iPhone iphone;	
	public static InGameLogger logger = new InGameLogger();
	/// <summary>
	/// Set only after EstablishConnection succeeds. A failed Start leaves it false, so a later
	/// Start repeats the setup and the device registration.
	/// </summary>
	public static bool brassInitialized=false;
	
	
	private bool pauseChange=false;
	private bool nextPauseState=false;
	
	
	private Vector2 scrollP=Vector2.zero;
	public bool showLog=false;
	private string _out=String.Empty;
	public static string fatalErrorMsg=String.Empty;
	
	public bool hasFatalError = false;
	
	private UnityTouchManager touchManager;
	
	/// <summary>
	/// Count of ack timeouts since the last connect or give-up. It is compared against twice the
	/// number of known addresses.
	/// </summary>
	protected int ackTimeouts=0;
	
	/// <summary>
	/// Searches the scene on every call instead of returning a cached instance.
	/// </summary>
	public static ObtaNoDetection getInstance(){
		instance = (ObtaNoDetection) FindObjectOfType(typeof(ObtaNoDetection));
		if (!instance) 
			Debug.LogError ("There needs to be one active ObtaNoDetection script on a GameObject in your scene.");
		return instance;
	}

	public void  Start (){
		ObtaNo.UID="YOUR_APP_UID";
		iPhonesAvailable = (IphonesAvailable) GetComponent(typeof(IphonesAvailable));
		
		floodWarning = (FloodWarning) GetComponent(typeof(FloodWarning));
		
		touchManager = (UnityTouchManager) GetComponent("UnityTouchManager");
		
		
		
		if (!brassInitialized) {
			LoggerFactory.SetLogger(logger);
			DNSUtility.addressStore = new UnityDNSAddressStore();
		}
		connection = UDPNetConnection.GetInstance();
		// Clears earlier subscribers before re-subscribing, so handlers from a previous instance
		// of this component are not called. The lambda turns the bool flood flag into an object,
		// so the object overload of OnFloodWarning handles it.
		connection.clearEvents();
		connection.DeviceStateChange += OnDeviceStateChange;
		connection.FloodWarning += flooding => OnFloodWarning((object)flooding);
		connection.ServerError += OnServerError;
		

		if (!connection.EstablishConnection()) return; 
		
		
		if (!brassInitialized) {
			brassInitialized=true;
			// The player name gets a random suffix from 0 to 199999, for example
			// "UnityPlayer48213".
			unityDevice = new UnityDevice("UnityDevice","UnityPlayer"+UnityEngine.Random.Range(0, 200000));
			connection.ConnectDevice(unityDevice);
		}
		
		// Reattaches this instance's touch manager to a device that was already connected before a
		// reload.
		if (iphone != null)
			iphone.TouchManager = touchManager;
	}
	
	
	public void OnServerError(ObtaNoException exception)
	{
		logger.Debug("FATAL ERROR: {0} -- {1}",exception.type, exception.message);
		if (exception.type == ObtaNoException.SOCKET_ERROR) {
			ObtaNoSocketException sme = (ObtaNoSocketException) exception;
			SocketException se = sme.exception;
			// Socket errors are ignored while a device is connected.
			if (iphone!=null && iphone.GetConnectionState()==ConnectionState.CONNECTED) {
				return;
			}
			// Error code 10048 is paired with the "already bound" message. It falls back to
			// keyboard control. Any other socket error moves on to the next socket.
			if (se.ErrorCode == 10048) {
				PlayOnline();
				// Keeps the first fatal message, so later errors do not overwrite what the player
				// sees.
				if (!hasFatalError) {
					hasFatalError = true;
					fatalErrorMsg = "This connection is already bound.\n  Make sure only one instance of the game\n is running or try and\n restart your browser.";
				}
			} else
				connection.SelectNextSocket(null);
			
			
		} else if (exception.type == ObtaNoException.FATAL_ERROR) {
			PlayOnline();
			if (!hasFatalError) {
				hasFatalError = true;
				fatalErrorMsg = exception.message;
			}
		} else if (exception.type == ObtaNoException.ACK_TIMEOUT) {
			if (iphone == null) {
				//connection timeout, issue the discovery packet to find out on which subnet the device is on.
				connection.SelectNextSocket(null);
			}
			ackTimeouts++;
			// Example: with 3 known addresses, the 7th timeout (more than 6) releases pending
			// connections, shows the fatal message and resets the count.
			if (ackTimeouts > DNSUtility.AddressList.Length*2) {
				ackTimeouts = 0;
				connection.ReleasePendingConnections();
				iPhonesAvailable.hasFatalError = true;
				hasFatalError = true;
				fatalErrorMsg = "Unable to establish a connection with\nthe selected device.  Make sure\nthe device is connected to\nthe same network.";
				iPhonesAvailable.fatalErrorMsg = fatalErrorMsg;
			}
		} else {
			// Errors of any other type only set the chooser's status text.
			iPhonesAvailable.currentErr = exception.message;
		}
		
	}
	
	
	
	
	// called whenever the device state changes.. that means the device could become available, or be disconnected.
	// or it could be disconnected.. 
	public void OnDeviceStateChange(INetConnection connection, BMDevice device, ConnectionState fromState, ConnectionState toState)
	{
		// Casts the device to iPhone for all three handled states. Other target states are
		// ignored.
		switch(toState) {
			case ConnectionState.AVAILABLE:	
				Debug.Log("DEVICE AVAILABLE");
				OnDeviceAvailable ( (iPhone)device );
				break;
			case ConnectionState.CONNECTED:
				Debug.Log("DEVICE CONNECTED");
				OnDeviceConnected ( (iPhone)device );
				break;
			case ConnectionState.DISCONNECTED:
				Debug.Log("DEVICE DISCONNECTED");
				OnDeviceDisconnected ( (iPhone)device );
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Shows or hides the warning whatever the control mode, and does not pause.
	/// </summary>
	public void OnFloodWarning (bool flooding)
	{
		if (flooding)
			floodWarning.show(this);
		else
			floodWarning.hide();
	}
	
	
	public void Update () {
		// Only the most recent triggerPause request before this frame's Update is applied.
		if (pauseChange) {
			pauseChange = false;
			SetPause(nextPauseState);
		}
	}
	
	public void triggerPause(bool p) {
		pauseChange=true;
		nextPauseState=p;
	}
	
	
	public void OnGUI ()
	{
		// Drawn at depth 1001 during this pass, then reset to 0 for later OnGUI callers.
		GUI.depth = 1001;
		if (GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED || GameEngine.GAME_STATE == GameEngine.GAME_STATE_MAIN_MENU) {
			// Logo precedence, lowest to highest: plain, device known to the store, device
			// connected, fatal error.
			Texture2D tex=bmLogo;
			
			if (DeviceStore.GetInstance().Size()>0)
				tex=bmLogoWithDevice;
			if (iphone != null)
				tex = bmLogoWithConnection;
			if (hasFatalError)
				tex = bmLogoError;
			
			// Centres an 810×540 group. On a 1024×768 screen it starts at (107, 114), and the logo
			// button sits at (6, 450) inside it.
			GUI.BeginGroup( new Rect(Screen.width*.5f-405,Screen.height*.5f-270,810,540));
			if (GUI.Button(new Rect(6,450,70,42),tex,"label")) {
				iPhonesAvailable.hasFatalError=hasFatalError;
				iPhonesAvailable.fatalErrorMsg=fatalErrorMsg;
				iPhonesAvailable.show(this, false, String.Empty);
			}
			
			GUI.EndGroup();
			

		}
		if (showLog) LogGUI();
			
		GUI.depth = 0;
	}
	
	public void LogGUI ()
	{
		// Reread from the logger each frame, so text edited in the area is replaced on the next
		// frame.
		_out = logger.Output;
		GUI.Box (new Rect (300, 25, 500, Screen.height-60), "Log Output");
		
		scrollP = GUI.BeginScrollView (new Rect (301, 50, 499, Screen.height-101), scrollP, new Rect (0,0,500,50000));
		_out =GUI.TextArea (new Rect (10, 20, 490, 50000), _out);
		GUI.EndScrollView ();
	}
	
	public void OnDeviceAvailable (iPhone device) {

	}
	
	public void handleAvailableDevice() {

	}
	
	/// <summary>
	/// True only when no device is connected and either no GameEngine exists or the game state is
	/// loading trench, playing, paused or sub-level pause.
	/// </summary>
	public bool canHandleWaitingDevice() {
			bool retVal=!deviceConnected;
			if (retVal) {
				retVal= (GameEngine.getInstance()==null);
				if (!retVal) {
					retVal= GameEngine.GAME_STATE == GameEngine.GAME_STATE_LOADING_TRENCH;
				}
				if (!retVal) {
					retVal = GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING;
				}
				if (!retVal) {
					retVal = GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED;
				}
				if (!retVal) {
					retVal = GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE;
				}
			}
		
			return retVal;
		
	}
	
	public void OnDeviceConnected (iPhone device) {
		
		
		Debug.Log("DEVICE CONNECTED "+iPhonesAvailable);
		
		// A successful connect clears the timeout count that would otherwise build toward the
		// give-up threshold.
		ackTimeouts = 0;
		deviceConnected=true;
		try {
			iphone = device;
			if (touchManager)
				iphone.TouchManager = touchManager;
			Debug.Log("set the touchm");
			
		} catch (Exception e) {
			Debug.Log("GOT AN ERROR: "+e);
		}

		
		// From here on, flight input comes from the connected device.
		XWingFlightControls.setFlightController(new IPhoneController(device));
		
		
		
		
		
		Debug.Log("after the XFC set");
		// Hides the local player device and the chooser once a real device has control.
		unityDevice.SetVisible(false);
		iPhonesAvailable.hide();
	
	}
	
	public void OnDeviceDisconnected (iPhone device) {

		Debug.Log("DEVICE DISCONNECTED :"+keyboardControl+":");
		// The chooser is told about every disconnect. Only the controlling device's disconnect
		// goes further.
		iPhonesAvailable.deviceDisconnected(device.GetDeviceId());
		if (device != iphone)
			return;
		unityDevice.SetVisible(true);
		deviceConnected = false;
		
		// In device control, losing the device pauses the game, clears the controller reference,
		// reopens the chooser with a message and empties the touch state. In keyboard mode the
		// iphone reference is left set.
		if (!keyboardControl) {
			triggerPause(true);		
			iphone=null;
			iPhonesAvailable.show(this, true, "CONNECTION TO DEVICE LOST");
			//touch screen was used
			touchManager.touches = new TouchState[0];	
		}

	}
	
	public void OnFloodWarning (object flooding) {

		if (!keyboardControl) {	
			// floodWarning.alpha stands in for whether the warning is visible. The game pauses
			// only when the warning first appears and resumes only when a visible warning goes
			// away, and only in device control mode.
			if (floodWarning.alpha == 0 && Convert.ToBoolean(flooding)) {
				triggerPause(true);
				floodWarning.show(this);	
				
			} 
			
			if (floodWarning.alpha > 0 && !Convert.ToBoolean(flooding)) {	
				triggerPause(false);	
				floodWarning.hide();
			}
		}

	}
	
	/// <summary>
	/// Falls back to keyboard and mouse, releasing any controlling device first.
	/// </summary>
	public void PlayOnline() {
		keyboardControl=true;
		XWingFlightControls.setFlightController(new KeyboardAndMouseController());
		if ( iphone != null)
		    ReleaseControllingDevice();
		iPhonesAvailable.hide();
	}
	
	public void Reconnect() {
		hasFatalError=false;
		iPhonesAvailable.hasFatalError=hasFatalError;
		iphone=null;
		connection.Dispose();
		connection=null;
		// The connection is rebuilt 5 s later. Invoke finds the method by name, so renaming
		// startupConnection would break the call. During the wait the chooser is marked as
		// releasing and shows a status text.
		Invoke("startupConnection",5);
		iPhonesAvailable.releasingDevice=true;
		
		iPhonesAvailable.currentErr = "Establishing Connection";

	}
	
	/// <summary>
	/// Same event wiring as Start, but it always registers a new UnityDevice with a fresh random
	/// name.
	/// </summary>
	void startupConnection() {
		iPhonesAvailable.releasingDevice=false;
		connection = UDPNetConnection.GetInstance();
		connection.clearEvents();
		connection.DeviceStateChange += OnDeviceStateChange;
		connection.FloodWarning += flooding => OnFloodWarning((object)flooding);
		connection.ServerError += OnServerError;
		if (!connection.EstablishConnection()) return; 
		
		unityDevice = new UnityDevice("UnityDevice","UnityPlayer"+UnityEngine.Random.Range(0, 200000));
		connection.ConnectDevice(unityDevice);
		
		iPhonesAvailable.hide();
	}
	
	public void ReleaseControllingDevice() {
		
		if (iphone != null) {
			
			// The device is marked DISCONNECTED now and back to AVAILABLE 1 s later by
			// resetDevice, so it can show up again for selection.
			iphone.UpdateConnectionState(ConnectionState.DISCONNECTED);
			
			deviceToReset = iphone;
			Invoke("resetDevice",1);
			
			//touch screen was used
			touchManager.touches = new TouchState[0];
			
			iphone = null;
				
		}

	}
	
	public void ConnectDevice(BMDevice device) {
		
		// Switches to device control before any checks, including the early return when this
		// device already controls.
		keyboardControl=false;
		Debug.Log("Connecting "+device);
		if (device == iphone)
			return;
		if (iphone != null && iphone != device)
			ReleaseControllingDevice();
		
		Debug.Log(device);
		// A device outside the reachable subdomains is refused with a fatal message instead of
		// being connected.
		if (!DNSUtility.DeviceOnAvailableSubDomain(device)) {
			hasFatalError = true;
			iPhonesAvailable.hasFatalError=hasFatalError;
			iPhonesAvailable.fatalErrorMsg = "Unable to establish a connection with\nthe selected device.  Make sure\nthe device is connection to\nthe same network.";
			iPhonesAvailable.show(this, false, "Device on Wrong SubDomain");
			return;
		}
		connection.ConnectDevice(device);
		
	}
	
	void resetDevice() {
		if (deviceToReset != null)
			deviceToReset.UpdateConnectionState(ConnectionState.AVAILABLE);
		deviceToReset = null;
		
	}
	
	
 	public void OnApplicationQuit() {
		Debug.Log("Destroying ObtaNo");
		if (connection != null)
			connection.Dispose();
		
		
	}
	
	
	private void pauseGame () {
		SetPause(true);
	}
	
	private void unpauseGame () {
		SetPause(false);
	}
	
	/// <summary>
	/// Acts only while playing or paused. Pausing runs as a coroutine on the UIManager, while
	/// unpausing is a direct call.
	/// </summary>
	private void SetPause (bool p) {
		if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING
			 && GameEngine.GAME_STATE != GameEngine.GAME_STATE_PAUSED)
			return;
		UIManager uiManager = UIManager.getInstance();
		
		if (uiManager != null)
			if (p)
				uiManager.StartCoroutine(uiManager.pauseGame());
			else
				uiManager.unPauseGame ();
	}
	
	public void Main() {}
}
