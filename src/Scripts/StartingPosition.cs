/*
 * Keeps a static registry of enabled spawn points so code can find the transform for a Gate;
 * points register on enable and leave on disable.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartingPosition : MonoBehaviour
{
    public Gate startingPointName;
    static private List<StartingPosition> allStartingPositions = new List<StartingPosition>();

    private void OnEnable()
    {
        allStartingPositions.Add(this);
    }

    private void OnDisable()
    {
        allStartingPositions.Remove(this);
    }

    /// <summary>
    /// Returns the first enabled point with that gate, or null if none matches.
    /// </summary>
    static public Transform FindStartingPosition(Gate pointName)
    {
        for (int i = 0; i < allStartingPositions.Count; ++i)
        {
            if (allStartingPositions[i].startingPointName == pointName)
            {
                return allStartingPositions[i].transform;
            }
        }
        return null;
    }
}
