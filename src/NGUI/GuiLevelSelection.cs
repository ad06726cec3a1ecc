/*
 * A level info panel that can be placed by viewport position. Visibility uses the same two flags
 * as the location marker, but here they drive the GameObject's active state. Awake caches a
 * UICamera and hides the panel straight away, and SetData stores and displays the id, title and
 * description.
 */
using UnityEngine;

namespace NGUI
{
    public class GuiLevelSelection : MonoBehaviour, IGuiLevelSelection
    {
        [SerializeField]
        internal UIPanel panel;

        [SerializeField]
        internal UISprite backrgound;

        [SerializeField]
        internal UILabel labelTitle;
        [SerializeField]
        internal UILabel labelDescription;

        [SerializeField]
        internal UIButton buttonStart;

        [SerializeField]
        internal int id;

        [SerializeField]
        private string title;
        [SerializeField]
        private string description;

        private UICamera uiCamera;
        private bool canBeVissible = true;

        private void Awake()
        {
            // Caches a UICamera found in the scene; SetPosition depends on it.
            uiCamera = FindObjectOfType(typeof(UICamera)) as UICamera;
            // canBeVissible starts true, so this makes the object inactive until shown.
            ShouldShowIfVisible(false);
        }

        private void Start()
        {
        }

        public void SetData(int levelID, string titleText, string descriptionText)
        {
            id = levelID;
            title = titleText;
            description = descriptionText;

            labelTitle.text = title;
            labelDescription.text = description;
        }

        /// <summary>
        /// Position this GUI bit on a viewport position. Used for tutorial levels.
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector2 pos)
        {
            // Viewport coordinates run from 0 to 1, so (0.5, 0.5) is the centre of the UI camera's
            // view.
            transform.position = uiCamera.camera.ViewportToWorldPoint(pos);

            // Going through Vector2 sets local z to 0. x and y are rounded to whole units, so
            // 120.6 becomes 121.
            Vector2 localPlane = transform.localPosition;
            localPlane.x = Mathf.RoundToInt(localPlane.x);
            localPlane.y = Mathf.RoundToInt(localPlane.y);
            transform.localPosition = localPlane;
        }

        public void CanBeVisible(bool state)
        {
            canBeVissible = state;
            // Unlike the marker, CanBeVisible(true) activates the panel immediately.
            gameObject.SetActive(canBeVissible);
        }

        public void ShouldShowIfVisible(bool state)
        {
            // Shows only if both permission and the requested state are true.
            gameObject.SetActive(canBeVissible && state);
        }
    }
}
