/// <summary>
/// The order is that of DataScriptableObject.obstacleObjectArray.
/// </summary>
public enum ObstacleObjectType
{
    Circle,
    Square,
    Triangle,
    Ball
}
