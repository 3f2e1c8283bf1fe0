/*
 * Tears down gameplay scenes and returns to the garage held in global data. GoBackToGarage clears
 * the generated jobs and empties the Initial scene. It then starts unloading every loaded scene
 * whose name contains "Garage" and queues an additive load of the current garage. The whole list
 * of operations and the callback are handed to LoadAsync once the state machine enters
 * LoadLevelState.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Common.Managers;
using Common.Managers.States;
using Mechanic;
using UnityEngine;

namespace Mechanic
{
    public static class EndGameplay
    {
        public static void GoBackToGarage(System.Action doAfter = null)
        {
            List<AsyncOperation> async;
            Gameplay.GlobalData.generatedJobs = null;
            ClearInitialScene(); //If scene is reloaded, initial scene will stay. To destroy him, use this method.
            DestroyAllGarages(out async);

            // The scene name is "Garage" plus the current garage value, so a value of 2 loads
            // "Garage2". Additive mode leaves the other loaded scenes in place.
            async.Add(SceneManager.LoadSceneAsync("Garage" + Gameplay.GlobalData.currentGarage, LoadSceneMode.Additive));

            // Without a callback, the state machine moves to GarageState.
            if (doAfter == null)
                doAfter = () => { Manager.Get<StateMachineManager>().SetState<States.GarageState>(); };

            Manager.Get<StateMachineManager>()
                .SetState<States.LoadLevelState>(
                    new States.LoadLevelStateStartParameter
                    {
                        onLoadAction = () =>
                        {
                            MonoBehaviourSingleton<LoadAsync>.get.Load(doAfter, async.ToArray());
                        }
                    });
        }

        public static void DestroyAllGarages(out List<AsyncOperation> async)
        {
            List<AsyncOperation> closeGarageScenes = new List<AsyncOperation>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene s = SceneManager.GetSceneAt(i);
                // This is a substring match, so any scene whose name contains "Garage" anywhere is
                // unloaded.
                if (s.name.Contains("Garage"))
                    closeGarageScenes.Add(SceneManager.UnloadSceneAsync(s));
            }

            async = closeGarageScenes;
        }
        public static void DestroyAllGarages()
        {
            List<AsyncOperation> async;
            DestroyAllGarages(out async);
        }
        public static void ClearInitialScene()
        {
            Scene scene = SceneManager.GetSceneByName("Initial");
            // Only root objects are destroyed, and their children go with them. Object.Destroy
            // takes effect at the end of the frame.
            foreach (var go in scene.GetRootGameObjects())
            {
                Object.Destroy(go);
            }
        }
    }
}
