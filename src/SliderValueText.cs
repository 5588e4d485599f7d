using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach this component to a Slider object to display its value on a Text component.
/// </summary>
[RequireComponent(typeof(Text))]
public class SliderValueText : MonoBehaviour
{
    public bool roundToInt;

    //this method is used to update slider value text when its value changes
    public void OnValueChanged(float val)
    {
        // The int cast truncates toward zero, so 2.9 shows "2" and -2.9 shows "-2".
        GetComponent<Text>().text = roundToInt ? ((int)val).ToString() : val.ToString();
    }
}
