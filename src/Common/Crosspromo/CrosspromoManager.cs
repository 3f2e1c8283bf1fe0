using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Crosspromo
{
    /// <summary>
    /// Shows an icon promoting the maker's other games on a screen while the screen's owner is
    /// active; tapping it opens the see-other-games address.
    /// </summary>
    public class CrosspromoManager : Manager
    {
        [SerializeField]
        private Button icon;

        private MonoBehaviour owner;

        public override void Init()
        {
            icon.gameObject.SetActive(false);
            icon.onClick.AddListener(() => Application.OpenURL(Manager.Get<ModelManager>().sog.GetSOGURL()));
        }

        /// <summary>
        /// anchor is the icon's place as a fraction of the screen, (1, 0.6) being the right edge a
        /// little above the middle. Nothing shows while see-other-games is switched off.
        /// </summary>
        public void TryToShowIconAt(Canvas canvas, MonoBehaviour owner, Vector2 anchor)
        {
            if (!Manager.Get<ModelManager>().sog.IsSOGEnabled())
                return;

            this.owner = owner;
            icon.transform.SetParent(canvas.transform, false);
            icon.transform.position = new Vector3(anchor.x * Screen.width, anchor.y * Screen.height, 0f);
            icon.transform.SetAsLastSibling();
            icon.gameObject.SetActive(true);
        }

        void Update()
        {
            if (icon.gameObject.activeSelf && (owner == null || !owner.isActiveAndEnabled))
                icon.gameObject.SetActive(false);
        }
    }
}
