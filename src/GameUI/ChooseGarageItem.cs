using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// One garage panel: picture, price and a lock over a garage not bought yet.
    /// </summary>
    public class ChooseGarageItem : MonoBehaviour
    {
        public Button button;
        public Image garageImage;
        public Text price;
        public GameObject lockOverlay;
    }
}
