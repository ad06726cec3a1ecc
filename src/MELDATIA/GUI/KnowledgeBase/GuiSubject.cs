/*
 * Fills a text or video view from a GuiContent. The button and bottom label are null-checked, so
 * one class serves views that lack them.
 */
using UnityEngine;

namespace MELDATIA.GUI.KnowledgeBase
{
    public class GuiSubject : MonoBehaviour
    {
        [SerializeField]
        internal UILabel labelHeadline;
        [SerializeField]
        internal UILabel labelText;
        [SerializeField]
        internal UILabel labelBottomText;
        [SerializeField]
        internal UISprite spriteImage;
        [SerializeField]
        internal UIButton button;

        internal string videoName;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void SetContent(GuiContent content)
        {
            labelHeadline.text = content.headline;
            labelText.text = content.text;
            videoName = content.video;
            if (button != null)
            {
                // Clearing first keeps a single play handler however often content is set.
                button.onClick.Clear();
                // The lambda reads the videoName field at click time, so the most recent
                // SetContent decides what plays.
                button.onClick.Add(new EventDelegate(() => {
                    Debug.Log("PlayVideo key:" + videoName);
                    SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(Local.GetVideo(videoName), null);
                }));
                
            }
            if (labelBottomText != null)
            {
                labelBottomText.text = GUIString.KbViewVideo;
            }
        }
    }
}
