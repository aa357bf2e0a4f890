/*
 * Spawns a SheenTestObj under this transform every 1.3425 seconds, destroys each one 10 seconds
 * later, and moves all live instances down by 80 units per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class SheenTest : MonoBehaviour
{
    public SheenTestObj prefab;

    private float time;

    List<SheenTestObj> instances = new List<SheenTestObj>();

    void Update()
    {
        // time starts at 0, so the first instance spawns on the first frame.
        time -= Time.deltaTime;

        if (time <= 0.0f)
        {
            SheenTestObj instance = Instantiate(prefab, this.transform) as SheenTestObj;
            Destroy(instance.gameObject, 10.0f);

            instances.Add(instance);

            time = 1.3425f;
        }

        // Destroyed instances compare equal to null under Unity's object equality, so they are
        // removed here. Decrementing i re-checks the index that the next entry moved into.
        for(int i = 0; i < this.instances.Count; ++i)
        {
            if (this.instances[i] == null)
            { 
                instances.RemoveAt(i--);
                continue;
            }
        }

        foreach(SheenTestObj test in instances)
        {
            (test.transform as RectTransform).anchoredPosition += Vector2.down * Time.deltaTime * 80.0f;
        }
    }
}
