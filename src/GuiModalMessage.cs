/*
 * Shows a reusable modal dialog with a headline, a message, a confirm button and an optional
 * cancel button. It hides itself on Awake, so it stays hidden until ShowModalMessage is called.
 * Each call clears the previous button handlers and then wires new ones that run the caller's
 * callback and hide the dialog.
 */
using System;
using UnityEngine;

/**
 * This class offers a general purpose modal window with a headline, message, a "OK" button and a "Cancel"
 * button as optional buttons... The optional buttons come with callbacks
 **/
public class GuiModalMessage : MonoBehaviour
{
  [SerializeField]
  private UILabel labelHeadline;
  [SerializeField]
  private UIButton buttonConfirm;
  [SerializeField]
  private UILabel buttonConfirmLabel;
  [SerializeField]
  private UIButton buttonCancel;
  [SerializeField]
  private UILabel buttonCancelLabel;
  [SerializeField]
  private UILabel labelMessage;
  [SerializeField]
  private UIGrid grid;

  void Awake()
  {
    Debug.Log("GuiModalMessage.Awake");
    gameObject.SetActive(false);
  }

  public void ShowModalMessage(string headline, string message, Action onButtonClick, Action onButtonCancelClick)
  {
    // Handlers are cleared first so that a callback from an earlier message cannot fire for this
    // one.
    this.buttonConfirm.onClick.Clear();
    this.buttonCancel.onClick.Clear();

    gameObject.SetActive(true);
    
    gameObject.SetActive(true);
    labelHeadline.text = headline;
    labelMessage.text = message;
    // The confirm label depends on whether a cancel callback is given: ModalConfirm with one,
    // ModalAccept without.
    if (onButtonCancelClick != null)
    {
      this.buttonConfirmLabel.text = Local.STR["ModalConfirm"];
    }
    else
    {
      this.buttonConfirmLabel.text = Local.STR["ModalAccept"];
    }
    buttonConfirm.onClick.Add(new EventDelegate(() =>
    {
      // A null confirm callback still closes the dialog.
      if (onButtonClick != null)
      {
        onButtonClick();
      }
      gameObject.SetActive(false);
    }));

    if (onButtonCancelClick != null)
    {
      this.buttonCancel.gameObject.SetActive(true);
      this.buttonCancelLabel.text = Local.STR["ModalCancel"];
      buttonCancel.onClick.Add(new EventDelegate(() =>
      {
        onButtonCancelClick();
        gameObject.SetActive(false);
      }));
    }
    else
    {
      this.buttonCancel.gameObject.SetActive(false);
    }
    // The grid is repositioned because showing or hiding the cancel button changes the button
    // layout.
    this.grid.Reposition();
  }
}
