/*
 * Builds the job list UI: ClearList empties the list container, and AddJob instantiates one item
 * from a template under it. AddJob fills in the job's photo, area, time, reward, difficulty,
 * rarity and lock state, and wires the item's button to one of two index callbacks.
 */
using Mechanic;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class ChooseJobStateConnector : Common.Managers.States.UI.UIConnector
    {
        public GameObject listParent;
        public GameObject jobListItem;

        public System.Action<int> onReviewButton;
        public System.Action<int> onLockedJobButton;

        public void ClearList()
        {
            // DestroyImmediate removes the child at once, so childCount falls on each pass and the
            // loop ends.
            while (listParent.transform.childCount > 0)
            {
                DestroyImmediate(listParent.transform.GetChild(0).gameObject);
            }
        }

        public void AddJob(int index, Sprite photo, string area, Mechanic.Difficulties difficulty, Mechanic.Rarity rarity, float timeSeconds, int reward, bool locked)
        {
            GameObject newItem = Instantiate(jobListItem, listParent.transform, false);
            GameUI.JobListItem item = newItem.GetComponent<GameUI.JobListItem>();

            item.vehiclePhoto.sprite = photo;
            item.vehiclePhoto.preserveAspect = true;
            item.fixArea.AddVisitor(t => t.Replace("{0}", area.ToLower()));
            item.timeLimit.text = Misc.TimeToString(timeSeconds);
            item.reward.text = reward.ToString();

            item.SetLocked(locked);
            item.SetDifficulty(difficulty);
            item.SetRarity(rarity);

            // The index is captured by the closure, so each item reports its own position, and
            // locked items report to onLockedJobButton instead of onReviewButton.
            if (locked)
            {
                item.reviewButton.onClick.AddListener(() => { onLockedJobButton(index); });
            }
            else
            {
                item.reviewButton.onClick.AddListener(() => { onReviewButton(index); });
            }
        }
    }
}
