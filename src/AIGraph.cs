using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A hole's path graph: the points a ball can go through to reach the cup (Goal). Used to rank
/// balls by path distance and to aim bot shots around obstacles.
/// </summary>
public class AIGraph : MonoBehaviour
{
    public class PathGraph
    {
        public List<POI> Nodes = new List<POI>();

        /// <summary>
        /// Shortest path from startingPoint to goal along the links (both ends included); the
        /// callback gets only startingPoint when the goal cannot be reached.
        /// </summary>
        public void Dijkstra(POI startingPoint, POI goal, Action<List<POI>> actOnPathOnStop)
        {
            Dictionary<POI, float> distances = Nodes.ToDictionary(x => x, x => float.PositiveInfinity);
            Dictionary<POI, POI> previous = new Dictionary<POI, POI>();
            List<POI> open = new List<POI>(Nodes);
            distances[startingPoint] = 0f;

            while (open.Count > 0)
            {
                POI current = open.OrderBy(x => distances[x]).First();
                open.Remove(current);
                if (current == goal || float.IsPositiveInfinity(distances[current]))
                {
                    break;
                }

                foreach (POI next in current.Links)
                {
                    float distance = distances[current] + Vector3.Distance(current.Position, next.Position);
                    if (distance < distances[next])
                    {
                        distances[next] = distance;
                        previous[next] = current;
                    }
                }
            }

            List<POI> path = new List<POI>();
            for (POI node = goal; node != null; node = previous.ContainsKey(node) ? previous[node] : null)
            {
                path.Insert(0, node);
            }
            if (path[0] != startingPoint)
            {
                path = new List<POI> { startingPoint };
            }
            actOnPathOnStop(path);
        }
    }

    public PathGraph Graph = new PathGraph();

    public POI Goal
    {
        get { return Graph.Nodes.FirstOrDefault(x => x.Type == POI.NodeType.Goal); }
    }

    void Awake()
    {
        // Each node's distance to the cup is its shortest path length to the goal.
        POI goal = Goal;
        if (goal == null)
        {
            return;
        }
        foreach (POI node in Graph.Nodes)
        {
            Graph.Dijkstra(node, goal, path =>
            {
                float length = float.PositiveInfinity;
                if (path[path.Count - 1] == goal)
                {
                    length = 0f;
                    for (int i = 1; i < path.Count; i++)
                    {
                        length += Vector3.Distance(path[i - 1].Position, path[i].Position);
                    }
                }
                node.DistanceFromGoal = length;
            });
        }
    }
}
