/*
 * Holds the Image that LoadingState sets its logo sprite on.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace States
{
	public class LoadingStateConnector : UIConnector
	{
	    public Image logoImage;

	}
}
