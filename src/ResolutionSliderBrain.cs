using UnityEngine;
using UnityEngine.UI;

public class ResolutionSliderBrain : MonoBehaviour
{
    MenuItemBrain brain;
    Slider slider;
    int CurVal => Mathf.RoundToInt(slider.value);
    // Start is called before the first frame update
    void Start()
    {
        brain = GetComponent<MenuItemBrain>();
        slider = GetComponent<Slider>();
        slider.wholeNumbers = true;
        // Slider positions map one to one onto indices in Screen.resolutions.
        slider.maxValue = Screen.resolutions.Length-1;
        slider.onValueChanged.AddListener(UpdateText);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void UpdateText(float value)
    {
        brain.TEXT.text = "Resolution: " + Screen.resolutions[CurVal];
    }
}
