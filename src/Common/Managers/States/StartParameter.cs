/*
 * Empty base type for data passed to a state when it starts.
 */
namespace Common.Managers.States
{
    public class StartParameter
    {

    }
}
