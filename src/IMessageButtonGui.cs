/*
 * Declares an IGuiPanel message box with headline and body text, their colors, OK and cancel
 * actions, a purchase-state button and an AvailabilityGUI; it also holds on/off enums for music
 * and sound effects.
 */
using System;
using UnityEngine;
public interface IMessageButtonGui : IGuiPanel
{
    void SetText(string headline, string text);
    void SetHeadlineColor(Color color);
    void SetBlockTextColor(Color color);
    void SetOnOkButtonClicked(Action value);
    void SetOnCancelButtonClicked(Action value);
    void SetButtonState(bool canPurchase, string textByButton = "");
    bool HasBeenKilled();
    AvailabilityGUI AvailabilityGui { get; }
}
public enum MusicOptions
{
    MusicOptionsOn,
    MusicOptionsOff
}
public enum SoundFxOptions
{
    SoundFxOptionsOn,
    SoundFxOptionsOff
}
