/*
 * Slides and fades a nested submenu panel. Its depth is the number of parent links above it, and
 * it sits one panel width further right per level, sliding in from one width to the left. Update
 * lerps the position and the CanvasGroup alpha toward these targets using unscaled time, twice as
 * fast when hiding.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubMenuBrain : MonoBehaviour
{
    List<MenuItemBrain> menuitems;

    public SubMenuBrain parent;

    public int depthindex;

    CanvasGroup cg;
    RectTransform rect;

    Vector2 OnScreenPosition
    {
        get
        {
            return new Vector2(rect.rect.width * depthindex, 0);
        }
    }
    Vector2 HiddenPosition
    {
        get
        {
            return new Vector2(rect.rect.width * (depthindex - 1), 0);
        }
    }

    bool onscreen;

    public bool OnScreen
    {
        get
        {
            return onscreen;
        }
    }

    public List<MenuItemBrain> MENUITEMS
    {
        get
        {
            // Built lazily from child MenuItemBrains and rebuilt whenever the list is empty.
            if (menuitems == null || menuitems.Count <= 0)
            {
                menuitems = new List<MenuItemBrain>();
                MenuItemBrain[] m = GetComponentsInChildren<MenuItemBrain>();
                foreach (var item in m)
                {
                    menuitems.Add(item);
                }
            }

            return menuitems;
        }
    }
    float alphatarget;

    public RectTransform RECT
    {
        get
        {
            return rect;
        }
    }

    void Awake()
    {
        cg = gameObject.GetComponent<CanvasGroup>();
        rect = GetComponent<RectTransform>();

        // Counts ancestors. A panel whose parent has a parent gets depthindex 2, so it is shown at
        // x equal to two widths.
        depthindex = 0;
        SubMenuBrain m = parent;
        while (m != null)
        {
            depthindex++;
            m = m.parent;
        }

        // Parks the panel far away and hidden; Update then lerps it toward the hidden position.
        rect.localPosition = new Vector3(-999, 999);
        SetHidden(true);
    }

    void Update()
    {
        Vector3 calc = rect.localPosition;
        Vector3 targ = HiddenPosition;
        float alpha = alphatarget;
        float lerpvalue = (12) * Time.unscaledDeltaTime;

        if (onscreen)
        {
            targ = OnScreenPosition;
        }
        else
        {
            // A hidden panel fades toward zero alpha whatever alphatarget is.
            alpha *= 0f;

            lerpvalue *= 2;
        }

        cg.alpha = Mathf.Lerp(cg.alpha, alpha, lerpvalue);

        calc = Vector3.Lerp(calc, targ, lerpvalue);

        rect.localPosition = calc;
    }

    public void SetActive(bool v)
    {
        cg.interactable = v;
        cg.blocksRaycasts = v;
        // Passing false blocks interaction but leaves alphatarget as it was.
        if (v)
        {
            alphatarget = 1;
        }
    }

    public void SetHidden(bool v)
    {
        onscreen = !v;
    }
}
