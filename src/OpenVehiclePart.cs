/*
 * Animates a hinged part. Unmount swings it open by openingAngle over openingTime seconds, and
 * Mount swings it back, each with a door sound. The closed rotation is captured the first time
 * either coroutine asks for it and reused from then on. Starting a move stops any running one on
 * this behaviour, so a close can begin from a half-open pose.
 */
using System.Collections;
using Common.Managers;
using UnityEngine;
using Gameplay.Audio;

public class OpenVehiclePart : VehiclePartBehaviour
{
    [SerializeField]
    string defaultActionName = "Open";

    [SerializeField]
    Vector3 openingAngle;

    [SerializeField]
    float openingTime;

    private bool isInitialized;
    private Quaternion defaultRotation;

    Quaternion GetDefaultRotation(GameObject gameObject)
    {
        if (isInitialized == false)
        {
            isInitialized = true;
            defaultRotation = gameObject.transform.rotation;
        }

        return defaultRotation;
    }

    public override string ActionName()
    {
        return Manager.Get<TranslationsManager>().GetText(defaultActionName.ToLower().Replace(" ", "."), defaultActionName);
    }

    public override void Mount(GameObject partGameObject)
    {
        StopAllCoroutines();
        StartCoroutine(ClosePart(partGameObject));
    }

    public override void Unmount(GameObject partGameObject)
    {
        StopAllCoroutines();
        StartCoroutine(OpenPart(partGameObject));
    }

    IEnumerator OpenPart(GameObject partGameObject)
    {
        PlaySound(GameSound.DOOR_OPEN);

        Quaternion fromRotation = GetDefaultRotation(partGameObject);
        // The opening angle is turned in the part's own frame, composed onto the closed pose.
        Quaternion toRotation = fromRotation * Quaternion.Euler(openingAngle);
        float currentTime = 0f;

        // Example: with an openingTime of 0.5 s at 60 fps, the fraction reaches 1 after about 30
        // frames. An openingTime of zero skips the loop and snaps straight to the end pose.
        while (currentTime < openingTime)
        {
            currentTime += Time.deltaTime;
            partGameObject.transform.rotation = Quaternion.Lerp(fromRotation, toRotation, currentTime / openingTime);
            yield return new WaitForEndOfFrame();
        }

        partGameObject.transform.rotation = toRotation;
    }

    IEnumerator ClosePart(GameObject partGameObject)
    {
        // Closing starts from the current rotation rather than the open pose, so a close that
        // interrupts an opening stays smooth.
        Quaternion fromRotation = partGameObject.transform.rotation;
        Quaternion toRotation = GetDefaultRotation(partGameObject);
        float currentTime = 0f;

        while (currentTime < openingTime)
        {
            currentTime += Time.deltaTime;
            partGameObject.transform.rotation = Quaternion.Lerp(fromRotation, toRotation, currentTime / openingTime);
            yield return new WaitForEndOfFrame();
        }

        partGameObject.transform.rotation = toRotation;
        PlaySound(GameSound.DOOR_CLOSE);
    }
}
