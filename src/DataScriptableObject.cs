/*
 * Asset listing obstacle prefabs, indexed by ObstacleObjectType in GameManager.
 */
using UnityEngine;
public class DataScriptableObject : ScriptableObject
{
    public ObstacleObject[] obstacleObjectArray;
}
