/*
 * Shows PlayerPower state on a row of bar images, a power button animator and an orb image, using
 * events subscribed in Start. currentBar counts the full bars: UpdateLevels sets it, clears all
 * bars and refills those below it. UpdateCurrentLevel writes partial progress into the next bar.
 * Activating power sets draining, which dims the bars and keeps the button and bar animations off
 * until DrainFinished.
 */
using UnityEngine;
using UnityEngine.UI;


public class PowerBarUI : Singleton<PowerBarUI>
{
    // Refs
    [SerializeField] private Animator powerButton;
    [SerializeField] private Image[] bars;
    [SerializeField] private Image orb;

    // State
    private bool draining;
    private int currentBar;

    void Start()
    {
        PlayerPower.instance.onIncrement += UpdateCurrentLevel;
        PlayerPower.instance.onLevelsChanged += UpdateLevels;
        PlayerPower.instance.onActivated += OnActivate;
        PlayerPower.instance.onDrainFinished += DrainFinished;
        PlayerPower.instance.onNovaGained += EnableOrb;
        PlayerPower.instance.onNovaLost += DisableOrb;
        ResetBars();
    }

    private void UpdateCurrentLevel(float pBars)
    {
        // Once every bar is full, currentBar equals bars.Length and partial progress has no bar to
        // show in.
        if(currentBar < bars.Length)
            bars[currentBar].fillAmount = pBars;
    }

    private void UpdateLevels(int level)
    {
        if(level > 0)
            EnablePowerButton();
        else
            DisablePowerButton();
        // With level 2 and 3 bars, bars 0 and 1 fill and animate, and bar 2 stays empty for later
        // increments.
        currentBar = level;
        ResetBars();
        RefreshBars();
    }

    private void ResetBars()
    {
        for(int i=0; i<bars.Length; i++)
        {
            bars[i].fillAmount = 0;
            bars[i].GetComponent<Animator>().SetBool("Enabled", false);
        }
    }

    private void RefreshBars()
    {
        for(int i=0; i<currentBar; i++)
        {
            bars[i].fillAmount = 1f;
            // While draining, full bars are filled but not animated.
            if(!draining)
            {
                bars[i].GetComponent<Animator>().SetBool("Enabled", true);
                bars[i].GetComponent<Animator>().Play("PowerBar", 0, 0);
            }
        }
    }

    private void OnActivate(int level)
    {
        draining = true;
        for(int i=0; i<bars.Length; i++)
            bars[i].GetComponent<Animator>().SetBool("Enabled", false);
        DisablePowerButton();
    }

    private void DrainFinished()
    {
        draining = false;
    }

    private void EnableOrb() { orb.enabled = true; }
    private void DisableOrb() { orb.enabled = false; }

    /// <summary>
    /// Ignored while draining, so the button lights again only through an UpdateLevels after
    /// DrainFinished.
    /// </summary>
    private void EnablePowerButton() { if(!draining) powerButton.SetBool("Ready", true); }
    private void DisablePowerButton() { powerButton.SetBool("Ready", false); }
}
