using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Applies grid group scaling based on parent rect size

[RequireComponent(typeof(GridLayoutGroup))]
public class GridGroupScaler : MonoBehaviour
{
    // Number of rows
    public int rows = 3;

    // Number of columns
    public int columns = 4;

    private void Start()
    {
        StartCoroutine(Relayout());
    }

    /// <summary>
    /// Waits for end of frame so the layout has set the rect size. Cells are size divided by count,
    /// e.g. 800x600 with 4 columns and 3 rows gives 200x200.
    /// </summary>
    private IEnumerator Relayout()
    {
        // await for refresh
        yield return new WaitForEndOfFrame();
        var rectTransform = GetComponent<RectTransform>();
        GetComponent<GridLayoutGroup>().cellSize = new Vector2(rectTransform.rect.width / this.columns, rectTransform.rect.height / this.rows);
        // Runs once after Start. Later resizes are not followed.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }
}
