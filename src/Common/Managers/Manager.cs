/*
 * Abstract base for Unity MonoBehaviour managers. Subclasses supply Init and may override
 * GetDependencies, whose base version returns null rather than an empty array. The static Get and
 * Contains helpers forward to the instance reached through ManagersContainer.get, so any code can
 * look a manager up by generic parameter or by Type.
 */
using System;
using UnityEngine;

namespace Common.Managers
{
    public abstract class Manager : MonoBehaviour
    {
        public abstract void Init();

        //static manager getter with managers container instance
        public static T Get<T>() where T : Manager
        {
            return ManagersContainer.get.GetManager<T>();
        }

        //Object manager getter with managers container instance
        public static Manager Get(Type managerType)
        {
            return ManagersContainer.get.GetManager(managerType);
        }

        //static manager exists checker
        public static bool Contains<T>() where T : Manager
        {
            return ManagersContainer.get.ContainsManager<T>();
        }

        public virtual Type[] GetDependencies()
        {
            return null;
        }
    }

    public class UndefinedManagerException : Exception
    {
        public UndefinedManagerException(string message) : base(message)
        {
        }
    }

}
