/*
 * Toggles a building's destroy button, confirmation window and resource panel. The first
 * DestroyConstruction call opens the window; the second passes the stored coordinates to the
 * shared destroy dialog through InitWindow. With IsOnce set, the button itself stays hidden until
 * a mouse release lands on this object. IsDown lets the release that opened the window pass
 * without closing it.
 */
using UnityEngine;

public class DestroyBuildComponent : ComponentObject
{
    public bool IsOnce;
    public Transform ButtonDestroy;
    bool IsDown;
    GameObject objectButton, objectWindowInfo, objectResources;
    int x, y;

	void Start ()
    {
        objectButton = ButtonDestroy.gameObject;
        objectWindowInfo = ButtonDestroy.FindChild("Window").gameObject;
        objectResources = ButtonDestroy.FindChild("Resources").gameObject;
        objectWindowInfo.SetActive(false);
        objectResources.SetActive(false);
        if (IsOnce)
            objectButton.SetActive(false);
	}

    /// <summary>
    /// BasicBuilding reads this to keep its upgrade panel open.
    /// </summary>
    public bool IsButtonDestroy
    {
        get { return RaycastObject.HitTransform == ButtonDestroy; }
    }

    void LateUpdate()
    {
        if (IsOnce)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (!IsDown)
                {
                    objectButton.SetActive(false);
                    objectResources.SetActive(false);
                    objectWindowInfo.SetActive(false);
                }
                else 
                    IsDown = false;
                // This runs after the hide branch, so a release on the building shows the button
                // again in the same frame.
                if (RaycastObject.HitTransform == mainTransform && UICamera.IsRoot())
                    objectButton.SetActive(true);
            }
        }
        else
            if (Input.GetMouseButtonUp(0))
            {
                if (!IsDown)
                {
                    objectResources.SetActive(false);
                    objectWindowInfo.SetActive(false);
                }
                else 
                    IsDown = false;
                
            }
    }

    public void DestroyConstruction()
    {
        if (objectWindowInfo.activeInHierarchy)
        {
            InitWindow();
            objectWindowInfo.SetActive(false);
            objectResources.SetActive(false);
            if (IsOnce)
                objectButton.SetActive(false);
        }
        else
        {
            objectWindowInfo.SetActive(true);
            objectResources.SetActive(true);
            IsDown = true;
        }
    }

    /// <summary>
    /// Call this before InitWindow, which forwards the values; until then both are 0.
    /// </summary>
    public void SetCoordinate(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public void InitWindow()
    {
        GUIPlayer.component.windowApplyDestroyBuild.WindowActivate();
        GUIPlayer.component.componentDestroy.SetCoordinate(x, y);
    }
}
