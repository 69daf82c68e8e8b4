/// <summary>A run of lanes: startIndex (-1 for none) and width.</summary>
public struct IndexSpan
{
    public int startIndex, width;
}
