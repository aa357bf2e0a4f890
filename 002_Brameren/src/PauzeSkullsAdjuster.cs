/*
 * Shows one skull per kill the match goal requires: with a goal of 3 and five skulls, indices 0 to
 * 2 are active and 3 to 4 are hidden; a goal above the list size shows all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauzeSkullsAdjuster : MonoBehaviour
{
    [SerializeField] private List<GameObject> activeSkulls;
	
    public void Awake()
    {
        int toKill = Singleton<GameController>.Instance.GameModeData.matchRules.goal;
        
        for (int i = 0; i < activeSkulls.Count; i++)
        {
            activeSkulls[i].SetActive(i < toKill);
        }
    }
}
