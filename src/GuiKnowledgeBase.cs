/*
 * Builds the knowledge-base menu from localized keys at Start, with one toggle button per subject,
 * then shows a subject in a text or video view chosen by its type string. GuiContent buttons call
 * Show(GuiContent) when toggled on, and Show(int) reaches the same path by list index. Show and
 * Hide switch the panel on and off, and they pause or resume the game only offline with a MainGame
 * present.
 */
using UnityEngine;
using System.Collections.Generic;
using MELDATIA.GUI.KnowledgeBase;

public class GuiKnowledgeBase : SingletonMonoBehaviour<GuiKnowledgeBase>
{
    [SerializeField]
    private UIPanel panel;
    [SerializeField]
    private UISprite background;
    [SerializeField]
    private UIButton buttonClose;
    [SerializeField]
    private UIButton buttonBack;
    [SerializeField]
    private UILabel labelHeadline;
    [SerializeField]
    private UITable tableSubjectMenu;
    [SerializeField]
    private GameObject templateSubjectButton;
    [SerializeField]
    private GameObject templateContentText;
    [SerializeField]
    private GameObject templateContentVideo;


    /// <summary>
    /// Entry N holds subject N (SubjectHeadlineN), which is the index Show(int) expects.
    /// </summary>
    private List<GuiContent> contents = new List<GuiContent>();

    private void Start()
    {
        // Reads subjects 0, 1, 2… and stops at the first missing headline, with a cap of 100. The
        // other four keys of an existing subject are read without a check, so they must exist.
        for (int i = 0; i < 100; i++)
        {
            string key = "SubjectHeadline" + i;
            if (!Local.STR.ContainsKey(key))
            {
                break;
            }

            string headline = Local.STR[key];
            string text     = Local.STR["SubjectText" + i];
            string type     = Local.STR["SubjectType" + i];
            string video    = Local.STR["SubjectVideo" + i];
            string link     = Local.STR["SubjectLink" + i];

            GameObject go = NGUITools.AddChild(tableSubjectMenu.gameObject, templateSubjectButton);
            GuiContent content = go.GetComponentInChildren<GuiContent>();
            content.SetupData(headline, text, type, video, link);
            contents.Add(content);
        }
        buttonClose.onClick.Add(new EventDelegate(Hide));
        buttonBack.onClick.Add(new EventDelegate(Hide));
        // The template is hidden after cloning, so it does not show up as an extra menu button.
        templateSubjectButton.SetActive(false);
        tableSubjectMenu.Reposition();
        buttonClose.onClick.Add(new EventDelegate(() => { SingletonMonoBehaviour<GuiKnowledgeBase>.Instance.Hide(); }));

        // The first subject is preselected. OnToggleChanged is called directly because GuiContent
        // attaches its onChange handler only one frame after its Start, so setting the value alone
        // would not show anything yet.
        if (contents.Count > 0)
        {
            GuiContent guiContent = contents[0];
            guiContent.toggleButton.value = true;
            guiContent.OnToggleChanged();
        }

        // The panel starts hidden. This also undoes the pause that the preselection's Show may
        // have caused.
        Hide();
    }

    public void Show(int index)
    {
        // index must be within contents; it comes from a serialized field in GuiOpenKnowledgeBase.
        Show(contents[index]);
    }

    public void Show(GuiContent guiContent)
    {
        Debug.Log("Show " + guiContent.headline);

        // Both views are hidden first so that only the chosen one stays active. Types other than
        // "Text" and "Video" fall back to the text view and log an error.
        templateContentText.gameObject.SetActive(false);
        templateContentVideo.gameObject.SetActive(false);
        GuiSubject subJect = null;
        if (guiContent.type == "Text")
        {
            subJect = templateContentText.GetComponent<GuiSubject>();
        }
        else if (guiContent.type == "Video")
        {
            subJect = templateContentVideo.GetComponent<GuiSubject>();
        }
        else
        {
            subJect = templateContentText.GetComponent<GuiSubject>();
            Debug.LogError(guiContent.type + " not supported yet");
        }

        // Keeps the menu button selected when Show was reached by index instead of by a click.
        guiContent.toggleButton.value = true;
        subJect.SetContent(guiContent);
        subJect.gameObject.SetActive(true);
        Show();
    }

    public void Show()
    {
        panel.alpha = 1;
        panel.enabled = true;
        // Pausing happens only in offline mode with a MainGame present; online games keep running.
        if (MainGame.Present && PhotonNetwork.offlineMode)
        {
            MainGame.Instance.PauseGame();
        }
    }

    public void Hide()
    {
        panel.alpha = 0;
        panel.enabled = false;
        if (MainGame.Present && PhotonNetwork.offlineMode)
        {
            MainGame.Instance.UnPauseGame();
        }
    }

    /// <summary>
    /// True while the panel component is enabled, which Show and Hide control.
    /// </summary>
    public bool isShowing
    {
        get
        {
            return panel.enabled;
        }
    }
}
