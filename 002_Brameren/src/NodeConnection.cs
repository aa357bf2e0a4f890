/// <summary>
/// Pairs a reachable neighbour node with the integer cost of moving to it.
/// </summary>
public class NodeConnection{
    public Node node;
    public int distance;

    public NodeConnection(Node node, int distance){
        this.node = node;
        this.distance = distance;
    }
}
