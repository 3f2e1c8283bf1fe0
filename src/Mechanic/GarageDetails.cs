/*
 * Inspector entry for one garage, holding the picture used for it.
 */
using UnityEngine;

namespace Mechanic
{
    [System.Serializable]
    public class GarageDetails
    {
        public Sprite sprite;
    }
}
