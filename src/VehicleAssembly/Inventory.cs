/*
 * Stores a stock count for each part in PlayerPrefs, keyed by the part's DefaultName, so counts
 * persist between sessions. A part with no saved key has a count of 0.
 */
using UnityEngine;

namespace VehicleAssembly
{
    public static class Inventory
    {
        public static int GetPartCount(VehiclePartData vehiclePartData)
        {
            if (PlayerPrefs.HasKey(vehiclePartData.DefaultName))
                return PlayerPrefs.GetInt(vehiclePartData.DefaultName);
            return 0;
        }

        public static void IncrementPartCount(VehiclePartData vehiclePartData)
        {
            // This reads the count, changes it and writes it back, so incrementing a part with no
            // saved key stores 1.
            int partCount = GetPartCount(vehiclePartData);
            partCount++;
            PlayerPrefs.SetInt(vehiclePartData.DefaultName, partCount);
        }

        public static void DecrementPartCount(VehiclePartData vehiclePartData)
        {
            int partCount = GetPartCount(vehiclePartData);
            partCount--;
            PlayerPrefs.SetInt(vehiclePartData.DefaultName, partCount);
        }

        public static void SetPartCount(VehiclePartData vehiclePartData, int count)
        {
            PlayerPrefs.SetInt(vehiclePartData.DefaultName, count);
        }
    }
}
