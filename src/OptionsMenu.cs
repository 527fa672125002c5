/*
 * Wires option Buttons to the shared GameSettings. Presses toggle screenshake, cycle the language
 * or reset the save; left/right input on the volume and interface entries adjusts values through
 * onValueChanged, using the Button's VALUE. Each change saves the settings and rebuilds the labels
 * in SetText, which also runs whenever the Menu on the same GameObject refreshes its labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired.Demos;

public class OptionsMenu : MonoBehaviour
{

    /// <summary>
    /// Null checks make some of these optional, but SetText calls sc_btn, master_btn, music_btn and
    /// sfx_btn directly, so those four must be assigned.
    /// </summary>
    public Button sc_btn, master_btn, music_btn, sfx_btn, resetSaveButton, languagebutton, interfaceButton;
    GameSettings set;
    Menu menu;
    void Start()
    {
        menu = GetComponent<Menu>();
        set = GameSettings.SETTINGS;

        if (sc_btn != null)
        {
            sc_btn.onPressed.AddListener(Screenshake);
        }
        if (languagebutton != null)
        {
            languagebutton.onPressed.AddListener(ChangeLanguage);
        }
        if (resetSaveButton != null)
        {
            resetSaveButton.onPressed.AddListener(ResetSave);
        }
        if (interfaceButton != null)
        {
            // Because these entries have a value listener, confirm on them plays the denied sound
            // and only left/right changes them.
            interfaceButton.onValueChanged += ChangeInterface;
        }
        if (master_btn != null)
        {
            master_btn.onValueChanged += ChangeMasterVolume;
        }
        if (music_btn != null)
        {
            music_btn.onValueChanged += ChangeMusicVolume;
        }
        if (sfx_btn != null)
        {
            sfx_btn.onValueChanged += ChangeSFXVolume;
        }

        // Subscribed after the buttons, so these labels overwrite the localized text on every
        // refresh.
        menu.OnUpdateLabels += SetText;
        SetText();
    }

    void UnlockItems() {
        PlayerItemSpawner.inst.UnlockEverything();
    }
    void LockItems()
    {
        PlayerItemSpawner.inst.UnlockBasics();
    }


    void Screenshake()
    {
        set.screenshake = !set.screenshake;
        set.SaveSettings();
        SetText();
        CAM.SHAKE(1f);
    }
    void ChangeMasterVolume()
    {
        float setting = set.master;
        // VALUE is subtracted in tenths, so -1 from left input raises 0.5 to 0.6, and +1 lowers it
        // to 0.4; the result stays within 0 to 1.
        setting = Mathf.Clamp01(setting - master_btn.VALUE * 0.1f);
        set.master = setting;
        set.SaveSettings();
        SetText();
    }
    void ChangeMusicVolume()
    {
        float setting = set.music;
        setting = Mathf.Clamp01(setting - music_btn.VALUE * 0.1f);
        set.music = setting;
        set.SaveSettings();
        SetText();
    }
    void ChangeSFXVolume()
    {
        float setting = set.sfx;
        setting = Mathf.Clamp01(setting - sfx_btn.VALUE * 0.1f);
        set.sfx = setting;
        set.SaveSettings();
        SetText();
    }

    void SetText()
    {
        // Localizes the plain entries first, then replaces the labels that carry values. SetText
        // also renames those GameObjects.
        menu.LocalizeButtons();

        string t = Language.Get("screenshake") + " : ";
        if (set.screenshake)
        {
            t += Language.Get("on");
        }
        else
        {
            t += Language.Get("off");
        }
        sc_btn.SetText(t);
        t = Language.Get("master volume") + " : " + Mathf.RoundToInt(set.master * 100f) + "%";
        master_btn.SetText(t);
        t = Language.Get("music") + " : " + Mathf.RoundToInt(set.music * 100f) + "%";
        music_btn.SetText(t);
        t = Language.Get("sfx") + " : " + Mathf.RoundToInt(set.sfx * 100f) + "%";
        sfx_btn.SetText(t);
        if (languagebutton != null)
        {
            t = Language.Get("language") + " : " + Language.Get("language name");
            languagebutton.SetText(t);
        }
        if (interfaceButton != null)
        {
            // The -1.25 floor from ChangeInterface is the only value reached in 0.25 steps from
            // zero that falls below -1.1, and it shows the hide-HUD label instead of a number.
            if (set.hudPushIn > -1.1f)
            {
                t = Language.Get("interface position") + " : " + (set.hudPushIn);
            }
            else
            {
                t = Language.Get("hidehud");
            }
            interfaceButton.SetText(t);
        }
    }

    void ChangeLanguage()
    {
        // Cycles SV, EN, DE, NL, IT, ES and back to SV; any language outside the chain also goes
        // to SV.
        if (Language.CurrentLanguage() == LanguageCode.SV)
        {
            Language.SwitchLanguage(LanguageCode.EN);
        }
        else if (Language.CurrentLanguage() == LanguageCode.EN)
        {

            Language.SwitchLanguage(LanguageCode.DE);
        }
        else if (Language.CurrentLanguage() == LanguageCode.DE)
        {

            Language.SwitchLanguage(LanguageCode.NL);
        }
        else if (Language.CurrentLanguage() == LanguageCode.NL)
        {

            Language.SwitchLanguage(LanguageCode.IT);
        }
        else if (Language.CurrentLanguage() == LanguageCode.IT)
        {
            Language.SwitchLanguage(LanguageCode.ES);
        }
        else
        {
            Language.SwitchLanguage(LanguageCode.SV);
        }
        // Localized labels are refreshed first so the value labels from SetText end up on top.
        menu.UpdateLabels();
        SetText();
    }

    void ChangeInterface()
    {
        float setting = set.hudPushIn;
        // Moves in quarter steps within -1.25 to 3; for example, 0 with VALUE -1 becomes 0.25.
        setting = Mathf.Clamp(setting - interfaceButton.VALUE * 0.25f, -1.25f, 3f);
        set.hudPushIn = setting;
        set.SaveSettings();
        SetText();
    }

    void ResetSave()
    {
        // The stored record is deleted only if it exists, and item unlocks return to the basic
        // set.
        if (ES2.Exists("MyLittleHighscore"))
        {
            ES2.Delete("MyLittleHighscore");
        }
        PlayerItemSpawner.inst.UnlockBasics();
    }
}
