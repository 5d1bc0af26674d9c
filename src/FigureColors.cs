/*
 * Hands out colors from a fixed list of HTML hex strings in order, wrapping to the start after the
 * last one. The position is static, so every caller shares one sequence, and
 * SetToBeginIndexInColorsArray restarts it.
 */
using UnityEngine;

public class FigureColors
{
    /// <summary>
    /// Starts at -1 so the first GetNextColor call steps to index 0.
    /// </summary>
    static int indexInColorsArray = -1;

    static string[] colorsArray = new string[]
        {
            "#ff3b3b", "#ff4b3b", "#ff5b3b", "#ff6c3b", "#ff7c3b", "#ff8c3b", "#ff9d3b", "#ffad3b",
            "#ffbe3b", "#ffce3b", "#ffde3b", "#ffef3b", "#ffff3b", "#efff3b", "#deff3b", "#ceff3b",
            "#beff3b", "#adff3b", "#9dff3b", "#8cff3b", "#7cff3b", "#6cff3b", "#5bff3b", "#4bff3b",
            "#3bff3b", "#3bff4b", "#3bff5b", "#3bff6c", "#3bff7c", "#3bff8c", "#3bff9d", "#3bffad",
            "#3bffbe", "#3bffce", "#3bffde", "#3bffef", "#3bffff", "#3befff", "#3bdeff", "#3bceff",
            "#3bbeff", "#3badff", "#3b9dff", "#3b8cff", "#3b7cff", "#3b6cff", "#3b5bff", "#3b4bff",
            "#3b3bff", "#4b3bff", "#5b3bff", "#6c3bff", "#7c3bff", "#8c3bff", "#9d3bff", "#ad3bff",
            "#be3bff", "#ce3bff", "#de3bff", "#ef3bff", "#ff3bff", "#ff3bef", "#ff3bde", "#ff3bce",
            "#ff3bbe", "#ff3bad", "#ff3b9d", "#ff3b8c", "#ff3b6c", "#ff3b5b", "#ff3b4b",
        };

    public static void SetToBeginIndexInColorsArray()
    {
        indexInColorsArray = -1;
    }

    public static Color GetNextColor()
    {
        // Stepping before the bounds check means index Length-1 becomes Length, then resets to 0.
        indexInColorsArray++;
        if (indexInColorsArray >= colorsArray.Length)
        {
            indexInColorsArray = 0;
        }

        ColorUtility.TryParseHtmlString(colorsArray[indexInColorsArray], out var color);

        return color;
    }
}
