/*
 * When GalraTix.GalraTixManager.DidLoadFromOtherScene is true, each instance caches its Light,
 * joins a static list shared by all instances and flips its enabled state once. ToggleAllLights
 * then flips every listed light, and OnDestroy drops the instance. Instances that return early are
 * never listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameLight : MonoBehaviour {

    static List<IngameLight> aliveLights = new List<IngameLight>();
    private Light _light;

    private void Awake() {
        if (!GalraTix.GalraTixManager.DidLoadFromOtherScene) {
            return;
        }

        _light = GetComponent<Light>();
        aliveLights.Add(this);
        Toggle();
    }
    private void OnDestroy() {
        aliveLights.Remove(this);
    }
    
    void Toggle() {
        _light.enabled = !_light.enabled;
    }

    public static void ToggleAllLights() {
        for (int i = 0; i < aliveLights.Count; i++) {
            aliveLights[i].Toggle();
        }
    }
}
