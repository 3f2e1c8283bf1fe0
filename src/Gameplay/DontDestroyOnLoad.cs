/*
 * Marks its game object in Awake so it survives later scene loads.
 */
using UnityEngine;

namespace Gameplay
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
