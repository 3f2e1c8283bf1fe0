/*
 * Gathers the Manager components on this object and its children into a map keyed by concrete
 * type. On Awake it initializes them, each after the managers it depends on. The initialized and
 * initializing sets keep Init to one call per manager and turn a dependency cycle into an
 * exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Holds the managers on its object and below. Each manager's Init runs once, after the
    /// managers its GetDependencies names; a manager asked for before its turn is set up at once.
    /// </summary>
    public class ManagersContainer : MonoBehaviourSingleton<ManagersContainer>
    {
        private Dictionary<Type, Manager> managers;
        private readonly HashSet<Manager> initialized = new HashSet<Manager>();
        private readonly HashSet<Manager> initializing = new HashSet<Manager>();

        void Awake()
        {
            CollectManagers();
            foreach (Manager manager in new List<Manager>(managers.Values))
            {
                InitManager(manager);
            }
        }

        private void CollectManagers()
        {
            // Collection runs only once, so a GetManager call that comes before Awake fills the
            // map here.
            if (managers != null)
                return;

            managers = new Dictionary<Type, Manager>();
            foreach (Manager manager in GetComponentsInChildren<Manager>(true))
            {
                managers[manager.GetType()] = manager;
            }
        }

        private void InitManager(Manager manager)
        {
            if (initialized.Contains(manager))
                return;
            // Add fails only when this manager's setup is already under way higher in the call
            // chain, as when A needs B and B needs A.
            if (!initializing.Add(manager))
                throw new Exception("Managers depend on each other in a circle: " + manager.GetType().Name);

            Type[] dependencies = manager.GetDependencies();
            if (dependencies != null)
            {
                foreach (Type dependency in dependencies)
                {
                    InitManager(GetManager(dependency));
                }
            }

            // The manager is marked initialized before Init runs, so a lookup of itself from
            // inside Init returns it without recursing.
            initialized.Add(manager);
            initializing.Remove(manager);
            manager.Init();
        }

        private Manager FindManager(Type managerType)
        {
            CollectManagers();
            Manager manager;
            if (managers.TryGetValue(managerType, out manager))
                return manager;

            // Falls back to the first manager assignable to the type, so a base class or interface
            // can be asked for.
            foreach (Manager candidate in managers.Values)
            {
                if (managerType.IsInstanceOfType(candidate))
                    return candidate;
            }
            return null;
        }

        public Manager GetManager(Type managerType)
        {
            Manager manager = FindManager(managerType);
            if (manager == null)
                throw new UndefinedManagerException("No " + managerType.Name + " in " + name);

            // A manager already in the middle of setup is returned as it is. When the call comes
            // from InitManager, the cycle check there then throws.
            if (!initializing.Contains(manager))
                InitManager(manager);
            return manager;
        }

        public T GetManager<T>() where T : Manager
        {
            return (T)GetManager(typeof(T));
        }

        public bool ContainsManager<T>() where T : Manager
        {
            return FindManager(typeof(T)) != null;
        }
    }
}
