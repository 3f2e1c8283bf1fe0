/*
 * Lists a vehicle's broken parts when this state starts, and marks the current job's analysis as
 * done. StartState takes the vehicle from its start parameter and asks it for broken-part info. It
 * then clears any rows already under the connector's parent and adds one row per part through the
 * connector. The top bar's return action turns the repair scene back on and pops states until
 * RepairVehicleOverviewState is on top.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Managers;
using Common.Managers.States;
using GameUI;
using Gameplay.Audio;
using Gameplay;

namespace States
{
    public class AnalysisResultsStateParameter : StartParameter
    {
        public Vehicle vehicle;
    }

    public class AnalysisResultsState : GameplayState<AnalysisResultsStateConnector>
    {
        AnalysisResultsStateParameter startParameter;

        #region Properties



        protected override TopBarController.TopBarMode topBarMode { get { return TopBarController.TopBarMode.All; } }
        protected override TopBarController.OnReturnTransition topBarOnReturnTransition
        {
            get
            {
                // The lambda is built anew on each read; BaseUIState hands it to the common UI
                // when the state starts or unfreezes.
                return () =>
                {
                    GlobalData.repairVehicleScene.EnableAll(true);
                    Manager.Get<StateMachineManager>().PopStatesUntil<RepairVehicleOverviewState>();
                };
            }
        }
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return true; } }

        #endregion
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);


            var job = GlobalData.currentJob;
            job.analysisDone = true;
            // The parameter must be an AnalysisResultsStateParameter: with any other type the cast
            // gives null and the next line throws.
            startParameter = (parameter as AnalysisResultsStateParameter);
            


            var vehicle = startParameter.vehicle.GetComponent<Vehicle>();
            var partsInfo = vehicle.GetBrokenPartsInfo();
            // Rows from an earlier opening go first, so each part is listed once.
            foreach (Transform row in connector.analysisParent.transform)
            {
                Destroy(row.gameObject);
            }
  
            foreach (var info in partsInfo)
            {
                connector.AddItem(info.Icon, info.PartName, info.HealthPercentage);
            }
        }
    }
}
