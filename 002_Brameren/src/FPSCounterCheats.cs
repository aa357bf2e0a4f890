/*
 * Exposes two static console commands, registered on Start and unregistered on OnDestroy: one
 * toggles the AFPSCounter overlay between Normal and Disabled, the other cycles
 * QualitySettings.vSyncCount through 0, 1 and 2.
 */
using UnityEngine;
using CodeStage.AdvancedFPSCounter;
using Opencoding.CommandHandlerSystem;

public class FPSCounterCheats : MonoBehaviour
{    
	void Start() {
		CommandHandlers.RegisterCommandHandlers(typeof(FPSCounterCheats));
	}

	void OnDestroy() {
		CommandHandlers.UnregisterCommandHandlers(typeof(FPSCounterCheats));
	}	
	
	[CommandHandler]
	public static void FPSToggle(){
        // Any mode other than Normal, not just Disabled, switches the counter back to Normal.
        if(AFPSCounter.Instance.OperationMode == OperationMode.Normal) {
            AFPSCounter.Instance.OperationMode = OperationMode.Disabled;
        }
        else {
            AFPSCounter.Instance.OperationMode = OperationMode.Normal;
        }
	}	

	[CommandHandler]
	public static void FPSUnlockToggle(){
        // Cycle is 0 to 1 to 2 to 0; any other count falls to the else branch and becomes 0
        // (unlocked).
        if(0 == QualitySettings.vSyncCount) {
            Debug.Log("Setting to VSYNC");
            QualitySettings.vSyncCount =  1;;
        }
        else if (1 == QualitySettings.vSyncCount) {
            Debug.Log("Setting to 2ND VSYNC");
            QualitySettings.vSyncCount =  2;
        }
        else {
            Debug.Log("Setting to UNLOCKED");
            QualitySettings.vSyncCount =  0;
        }
	}	
}
