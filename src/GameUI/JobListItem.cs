/*
 * Public fields are assigned by whoever fills the row, while difficulty, rarity and the lock
 * overlay stay private and change only through the setters.
 */
using Mechanic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// One row of the job list.
    /// </summary>
    public class JobListItem : MonoBehaviour
    {
        public Button reviewButton;
        public Image vehiclePhoto;
        public Text reward;
        public Text timeLimit;
        public TranslateText fixArea;

        [SerializeField] private Text difficulty = null;
        [SerializeField] private Text rarity = null;
        [SerializeField] private GameObject lockedOverlay = null;

        public void SetDifficulty(Difficulties difficulty)
        {
            // this. picks the field, since the parameter shares its name; the text is the enum
            // member's name.
            this.difficulty.text = difficulty.ToString();
        }

        public void SetRarity(Rarity rarity)
        {
            this.rarity.text = rarity.ToString();
        }

        public void SetLocked(bool locked)
        {
            lockedOverlay.SetActive(locked);
        }
    }
}
