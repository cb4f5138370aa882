/*
 * Lets the player choose a wake-up time on a slider that spans one day starting at the current
 * time. OnSliderChange turns the fractional part of the slider value into the clock text, a frozen
 * frame of the sun arc animation, a moon sprite and blended sky, moon and cloud colours. Update
 * moves the slider with the left stick and presses the sleep button on Action1. Rest applies the
 * chosen time through TimeCycler, destroys this UI, closes the modal window and sets the player
 * lock.
 */
using System;
using Quarirex;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class SleepUi : MonoBehaviour
{
    public Slider TimeSlider;
    public Text Time;
    public Animator SunAnim;
    public Image Moon;
    public Image SkyImage;
    public Image MoonBlock;
    public Image Clouds;
    public Sprite[] MoonFrames;
    public Color[] MoonColors;
    public Transform CurrentTimeIndicator;
    public GameObject Buttons, XmodePrompts;
    public MultiPurposeButton SleepButton;

	private int SunArcAnimHash = Animator.StringToHash("Sleep Sun Arc");

    void Start()
    {
        // The range is exactly one day wide, so values past midnight wrap: with DayTime 0.75 the
        // range is 0.75 to 1.75, and 1.25 reads as 0.25 of a day.
        TimeSlider.minValue = TimeCycler.DayTime;
        TimeSlider.maxValue = TimeCycler.DayTime + 1;
        TimeSlider.value = TimeCycler.DayTime;
        OnSliderChange();

        // Puts the current-time marker at the handle's starting x position, which marks the
        // present time on the slider.
        Vector3 newPos = CurrentTimeIndicator.position;
        newPos.x = TimeSlider.targetGraphic.transform.position.x;
        CurrentTimeIndicator.position = newPos;

        Buttons.SetActive(!EsInput.Xmode);
        XmodePrompts.SetActive(EsInput.Xmode);
    }

    void Update()
    {
        // Stick input within ±0.1 is treated as zero, and input beyond ±0.9 is multiplied by four
        // for fast scrubbing. A full push of 1 gives 4 × 0.0015 = 0.006 of a day per frame, so the
        // speed depends on frame rate.
        float moveValue = InputManager.ActiveDevice.LeftStickX.Value;
        if(moveValue.Between(-0.1f, 0.1f))
            moveValue = 0f;
        if(!moveValue.Between(-0.9f, 0.9f))
            moveValue *= 4f;
        TimeSlider.value += moveValue * 0.0015f;

        if(InputManager.ActiveDevice.Action1.WasPressed)
        {
            SleepButton.Use();
        }
    }

    public void OnSliderChange()
    {
        float value = TimeSlider.value - Mathf.Floor(TimeSlider.value);
        // Adding the day fraction to DateTime.MinValue gives a time of day only: 0.25 becomes
        // 06:00.
        DateTime time = DateTime.MinValue.AddDays(value);
        if(PlayerPrefs.GetString("Language") == "English")
        {
            Time.text = time.ToShortTimeString();
        }
        else
        {
            Time.text = time.ToString("HH:mm");
        }

        // Jumps the sun animation to the normalized time equal to the day fraction, and speed 0
        // holds it on that frame.
        SunAnim.Play(SunArcAnimHash, -1, value);
        SunAnim.speed = 0;

        // Splits the day evenly into MoonColors.Length slots and clamps the result to the sprite
        // array: with 4 colours, value 0.6 gives index 2.
        int moonIndex = (int)(value * MoonColors.Length);
        moonIndex = Mathf.Min(moonIndex, MoonFrames.Length - 1);
        Moon.sprite = MoonFrames[moonIndex];

        Color moonColor = MoonColors[moonIndex];
        // Walks the colour stops in steps of 1/Length until one passes the value, then blends the
        // two stops around it. With 4 colours and value 0.6 the walk stops at 0.75 with colorIndex
        // 3, so t = (0.6 − 0.5) / 0.25 = 0.4 between colours 2 and 3. If no stop passes the value,
        // the unblended colour chosen above is kept.
        float lerpPos = 0;
        int colorIndex = 0;
        float lerpInterval = 1f / MoonColors.Length;
        while(lerpPos < 1)
        {
            if(lerpPos > value)
            {
                float t = (value - (lerpPos - lerpInterval)) / lerpInterval;
                moonColor = Color.Lerp(MoonColors[colorIndex - 1], MoonColors[colorIndex], t);
                break;
            }
            lerpPos += lerpInterval;
            ++colorIndex;
        }

        // The sky keeps the blended colour's alpha, while the moon and its block are drawn fully
        // opaque.
        Color opaqueMoonColor = moonColor;
        opaqueMoonColor.a = 1;

        Moon.color = opaqueMoonColor;

        SkyImage.color = moonColor;

        MoonBlock.color = opaqueMoonColor;

      
       // Takes roughly the mean of the channels as a gray level, and the clouds get a colour
       // halfway between the moon colour and that gray.
       float grayScaleValue = (opaqueMoonColor.r+opaqueMoonColor.g+opaqueMoonColor.b)*0.33f;
        Color gray = new Color(grayScaleValue,grayScaleValue,grayScaleValue);

        //setting the color of the clouds lower than you want is sometimes cool too, set the 0.5 lower for that
        Color finalCloudColors = Color.Lerp(opaqueMoonColor, gray, 0.5f);

        Clouds.color = finalCloudColors;
      
    }

    public void Rest()
    {
        // Uses the same wrapped day fraction as the display, so the time applied matches the time
        // shown.
        float value = TimeSlider.value - Mathf.Floor(TimeSlider.value);
        TimeCycler.SetTime(value);
        Destroy(gameObject);
        DialogueInterpreter.CloseModalWindow();
        EsInput.PlayerLock = true;
    }
}
