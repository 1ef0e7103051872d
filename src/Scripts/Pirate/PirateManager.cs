/*
 * Holds an enemy holder reference; Start and Update are empty.
 */
using UnityEngine;

public class PirateManager : MonoBehaviour
{
    public Transform enemyHolder;

    void Start()
    {

    }

    void Update()
    {

    }
}
