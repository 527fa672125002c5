/*
 * Configures one menu control on Awake. The label defaults to the GameObject's name, the child
 * Text becomes the tint target, and the tint colours are copied from the parent MenuMainBrain. The
 * control is also bound to one game setting chosen by settingtype. The typed getters and setters
 * read or write that setting in GameSettings.SETTINGS.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemBrain : MonoBehaviour {

    private MenuMainBrain menubrain;

    private Text text;
    private Selectable sel;

    [Header("used on Awake()")]
    public string labelname;

    [Header("Controller")]
    public SpecificSetting settingtype;
    public enum SpecificSetting {
        none, screenshake, masterVolume, music, sfx
    }

    public Selectable SELECTABLE {  get { return sel; } }
    public Text TEXT { get { return text; } }

    /// <summary>
    /// Only screenshake is a boolean setting. Any other type makes this a no-op.
    /// </summary>
    public void SetBool(bool val) {
        switch(settingtype) {
            case SpecificSetting.screenshake:
                GameSettings.SETTINGS.screenshake = val;
                break;
        }
    }

    public bool GetBool() {
        switch(settingtype) {
            case SpecificSetting.screenshake:
                return GameSettings.SETTINGS.screenshake;
        }
        // Types without a boolean setting report false.
        return false;
    }

    public void SetFloat(float value) {
        switch(settingtype) {
            case SpecificSetting.masterVolume:
                GameSettings.SETTINGS.master = value;
                break;
            case SpecificSetting.music:
                GameSettings.SETTINGS.music = value;
                break;
            case SpecificSetting.sfx:
                GameSettings.SETTINGS.sfx = value;
                break;
        }
    }

    public float GetFloat() {
        switch (settingtype) {
            case SpecificSetting.masterVolume:
                return GameSettings.SETTINGS.master;
            case SpecificSetting.music:
                return GameSettings.SETTINGS.music;
            case SpecificSetting.sfx:
                return GameSettings.SETTINGS.sfx;
        }
        // Types without a float setting report 0.
        return 0;
    }

    void Awake() {
        menubrain = GetComponentInParent<MenuMainBrain>();
        text = GetComponentInChildren<Text>();
        sel = GetComponent<Selectable>();

        // Colour tint is forced so that the colour block below takes effect regardless of the
        // inspector setting.
        sel.transition = Selectable.Transition.ColorTint;

        if(string.IsNullOrEmpty(labelname)) {
            labelname = gameObject.name;
        }
        SetLabelName(labelname);

        // Tints the label text itself rather than a background image.
        sel.targetGraphic = text;

        ColorBlock col = new ColorBlock();
        col.normalColor = menubrain.clr_normalcolor;
        col.highlightedColor = menubrain.clr_highlighted;
        col.pressedColor = menubrain.clr_pressed;
        col.disabledColor = menubrain.clr_disabled;
        col.colorMultiplier = 1;
        col.fadeDuration = 0.1f;

        sel.colors = col;
    }

    public void SetLabelName(string value) {
        // The text is fetched again if this runs before Awake has cached it.
        if (text == null) {
            text = GetComponentInChildren<Text>();
        }
        text.text = value;
    }
}
