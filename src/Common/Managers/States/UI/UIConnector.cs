/*
 * Base component for holders of UI references, giving subclasses a check that required references
 * are assigned.
 */
using UnityEngine;

namespace Common.Managers.States.UI
{
    public class UIConnector : MonoBehaviour
    {
        protected void AssertNotNull(params Object[] objects)
        {
            foreach (Object o in objects)
            {
                // Unity's overloaded equality also treats destroyed objects as null, and the first
                // missing entry throws; an empty argument list passes.
                if (o == null)
                {
                    throw new System.Exception("All params in " + GetType() + " has to be filled!");
                }
            }
        }
    }
}
