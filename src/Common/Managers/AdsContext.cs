using System;
using Common.Managers.States;

namespace Common.Managers
{
    /// <summary>
    /// Names an ad after the state that asks for it, e.g. TitleState gives "title".
    /// </summary>
    public static class AdsContext
    {
        public enum ContextType
        {
            DEFAULT, TITLE, GARAGE
        }

        public static ContextType StateToContextType(State state)
        {
            string stateName = state.GetType().Name.Replace("State", string.Empty).ToUpperInvariant();
            ContextType context;
            return Enum.TryParse(stateName, out context) ? context : ContextType.DEFAULT;
        }

        public static string ContextTypeToStringId(ContextType context)
        {
            return context.ToString().ToLowerInvariant();
        }
    }
}
