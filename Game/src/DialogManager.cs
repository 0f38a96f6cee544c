using UnityEngine;
using System.Collections;

[System.Serializable]
public class DialogManager : MonoBehaviour
{
	private static DialogManager instance;
	/// <summary>
	/// Unused: the alert id is passed to showDialog instead.
	/// </summary>
	public static int alertToShow;
	public static GameObject currentDialog;
	
	public static int ALERT_IE8 = 0;
	
	public static bool isShowingAlert = false;
	public static bool isShowingModalAlert = false;
	
	//Gets DialogManager instance, creates one if instance isn't found
	public static DialogManager getInstance()
	{
		// Unity's overloaded bool test treats a destroyed instance as missing, so a fresh object
		// is created in that case too.
		if(!instance)
		{
			GameObject obj = new GameObject("DialogManager");
			instance = obj.AddComponent(typeof(DialogManager)) as DialogManager;
		}
		return instance;
	}
	
	//Sets instance to current instance
	public void Awake()
	{
		instance = this;
	}
	
	//Shows a dialog - isModal will disable all other dialogs from showing until closed
	public IEnumerator showDialog(int dialogToShow, bool isModal)
	{
		isShowingModalAlert = isModal;
		
		//Shows specific alert based on alert it reads in, each alert needs to have a show method
		if(dialogToShow == ALERT_IE8)
		{
			// The alert prefab is loaded from Resources by path, so renaming or moving it makes
			// the cast yield null and the next lines fail.
			currentDialog = Instantiate(Resources.Load("prefabs/alerts/IE8Alert"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			// Waiting a frame lets the new object's Awake and Start run, so its images are loaded
			// before showAlert triggers drawing.
			yield return new WaitForEndOfFrame();
			IE8Alert alert = (IE8Alert)currentDialog.GetComponent("IE8Alert");
			alert.showAlert(true);
		}
		
		yield break;
	}
	
	//Closes an alert
	public IEnumerator closeDialog(GameObject dialog)
	{
		if(dialog)
		{
			Destroy(dialog);
			//Needs to wait until frame is over in order for destroy to work
			yield return new WaitForEndOfFrame();
			// The flags are reset only when an object was actually destroyed; a null argument
			// leaves them unchanged.
			isShowingAlert = false;
			isShowingModalAlert = false;
		}
		
		yield break;
	}
	
	//Shortcut to close current dialog
	public IEnumerator closeCurrentDialog()
	{
		if(currentDialog)
		{
			Destroy(currentDialog);
			//Needs to wait until frame is over in order for destroy to work
			yield return new WaitForEndOfFrame();
			isShowingAlert = false;
			isShowingModalAlert = false;
		}
		
		yield break;
	}
}
