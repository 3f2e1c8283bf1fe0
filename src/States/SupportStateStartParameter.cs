/*
 * Start parameter for a support screen. It carries the callback to run on return and a flag for
 * no-email mode.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using Gameplay;

using UnityEngine;
using UnityEngine.UI;

namespace States
{
	public class SupportStateStartParameter : StartParameter
	{
		public delegate void OnReturn();

		public OnReturn onReturn;
		public bool noEmailMode;
	}
}
