using System;
using Common.Managers;
using Gameplay;
using Mechanic;
using UnityEngine;

/// <summary>
/// A garage tool. Its id for UpgradesModule is its place in UpgradesConfig.Tools counted from one.
/// It is unlocked once its delivery has arrived, i.e. its stock count is above zero.
/// </summary>
[CreateAssetMenu(fileName = "NewTool", menuName = "Mechanic/Tool")]
public class Tool : ScriptableObject
{
    [SerializeField] private string toolName = null;
    [SerializeField] private Sprite icon = null;

    public Sprite Icon { get { return icon; } }
    public string ToolName { get { return Manager.Get<TranslationsManager>().GetText(toolName.ToLower().Replace(" ", "."), toolName); } }
    public string DefaultKey { get { return "tool." + toolName.ToLower().Replace(" ", "."); } }
    public string IsLockedKey { get { return DefaultKey; } }
    public bool IsUnlocked { get { return GlobalData.PartCount(DefaultKey) > 0; } }

    public int Price { get { return Upgrades.ToolPrice(Id, Id * 100); } }
    public float DeliveryTime { get { return Upgrades.ToolDeliveryTime(Id, Id * 30); } }
    public int GetItNowPrice { get { return Upgrades.ToolGetItNowPrice(Id, Id * 50); } }

    private int Id { get { return Array.IndexOf(GameConfig.upgradesConfig.Tools, this) + 1; } }
    private UpgradesModule Upgrades { get { return Manager.Get<ModelManager>().upgrades; } }
}
