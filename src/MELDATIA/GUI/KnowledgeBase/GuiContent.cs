/*
 * One knowledge-base subject button. SetupData stores its five strings and shows the headline.
 * When the toggle is on, the label turns white and GuiKnowledgeBase is asked to show this subject;
 * when it is off, the colour captured in Awake returns.
 */
using UnityEngine;
using System.Collections;

namespace MELDATIA.GUI.KnowledgeBase
{
    public class GuiContent : MonoBehaviour
    {
        [SerializeField]
        internal UILabel labelButtonText;
        [SerializeField]
        internal UIToggle toggleButton;

        internal string headline;
        internal string text;
        internal string type;
        internal string video;
        internal string link;

        private Color color;

        private void Awake()
        {
            // Captured before any toggle change, so this is the label's unselected colour.
            color = labelButtonText.color;
        }

        private IEnumerator Start()
        {
            // Waiting one frame means toggle changes made during startup do not call
            // OnToggleChanged; callers needing that call it themselves.
            yield return 0;
            toggleButton.onChange.Add(new EventDelegate(OnToggleChanged));
        }

        private void Update()
        {
        }

        public void SetupData(string aHeadline, string aText, string aType, string aVideo, string aLink)
        {
            headline = aHeadline;
            text = aText;
            type = aType;
            video = aVideo;
            link = aLink;
            labelButtonText.text = aHeadline;
        }

        public void OnToggleChanged()
        {
            labelButtonText.color = toggleButton.value ? Color.white : color;
            if (toggleButton.value)
            {
                SingletonMonoBehaviour<GuiKnowledgeBase>.Instance.Show(this);
            }
        }
    }
}
