[System.Serializable]
public class RawWithFigureData
{
    public FigureData[] lineFigureData;
}
