/*
 * Exposes an inspector-set vehicle pivot and default distance as read-only properties, plus a
 * public camera config.
 */
using UnityEngine;

namespace Mechanic
{
	public class GarageConfig : MonoBehaviour
	{
		[SerializeField]
		Transform vehiclePivot;

		[SerializeField]
		float defaultDistance;

		public GarageCamera.GarageCameraConfig cameraConfig;

		public Transform VehiclePivot
		{
			get
			{
				return vehiclePivot;
			}
		}

		public float DefaultDistance
		{
			get
			{
				return defaultDistance;
			}
		}
	}
}
