/*
 * Abstract graph vertex that reports its 2D location and fills in its reachable neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Node{
    public abstract void InsertConnectedNodes(List<NodeConnection> nodes, int moveableHeight, bool jumping);

    public abstract Vector2 GetLocation();
}
