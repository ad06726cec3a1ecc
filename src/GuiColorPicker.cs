/*
 * Hands out player colours as indexes into PlayerColorController.Instance.availableColors, where
 * an index counts as taken when any player's entry in PlayerUid2PlayerColor holds it. SelectColor
 * passes a request to the callback stored by SetColorButtonAction only when the colour is free,
 * and it calls that callback with no null check, so SetColorButtonAction must run first.
 * GetRandomAvailableColor and GetNextAvailableColor look for a free index, but both replace their
 * result with 0 for the master.
 */
using UnityEngine;
using System;

public class GuiColorPicker : SingletonInstantiatingMonoBehaviour<GuiColorPicker>
{
    private System.Action<int, int> onPlayerChangedColor;

    public void SetColorButtonAction(System.Action<int, int> aOnPlayerChangedColor)
    {
        onPlayerChangedColor = aOnPlayerChangedColor;
    }

    public void SelectColor(int playerIndex, int colorId)
    {
        Debug.Log("SelectColor " + colorId);
        // A request for a taken colour is dropped without calling the callback.
        if (!ColorIsTaken(colorId))
        {
            onPlayerChangedColor(playerIndex, colorId);
        }
    }

    public int GetRandomAvailableColor(bool master, bool ai)
    {
        PlayerColorController.PlayerColor[] colors = PlayerColorController.Instance.availableColors;

        var freeColors = new System.Collections.Generic.List<int>();
        for (int i = 0; i < colors.Length; i++)
        {
            if (!ColorIsTaken(i))
            {
                freeColors.Add(i);
            }
        }

        // Range with int arguments excludes the upper bound, so any free index can be drawn; this
        // relies on at least one colour being free.
        int randomColorIndex = freeColors[UnityEngine.Random.Range(0, freeColors.Count)];
        // A human master always gets index 0, even when that colour is taken.
        if (master && !ai)
        {
            randomColorIndex = 0; // use blue
        }

        Debug.Log("GetAvailableColor " + randomColorIndex);
        return randomColorIndex;
    }

    public int GetNextAvailableColor(int currentIndex)
    {
        PlayerColorController.PlayerColor[] colors = PlayerColorController.Instance.availableColors;
        // Searches forward from the next colour, wrapping to 0. Example: with 6 colours and
        // currentIndex 5, it tries 0 first. If every colour is taken, it stops back at currentIndex.
        int index = (currentIndex + 1) % colors.Length;

        // The loop can end on currentIndex itself, which may be taken.
        while (ColorIsTaken(index) && index != currentIndex)
        {
            index = (index = (index + 1) % colors.Length);
        }

        // On the master client the search result is discarded and 0 is returned.
        if (PhotonNetwork.isMasterClient)
        {
            index = 0;
        }

        Debug.Log("GetNextAvailableColor: " + index);
        return index;
    }

    private bool ColorIsTaken(int colorId)
    {
        // ContainsValue scans all assigned colours, so each check is linear in the player count.
        return PlayerColorController.Instance.PlayerUid2PlayerColor.ContainsValue(colorId);
    }
}
