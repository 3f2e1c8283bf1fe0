/*
 * Mounts a part by activating its GameObject and unmounts it by deactivating it, with a translated
 * action label.
 */
using Common.Managers;
using UnityEngine;

public class HideVehiclePart : VehiclePartBehaviour
{
    [SerializeField]
    string defaultActionName = "Unmount";

    public override string ActionName()
    {
        // Translation key example: "Take Off" gives "take.off", and defaultActionName is the
        // fallback text.
        return Manager.Get<TranslationsManager>().GetText(defaultActionName.ToLower().Replace(" ", "."), defaultActionName);
    }

    public override void Mount(GameObject gameObject)
    {
        gameObject.SetActive(true);
    }

    public override void Unmount(GameObject gameObject)
    {
        gameObject.SetActive(false);
    }
}
