/*
 * Finds a low-cost route between two nodes with a best-first search that ranks open nodes by cost
 * so far plus an estimate based on their locations. GetPath resets the search state, seeds the
 * start node and runs FindPath. FindPath repeatedly takes the cheapest open node, asks it for its
 * neighbours and updates their costs in PushTile. The open list is re-sorted after every
 * expansion, so its cheapest entry is always last.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathCalculator{
    List<NodeInfo> currentNodes;
    Dictionary<Node, NodeInfo> knownNodes;
    NodeInfo destination;

    List<NodeConnection> connectedNodesCache = new List<NodeConnection>();

    public bool TryGetPathInList(Node startNode, Node destination, int moveableHeight, bool jumping, out List<NodeInfo> nodeInfos){
        nodeInfos = new List<NodeInfo>();

        NodeInfo curNode = GetPath(startNode, destination, moveableHeight, jumping);

        // On failure the out list is left empty.
        if (curNode == null){
            return false;
        }

        nodeInfos.Add(curNode);

        // The start node has no previousNode, so the walk stops there; Reverse then turns the
        // destination-first chain into start-first order.
        while (curNode.previousNode != null){
            curNode = curNode.previousNode;

            nodeInfos.Add(curNode);
        }

        nodeInfos.Reverse();

        return true;
    }

    public NodeInfo GetPath(Node startNode, Node destination, int moveableHeight, bool jumping = false){
        currentNodes = new List<NodeInfo>();
        knownNodes = new Dictionary<Node, NodeInfo>();

        this.destination = new NodeInfo(destination, destination);

        NodeInfo start = new NodeInfo(startNode, destination);
        start.length = 0;
        currentNodes.Add(start);
        knownNodes.Add(startNode, start);

        var res = FindPath(moveableHeight, jumping);

        return res;
    }

    private NodeInfo FindPath(int moveableHeight, bool jumping){
        while (currentNodes.Count > 0) {
            NodeInfo nodeInfo = currentNodes[currentNodes.Count - 1];
            
            // The destination counts as reached when it becomes the cheapest open node, not when
            // it is first discovered.
            if (nodeInfo.node.Equals(destination.node)) {
                return nodeInfo;
            }

            currentNodes.RemoveAt(currentNodes.Count - 1);

            HandleNode(nodeInfo, moveableHeight, jumping);

            QuickSort(currentNodes, 0, currentNodes.Count - 1);
        }

        return null;
    }

    private void HandleNode(NodeInfo nodeInfo, int moveableHeight, bool jumping){
        connectedNodesCache.Clear();

        nodeInfo.node.InsertConnectedNodes(connectedNodesCache, moveableHeight, jumping);

        foreach (var nodeConnection in connectedNodesCache) {
            PushTile(nodeConnection, nodeInfo);
        }
    }

    private void PushTile(NodeConnection nodeConnection, NodeInfo previousNode){
        NodeInfo newNodeInfo;
        // Only nodes seen for the first time are added to the open list; a known node is updated
        // only when the new route to it is shorter.
        if (!knownNodes.TryGetValue(nodeConnection.node, out newNodeInfo)) {
            newNodeInfo = new NodeInfo(nodeConnection.node, destination.node);
            knownNodes.Add(nodeConnection.node, newNodeInfo);
            currentNodes.Add(newNodeInfo);
        }

        // New nodes start with an int.MaxValue length, so the first finite route to them wins this
        // comparison.
        if (previousNode.length + nodeConnection.distance < newNodeInfo.length) {
            newNodeInfo.previousNode = previousNode;
            newNodeInfo.length = previousNode.length + nodeConnection.distance;
            newNodeInfo.totalDistance = newNodeInfo.length + newNodeInfo.remainingDistance;
        }
    }

    static void QuickSort(List<NodeInfo> input, int low, int high) {
        int pi = 0;

        if (low < high) {
            pi = Partition(input, low, high);

            QuickSort(input, low, pi - 1);
            QuickSort(input, pi + 1, high);
        }
    }

    static int Partition(List<NodeInfo> input, int low, int high) {
        float pivot = input[high].totalDistance;

        int i = (low - 1);
        for (int j = low; j < high; j++) {
            // Sorts in descending order of totalDistance and breaks ties by placing the larger
            // remainingDistance first, so the last entry has the lowest total and, among equal
            // totals, the smallest remaining estimate.
            if (input[j].totalDistance > pivot || (input[j].totalDistance == pivot && input[j].remainingDistance > input[high].remainingDistance)) {
                i += 1;
                Swap(input, i, j);
            }
        }

        Swap(input, i + 1, high);
        return i + 1;
    }

    static void Swap(List<NodeInfo> ar, int a, int b) {
        NodeInfo temp = ar[a];
        ar[a] = ar[b];
        ar[b] = temp;
    }
}

public class NodeInfo{
    public Node node;
    public NodeInfo previousNode;

    public int length;
    public int remainingDistanceSquared;
    public int totalDistance;
    public int remainingDistance;

    public NodeInfo(Node node, Node destination){
        this.node = node;

        length = int.MaxValue;

        var destinationVec2 = destination.GetLocation();
        var nodeVec2 = node.GetLocation();

        var dist = destinationVec2 - nodeVec2;

        // The estimate is the rounded sum of the coordinate differences: destination (5,3) and
        // node (2,1) give 3 + 2 = 5.
        remainingDistance = Mathf.RoundToInt(dist.x + dist.y);

        totalDistance = remainingDistance + length;
    }
}
