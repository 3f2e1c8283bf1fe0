/*
 * Holds an inspector-assignable vehicle pivot transform as scene configuration.
 */
using UnityEngine;

namespace Mechanic
{
	public class TestWorldConfig : MonoBehaviour
	{
		public Transform vehiclePivot;
	}
}
