using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The general OK/Cancel window, as the scenes hold it: its buttons reach the callbacks of the latest
/// ShowModalMessage only.
/// </summary>
public class ModalTests
{
    [Fact]
    public void ReusedModalRunsOnlyTheLatestCallbacksAndHidesWhenClicked()
    {
        World.Fresh();
        GuiModalMessage modal = Host.Scenes.Modal(new GameObject("UI Root"));
        UIButton confirm = Host.Build.Get<UIButton>(modal, "buttonConfirm");
        UIButton cancel = Host.Build.Get<UIButton>(modal, "buttonCancel");
        List<string> calls = new List<string>();
        Assert.False(modal.gameObject.activeSelf);

        modal.ShowModalMessage("Rejoin?", "The match goes on.", () => calls.Add("first ok"), () => calls.Add("first cancel"));
        Assert.True(cancel.gameObject.activeSelf);
        cancel.gameObject.SendMessage("OnClick");
        Assert.Equal(new[] { "first cancel" }, calls);
        Assert.False(modal.gameObject.activeSelf);

        // Shown again with one button: the cancel button goes, the first callbacks are forgotten.
        modal.ShowModalMessage("Done", "Saved.", () => calls.Add("second ok"), null);
        Assert.True(modal.gameObject.activeSelf);
        Assert.False(cancel.gameObject.activeSelf);
        confirm.gameObject.SendMessage("OnClick");
        Assert.Equal(new[] { "first cancel", "second ok" }, calls);
        Assert.False(modal.gameObject.activeSelf);
    }
}
