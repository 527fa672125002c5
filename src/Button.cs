/*
 * A menu entry that places, tilts, scales and colours itself every frame from its parent Menu's
 * state and a screen-relative slot. Menu drives it by calling SetSelected each frame and by
 * forwarding confirm and left/right input to GetPressed and ChangeValue. Listeners attach through
 * the onPressed UnityEvent or the onValueChanged delegate. All buttons share the static
 * selectedButtonPosition, so that while the menu is inactive every entry collapses around where
 * the selected one last stood.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Button : MonoBehaviour
{
    public delegate void ButtonEvent();

    /// <summary>
    /// Raised by SetSelected only on a change of selection state, not on every call.
    /// </summary>
    public ButtonEvent onSelected;
    public ButtonEvent onDeselected;
    /// <summary>
    /// When this is set, GetPressed returns false, so the menu plays its denied sound on confirm
    /// and leaves the adjusting to left/right input.
    /// </summary>
    public ButtonEvent onValueChanged;

    public UnityEvent onPressed;

    /// <summary>
    /// The "[NO_KEY]" sentinel makes SetTextLocalized do nothing, which leaves text set by SetText
    /// in place; an empty key clears the label instead.
    /// </summary>
    public string textKey = "[NO_KEY]";
    public bool selectable = true;

    /// <summary>
    /// Fractions of the screen size, added to a downward stack offset in UpdatePosition.
    /// </summary>
    [Range(-0.5f, 0.5f)]
    public float y;
    [Range(-0.5f, 0.5f)]
    public float x;
    /// <summary>
    /// Set in Awake from the sibling order and multiplied by the button height, so later siblings
    /// sit lower.
    /// </summary>
    public int index;
    /// <summary>
    /// The language whose text was last applied; SetTextLocalized rewrites the label only when the
    /// current language differs or force is set.
    /// </summary>
    LanguageCode lang = LanguageCode.ZU;
    bool selected;

    Menu menu;
    public RectTransform rect;
    Image img;
    Text text;
    string nametag = "death is the best part of living.";
    ButtonWobble wobble;
    Shadow[] shadows;
    FlickeringMenuText flicker;

    /// <summary>
    /// The last direction passed to ChangeValue, which listeners read through VALUE.
    /// </summary>
    int value;

    public int VALUE => value;

    void Awake()
    {
        index = transform.GetSiblingIndex();
        rect = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        text = GetComponent<Text>();
        shadows = GetComponents<Shadow>();
        flicker = GetComponent<FlickeringMenuText>();
    }

    void Start()
    {
        // SetMenu from Menu.FindButtons may already have linked the menu, so the parent lookup is
        // only a fallback.
        if (menu == null)
        {
            menu = GetComponentInParent<Menu>();
        }
        if (menu != null)
        {
            menu.OnUpdateLabels += SetTextLocalized;
        }
        wobble = GetComponent<ButtonWobble>();
        if (wobble == null)
        {
            // UpdatePosition and GetPressed use wobble without a null check, so one is added if
            // absent.
            wobble = gameObject.AddComponent<ButtonWobble>();
        }
        // Seeds the shared point from the menu's position; the forced UpdatePosition then places
        // this button around it at zero scale.
        selectedButtonPosition = menu.rect.position;
        UpdatePosition(true);
    }

    bool hidden = false;

    void Update()
    {
        // hidden is refreshed after this check, so on the first frame the menu is inactive one
        // more UpdatePosition runs and its inactive branch collapses the button; frames after that
        // skip all three updates.
        if (!hidden)
        {
            UpdatePosition();
            // A FlickeringMenuText on the same object takes over colouring.
            if (flicker == null)
                UpdateColor();
            UpdateScale();
        }
        if (menu.MENU_ACTIVE)
        {
            hidden = false;
        }
        else
        {
            hidden = true;
        }
    }

    public void SetMenu(Menu menu)
    {
        this.menu = menu;
    }

    public void SetTextLocalized()
    {
        SetTextLocalized("");
    }
    /// <summary>
    /// Menu.LocalizeButtons passes force = true to rewrite the label even when the language is
    /// unchanged. lang is recorded only when a Text exists, so a button without one retries on
    /// every call.
    /// </summary>
    public void SetTextLocalized(string extraWord, bool force = false)
    {
        if (textKey != "[NO_KEY]")
        {
            if (lang != Language.CurrentLanguage() || force)
            {
                if (text != null)
                {
                    if (textKey == "")
                    {
                        text.text = "";
                    }
                    else
                    {
                        text.text = Language.Get(textKey) + extraWord;
                    }
                    lang = Language.CurrentLanguage();
                }
            }
        }
    }
    /// <summary>
    /// Also renames the GameObject and nametag, so the label and the object name stay equal.
    /// </summary>
    public void SetText(string t)
    {
        gameObject.name = t;
        nametag = t;
        if (text != null)
        {
            text.text = t;
        }
    }
    public void SetSelected(bool b)
    {
        if (b && !selected)
        {
            if (onSelected != null)
            {
                onSelected();
            }
        }
        if (!b && selected)
        {
            if (onDeselected != null)
            {
                onDeselected();
            }
        }
        selected = b;
    }

    /// <summary>
    /// The wobble boost always plays. The false result tells Menu to play its denied sound.
    /// </summary>
    public bool GetPressed()
    {
        wobble.Boost();
        onPressed?.Invoke();
        if (onValueChanged != null)
        {
            return false;
        }
        return true;
    }

    public bool ChangeValue(int dir)
    {
        print("change value " + dir);
        // Stored before the listener runs so that the handler reads the new direction through
        // VALUE.
        value = dir;
        if (onValueChanged != null)
        {
            onValueChanged();
        }
        else
        {
            // No listener means no value to change, and Menu treats false as a denied input.
            return false;
        }
        return true;
    }

    void UpdatePosition(bool force = false)
    {
        float butheight = rect.sizeDelta.y;
        // For example, y = 0.1 on a 1080-pixel screen, index 2 and a 40-unit height give 108 - 80
        // = 28.
        Vector2 endPos = new Vector2(x * Screen.width, y * Screen.height - index * butheight);
        float selectedfloat = selected ? 1f : 0f;
        if (!selectable)
        {
            // Unselectable entries get a halfway value for the wobble angle and offset.
            selectedfloat = 0.5f;
        }

        rect.localRotation = Quaternion.Euler(0f, 0f, wobble.Angle(selectedfloat));

        if (menu.MENU_ACTIVE && !force)
        {
            // Unscaled time keeps the easing running while timeScale is zero; each frame covers 12
            // × deltaTime of the remaining gap, about a fifth at 60 fps.
            rect.localPosition = Vector3.Lerp(rect.localPosition,
                (Vector3)endPos + (Vector3)wobble.Offset(selectedfloat), Time.unscaledDeltaTime * 12f);
            if (selected)
            {
                selectedButtonPosition = rect.position;
            }
        }
        else
        {
            // Scatters the button up to 30 units around the shared point at zero scale, so it
            // grows back out from there when the menu reopens.
            rect.position = selectedButtonPosition + (Vector2)Random.insideUnitCircle * 30f;
            rect.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// A single value shared by every Button instance, written by whichever one is selected.
    /// </summary>
    static public Vector2 selectedButtonPosition;

    void UpdateName()
    {
        if (nametag != gameObject.name)
        {
            nametag = gameObject.name;
            text.text = nametag;
        }
    }
    void UpdateColor()
    {
        Color colorA = Color.white;
        Color colorB = Camera.main.backgroundColor;
        float blend = 0.2f;
        if (!selectable)
        {
            // Unselectable entries use a grey set against the background's intensity, with alpha
            // taken from the menu's alpha and reduced as the scene transition becomes opaque. The
            // shadows get blend 0.2 and the text 0.8.
            float blackground = 1f - COLBOT.ColorIntensity(Camera.main.backgroundColor);
            colorA = COLBOT.GENCOLOR(0f, 0f, blackground);
            colorB.a = menu.alpha * (1f - SceneTransition.OPACITY);
            colorA.a = colorB.a * 0.4f;
            foreach (Shadow s in shadows)
            {
                s.effectColor = COLBOT.BlendColors(colorA, colorB, blend);
            }
            text.color = COLBOT.BlendColors(colorA, colorB, 1f - blend);
        }
        else
        {
            if (menu != null)
            {
                float fade = 0f;
                if (menu.MENU_ACTIVE)
                {
                    fade = 1f;
                }
                colorA.a = fade;
                colorB.a = fade;

                // Selected entries keep blend 0.2 and unselected ones use 0.7. Alpha follows
                // MENU_ACTIVE, so the text vanishes as soon as the menu is inactive.
                if (!selected)
                {
                    blend = 0.7f;
                }
            }

            text.color = COLBOT.BlendColors(colorA, colorB, blend);
        }
    }

    void UpdateScale()
    {
        Vector3 v = Vector3.one;
        float cool = 0.8f;
        if (!selected)
        {
            // Unselected entries shrink to 0.8 on x and y only.
            v.x *= cool;
            v.y *= cool;
        }
        if (SceneTransition.GAMEHIDING)
        {
            // Vector2.zero converts to a zero Vector3, so the button shrinks away entirely while
            // the game is hiding.
            v = Vector2.zero;
        }
        rect.localScale = Vector3.Lerp(rect.localScale, v, 24f * Time.unscaledDeltaTime);
    }
}
