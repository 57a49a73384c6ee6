/*
 * While its slider is the selected UI object, JoystickButton4 lowers and JoystickButton5 raises
 * its value at 1 per second; reverse swaps the directions.
 */
using System;
using UnityEngine;

public class UISliderSteeringByKeys : MonoBehaviour
{
    public UISlider slider;
    public bool reverse;

    private void Start()
    {
        // An assigned slider is kept; only an empty field is filled from this GameObject.
        if (!(this.slider == null))
            return;
        this.slider = this.GetComponent<UISlider>();
    }

    private void Update()
    {
        // Holding both buttons cancels out; holding one for 0.5 s moves the value by 0.5.
        if (this.slider == null || !(UICamera.selectedObject == this.slider.gameObject))
            return;
        if (Input.GetKey(KeyCode.JoystickButton4))
        {
            if (!this.reverse)
                this.slider.sliderValue -= 1f * Time.deltaTime;
            else
                this.slider.sliderValue += 1f * Time.deltaTime;
        }
        if (!Input.GetKey(KeyCode.JoystickButton5))
            return;
        if (!this.reverse)
            this.slider.sliderValue += 1f * Time.deltaTime;
        else
            this.slider.sliderValue -= 1f * Time.deltaTime;
    }
}
