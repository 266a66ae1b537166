/*
 * Describes one focusable control for controller navigation. It holds the object, its neighbours
 * in each direction, the actions applied on selection and deselection, and the method name sent
 * when the control is chosen.
 */
using UnityEngine;

public class UIButtonNavigation
{
    public GameObject owner;
    /// <summary>
    /// Each direction holds an array of candidate neighbours; null means none was given.
    /// </summary>
    public GameObject[] leftNav;
    public GameObject[] rightNav;
    public GameObject[] upNav;
    public GameObject[] downNav;
    public NavigationAction selectionAction;
    public NavigationAction deSelectionAction;

    private string callBack;

    /// <summary>
    /// Both actions default to highlighting the item.
    /// </summary>
    public UIButtonNavigation(GameObject ownerB, GameObject[] leftB, GameObject[] rightB, GameObject[] upB, GameObject[] downB, string func, NavigationAction selectAction = NavigationAction.HighLightItem, NavigationAction deselectAction = NavigationAction.HighLightItem)
    {
        owner = ownerB;
        leftNav = leftB;
        rightNav = rightB;
        upNav = upB;
        downNav = downB;
        callBack = func;
        selectionAction = selectAction;
        deSelectionAction = deselectAction;
    }

    public string CallBack
    {
        get
        {
            // Without an explicit name, the owner's UIButton method name is used. An owner that
            // has neither logs an error and yields an empty string.
            if(callBack == null)
            {
                UIButton b = owner.GetComponent<UIButton>();

                if(b != null)
                {
                    return b.methodToInvoke;
                }

                Debug.LogError("Call Back can't be null!");

                return string.Empty;
            }

            return callBack;
        }
        set
        {
            callBack = value;
        }
    }
}
