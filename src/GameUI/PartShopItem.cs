using UnityEngine;
using UnityEngine.UI;
using VehicleAssembly;

namespace GameUI
{
    /// <summary>
    /// One part of the parts shop; a part whose tool is locked shows as needing an upgrade and
    /// cannot be bought.
    /// </summary>
    public class PartShopItem : MonoBehaviour
    {
        public enum State
        {
            CAN_BUY, NEED_UPGRADE
        }

        public Button button;
        public Image partIcon;
        public Text partName;
        public Text owned;
        public VehiclePartData vehiclePartData;

        [SerializeField] private GameObject needUpgrade = null;

        public void SetState(State state)
        {
            needUpgrade.SetActive(state == State.NEED_UPGRADE);
            button.interactable = state == State.CAN_BUY;
        }
    }
}
