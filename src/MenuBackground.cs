/*
 * Sizes and fades a background panel behind the menus. While menus show, the width follows the
 * current submenu's depth and the height follows the tallest on-screen submenu. Both ease in at
 * speed 3 and shrink at speed 12 when hidden. The colour is copied from the camera background,
 * with only alpha animated.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBackground : MonoBehaviour {
    public bool fixedWidth;
    private MenuMainBrain menu;

    private Image img;

    private float w, h;

    [Header("Settings: ")]
    public float alphatarget = 0.5f;
    public int borderwidth = 40;

    void Start() {
        menu = GetComponentInParent<MenuMainBrain>();
        img = GetComponent<Image>();

        w = 0;
        h = 0;
    }

    void Update() {
        // These locals shadow the fields. The -0.1 targets make the panel shrink slightly below
        // the bare border size when hidden.
        float w = -0.1f, h = -0.1f;
        float spd = 12;
        float target = 0;
        if (!fixedWidth) {
            if (menu.showMenus) {
                // Width is counted in 140-unit columns. For example, depthindex 1 gives 2 columns:
                // 2 × 140 + 40 = 320 with the default border.
                w = menu.CurrentSubMenu.depthindex + 1;
                spd = 3; target = alphatarget;
                
                h = menu.CurrentSubMenu.RECT.sizeDelta.y;

                for(int i = 0; i < menu.submenus.Count; i++) {
                    if(menu.submenus[i].OnScreen) {
                        if(menu.submenus[i].RECT.sizeDelta.y > h) {
                            h = menu.submenus[i].RECT.sizeDelta.y;
                        }
                    }
                }
            }
        } else {
            if(menu.showMenus) {
                w = 1;
                // Fixed mode uses a single column and a height of 140.
                h = 140;
                target = alphatarget;
                spd = 3;
            }
        }

        this.w = Mathf.Lerp(this.w, w, spd * Time.unscaledDeltaTime);
        this.h = Mathf.Lerp(this.h, h, spd * Time.unscaledDeltaTime);

        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.w * 140 + borderwidth);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.h + borderwidth);

        float clr = Mathf.Lerp(img.color.a, target, spd * Time.unscaledDeltaTime);
        Color newc = Camera.main.backgroundColor;
        img.color = new Color(newc.r, newc.g, newc.b, clr);
    }
}
