/*
 * Builds the tool shop list. AddTool instantiates an item prefab under the parent, fills in its
 * icon and name, wires its button to onToolClick with that tool, and sets its state. An owned tool
 * always shows OWNED, whatever canBuy says. ClearList destroys every child and resets the item
 * list, so the state can rebuild from scratch.
 */
using System.Collections.Generic;
using Common.GameUI;
using Common.Managers.States.UI;
using GameUI;
using Mechanic;
using UnityEngine;
using UnityEngine.UI;

namespace States {
    public class ToolsShopStateConnector : UIConnector {
        public GameObject toolItemPrefab;
        public GameObject toolItemParent;

        /// <summary>
        /// Tracks the items added since the last ClearList, in the order they were added.
        /// </summary>
        [HideInInspector] public List<ToolShopItem> toolShopItems;

        public System.Action<Tool> onToolClick;

        void Awake() {
            toolShopItems = new List<ToolShopItem>();
        }

        public void AddTool(Tool tool, bool canBuy) {
            GameObject item = Instantiate(toolItemPrefab, toolItemParent.transform, false);
            ToolShopItem itemConector = item.GetComponent<ToolShopItem>();
            itemConector.tool = tool;
            itemConector.toolIcon.sprite = tool.Icon;
            itemConector.toolName.text = tool.ToolName;

            // Each item passes its own captured tool, while all items share the one onToolClick
            // field, which is read at click time.
            itemConector.button.onClick.AddListener(() => { onToolClick(tool); });

            ToolShopItem.State state;
            if (tool.IsUnlocked) {
                state = ToolShopItem.State.OWNED;
            } else if (canBuy) {
                state = ToolShopItem.State.CAN_BUY;
            } else {
                state = ToolShopItem.State.LOCKED;
            }
            
            itemConector.SetState(state);

            toolShopItems.Add(itemConector);
        }

        public void ClearList() {
            while (toolItemParent.transform.childCount > 0) {
                // DestroyImmediate removes the child at once, so childCount drops inside the loop;
                // with Destroy, removal waits until the end of the frame and this loop would not
                // end.
                DestroyImmediate(toolItemParent.transform.GetChild(0).gameObject);
            }

            toolShopItems = new List<ToolShopItem>();
        }
    }
}
