[System.Serializable]
public class FigureData
{
    public int weight;
    public ObstacleObjectType obstacleObjectType;
}
