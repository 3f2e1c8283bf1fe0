using System;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Misc
{
    private const string INSTANCE_SUFFIX = " (Instance)";

    public static T Random<T>(T[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }

    /// <summary>
    /// Maps a fraction from 0 to 1 onto the enum's values in order, e.g. 0.5 of three values gives
    /// the second; values outside are clamped.
    /// </summary>
    public static T ToEnum<T>(float normalizedValue) where T : struct, Enum
    {
        T[] values = (T[])Enum.GetValues(typeof(T));
        int index = Mathf.Clamp((int)(normalizedValue * values.Length), 0, values.Length - 1);
        return values[index];
    }

    /// <summary>
    /// Minutes and seconds, rounded up, e.g. 75.2 gives "01:16"; negative times read "00:00".
    /// </summary>
    public static string TimeToString(float seconds)
    {
        int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
        return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
    }

    /// <summary>
    /// Gives the vehicle's copies of the variation's material its colour and texture.
    /// </summary>
    public static void ApplyColorToVehicle(GameObject vehicle, ColorVariation colorVariation)
    {
        foreach (MeshRenderer meshRenderer in vehicle.GetComponentsInChildren<MeshRenderer>(true))
        {
            Material[] materials = meshRenderer.sharedMaterials;
            for (int i = 0; i < materials.Length; i++)
            {
                string materialName = materials[i].name.Replace(INSTANCE_SUFFIX, string.Empty);
                if (materialName != colorVariation.materialToChange.name)
                    continue;

                Material material = meshRenderer.materials[i];
                material.SetColor("_Color", colorVariation.color);
                if (colorVariation.textureToChange != null)
                    material.SetTexture("_MainTex", colorVariation.textureToChange);
            }
        }
    }
}
