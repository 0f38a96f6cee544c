/*
 * Manages which cockpit model is visible for the current ship mode. init must run before show: it
 * caches the flight controls, keeps the cockpit objects matching ShipModes.shipMode and destroys
 * the others found by name. It then caches their MeshRenderers and hides them all. showCockpit
 * switches between show, which enables either the main or the turret cockpit depending on turret
 * mode, and hide, which disables both. In SHIP_DARTH_TIE mode the crosshair renderer is turned off
 * while the cockpit shows and back on when it hides.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class XwingCockpit : MonoBehaviour
{
    /// <summary>
    /// Cached by getInstance after the first successful lookup.
    /// </summary>
    private static XwingCockpit instance;
    public GameObject dashBoard;
    public GameObject falconDashBoard;
    public bool doShowCockpit = false;

    private XWingFlightControls xfc;
    private Array dashBoardRenderers;
    private Array falconDashBoardRenderers;

    public static XwingCockpit getInstance()
    {
        if (!instance)
        {
            // The search runs only while nothing is cached. While no instance exists, every call
            // searches again, logs the warning and returns null.
            instance = (XwingCockpit) FindObjectOfType(typeof(XwingCockpit));
            if (!instance)
                Debug.LogWarning("There needs to be one active XwingCockpit script on a GameObject in your scene.");
        }

        return instance;
    }

    public virtual void  init()
    {
        // show reads xfc.turretMode, so it relies on this assignment having been made.
        xfc = XWingFlightControls.getInstance();

        // Each branch picks the cockpit to keep and destroys the other cockpit prefabs that
        // GameObject.Find returns; Find sees only active objects, so inactive ones are left in
        // place. A mode matching no branch keeps dashBoard as set in the Inspector and destroys
        // nothing.
        if (ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE)
        {
            dashBoard = GameObject.Find("Cockpit_Darth_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_XWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_XWing_Prefab"));
            if (GameObject.Find("Cockpit_Tie_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Tie_Prefab"));
            if (GameObject.Find("Cockpit_Falcon_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Falcon_Prefab"));
            if (GameObject.Find("Cockpit_YWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_YWing_Prefab"));
            if (GameObject.Find("Cockpit_FalconTurret_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_FalconTurret_Prefab"));
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER)
        {
            dashBoard = GameObject.Find("Cockpit_Tie_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_Darth_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Darth_Prefab"));
            if (GameObject.Find("Cockpit_XWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_XWing_Prefab"));
            if (GameObject.Find("Cockpit_Falcon_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Falcon_Prefab"));
            if (GameObject.Find("Cockpit_YWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_YWing_Prefab"));
            if (GameObject.Find("Cockpit_FalconTurret_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_FalconTurret_Prefab"));
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_FALCON)
        {
            dashBoard = GameObject.Find("Cockpit_Falcon_Prefab") as GameObject;
            falconDashBoard = GameObject.Find("Cockpit_FalconTurret_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_Darth_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Darth_Prefab"));
            if (GameObject.Find("Cockpit_Tie_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Tie_Prefab"));
            if (GameObject.Find("Cockpit_XWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_XWing_Prefab"));
            if (GameObject.Find("Cockpit_YWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_YWing_Prefab"));
            //NOTE: turret must remain in phase 1 on escape mission, since modes can get switched around
            if (GameLevels.currentLevel != GameLevels.ESCAPE && GameObject.Find("Cockpit_FalconTurret_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_FalconTurret_Prefab"));
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON)
        {
            dashBoard = GameObject.Find("Cockpit_XWing_Prefab") as GameObject;
            // In this mode both Cockpit_XWing_Prefab and the turret cockpit are kept and neither
            // is destroyed, so show can choose between them by turret mode.
            falconDashBoard = GameObject.Find("Cockpit_FalconTurret_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_Darth_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Darth_Prefab"));
            if (GameObject.Find("Cockpit_Tie_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Tie_Prefab"));
            if (GameObject.Find("Cockpit_Falcon_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Falcon_Prefab"));
            if (GameObject.Find("Cockpit_YWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_YWing_Prefab"));
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_XWING)
        {
            dashBoard = GameObject.Find("Cockpit_XWing_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_Darth_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Darth_Prefab"));
            if (GameObject.Find("Cockpit_Tie_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Tie_Prefab"));
            if (GameObject.Find("Cockpit_FalconTurret_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_FalconTurret_Prefab"));
            if (GameObject.Find("Cockpit_Falcon_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Falcon_Prefab"));
            if (GameObject.Find("Cockpit_YWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_YWing_Prefab"));
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_YWING)
        {
            dashBoard = GameObject.Find("Cockpit_YWing_Prefab") as GameObject;
            if (GameObject.Find("Cockpit_Darth_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Darth_Prefab"));
            if (GameObject.Find("Cockpit_Tie_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Tie_Prefab"));
            if (GameObject.Find("Cockpit_FalconTurret_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_FalconTurret_Prefab"));
            if (GameObject.Find("Cockpit_Falcon_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_Falcon_Prefab"));
            if (GameObject.Find("Cockpit_XWing_Prefab"))
                Object.Destroy(GameObject.Find("Cockpit_XWing_Prefab"));
        }

        // This logs only when no main cockpit was found; init still carries on with whatever
        // cockpits exist.
        if (!dashBoard)
            Debug.Log("DASHBOARD EXIST? :" + dashBoard);
        // Renderers are gathered once here, so parts added under a cockpit later are not toggled.
        // Every init then ends with all cockpits hidden.
        gatherRenderers();
        resetForRollin();
    }

    public virtual void  resetForRollin()
    {
        hide();
    }

    public virtual void  showCockpit(bool value)
    {
        // The flag is stored before the branch, so doShowCockpit reflects the last requested state
        // even when no cockpit exists.
        doShowCockpit = value;
        if (doShowCockpit)
        {
            show();
        }
        else if (!doShowCockpit)
        {
            hide();
        }
    }

    private void  gatherRenderers()
    {
        if (dashBoard)
            dashBoardRenderers = (Array) dashBoard.GetComponentsInChildren(typeof(MeshRenderer));
        if (falconDashBoard)
            falconDashBoardRenderers = (Array) falconDashBoard.GetComponentsInChildren(typeof(MeshRenderer));
    }

    private void  toggleRenderers(GameObject cockpit, bool value)
    {
        Array renderers = null;
        // The cockpit is matched by reference against the two fields, dashBoard first, and the
        // matching array cached by gatherRenderers is used.
        if (cockpit == dashBoard)
            renderers = dashBoardRenderers;
        else if (cockpit == falconDashBoard)
            renderers = falconDashBoardRenderers;

        Debug.Log((((("TOGGLE COCKPITS: " + renderers.length) + ", value: ") + value)));
        Renderer r;
        for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(renderers); i.MoveNext(); UnityRuntimeServices.Update(i, r))
        {
            // Each cached MeshRenderer is coerced to its base type Renderer before being switched.
            r = (Renderer) RuntimeServices.Coerce(i.Current, typeof(Renderer));
            r.enabled = value;
        }
    }

    public virtual void  hide()
    {
        //show crosshairs
        if (ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE)
            CrosshairManager.getInstance().gameObject.renderer.enabled = true;

        Debug.Log("HIDE CALLED IN XWING COCKPITS: " + (dashBoard == null) + ", falconDash? " + (falconDashBoard == null));
        // Both cockpits are hidden regardless of turret mode, so hide clears whichever one show
        // enabled.
        if (dashBoard)
        {
            Debug.Log(0);
            toggleRenderers(dashBoard, false);
        }
        if (falconDashBoard)
        {
            Debug.Log(1);
            toggleRenderers(falconDashBoard, false);
        }
    }

    public virtual void  show()
    {
        //Hide Crosshairs
        if (ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE)
            CrosshairManager.getInstance().gameObject.renderer.enabled = false;

        // Only one cockpit is enabled: the turret cockpit when xfc.turretMode is set, otherwise
        // the main one. show never disables the other, so changing turret mode while shown leaves
        // the earlier cockpit on until hide runs.
        if (!xfc.turretMode)
        {
            if (dashBoard)
            {
                toggleRenderers(dashBoard, true);
            }
        }
        else if (falconDashBoard)
        {
            toggleRenderers(falconDashBoard, true);
        }
    }

    public virtual void  Main()
    {
    }
}
