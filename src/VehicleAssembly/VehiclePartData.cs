/*
 * Asset data for one part type: icon, price, base name and an optional required tool. PartName
 * translates a key built from the base name, e.g. "Oil Filter" to "oil.filter". IsUnlocked is true
 * when no tool is assigned, otherwise it follows the tool.
 */
using UnityEngine;
namespace VehicleAssembly
{
    [CreateAssetMenu(fileName = "NewVehiclePart", menuName = "Mechanic/VehiclePart")]
    public class VehiclePartData : ScriptableObject
    {
        #region Accessors
        public Sprite Icon { get { return icon; } }
        public int Price { get { return price; } }
        public string DefaultName { get { return defaultName; } }
        public string PartName { get { return Common.Managers.Manager.Get<Common.Managers.TranslationsManager>().GetText(DefaultName.ToLower().Replace(" ", "."), defaultName); } }
        #endregion
        #region Fields
        [SerializeField] private Tool toolNeeded = null;
        [SerializeField] private Sprite icon = null;
        [SerializeField] private int price;
        [SerializeField] private string defaultName = null; 
        public bool IsUnlocked { get { return toolNeeded ? toolNeeded.IsUnlocked : true; } }
        #endregion
    }
}
