/*
 * Each Escape press removes the spawned copies and advances a three-step cycle: spawn 300 copies
 * of the work prefab, then 300 copies of the new prefab, then nothing.
 */
using UnityEngine;

public class ShaderTestScript : MonoBehaviour
{
    public enum State
    {
        None,
        Work,
        New
    }

    public GameObject workPrefab;
    public GameObject newPrefab;
    public GameObject workParent;
    public GameObject newParent;
    State state;

    // Update is called once per frame
    void Update()
    {
        // Deletion comes first, so only the batch that matches the new state exists after the
        // press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DeleteInstances();
            switch (state)
            {
                case State.None:
                default:
                    CreateObjects(workPrefab, workParent);
                    state = State.Work;
                    break;
                case State.Work:
                    CreateObjects(newPrefab, newParent);
                    state = State.New;
                    break;
                case State.New:
                    state = State.None;
                    break;
            }
        }
    }

    void CreateObjects(GameObject prefab, GameObject parent)
    {
        // Lays copies on a grid. x runs from -10 to 10 in steps of 2, giving 11 columns, and y
        // takes -7, 0 and 7 because 14 exceeds 10, so each z layer holds 33 copies. The 300 copies
        // therefore fill layers z 0 to 8 and put 3 on layer 9, each offset from the prefab's own
        // local position.
        float beginX = -10;
        float beginY = -7;
        float beginZ = 0;

        Vector3 pos = new Vector3(beginX, beginY, beginZ);
        float xIncrement = 2;
        float yIncrement = 7;
        float zIncrement = 1;

        for (int i = 0; i < 300; i++)
        {
            GameObject go = Instantiate(prefab, parent.transform);
            go.transform.localPosition += pos;
            pos += new Vector3(xIncrement, 0, 0);
            if (pos.x > 10)
            {
                pos.x = beginX;
                pos.y += yIncrement;
            }
            if (pos.y > 10)
            {
                pos.y = beginY;
                pos.z += zIncrement;
            }
        }
    }

    void DeleteInstances()
    {
        // Unity defers Destroy until after the current update, so childCount stays the same during
        // the loop and every index remains valid.
        for(int i = 0; i < workParent.transform.childCount; i++)
        {
            Destroy(workParent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < newParent.transform.childCount; i++)
        {
            Destroy(newParent.transform.GetChild(i).gameObject);
        }
    }
}
