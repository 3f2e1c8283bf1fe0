/*
 * Empty connector; the load screen needs no scene references.
 */
using Common.Managers.States.UI;

namespace States
{
    public class LoadLevelStateConnector : UIConnector
    {
    }
}
