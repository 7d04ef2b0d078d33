/*
 * Mirrors a Toggle's state onto a Slider, setting its value to 1 when the toggle is on and 0 when
 * it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSwitch : MonoBehaviour 
{
    public Toggle toggle;
    public Slider slider;

   public void ToggleClicked() {

       if (toggle.isOn)
       {
           slider.value = 1;
       }
       else
       {
           slider.value = 0;
       }
   }
}
