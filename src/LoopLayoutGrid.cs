using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Grid on a scroll view's content. Cells are clones of the "Item" template beside the content,
/// one per data item, laid out left to right in rows that fit the content width, top to bottom.
/// Cells are kept and reused across Reset calls; cell index i always shows data index i.
/// </summary>
public class LoopLayoutGrid : MonoBehaviour
{
    public Vector2 cellSize = new Vector2(100, 100);
    public Vector2 spacing;
    public uint totalCount;

    /// <summary>
    /// (data index, cell, cell index), called once when a cell is created; cell indexes count
    /// from 0 in creation order.
    /// </summary>
    public UnityAction<int, Transform, int> onCreateCellCall;

    /// <summary>
    /// (data index, cell, cell index), called on every Reset for each shown cell.
    /// </summary>
    public UnityAction<int, Transform, int> onRefreshCellCall;

    private Transform template;
    private List<Transform> cells = new List<Transform>();

    private void Awake()
    {
        template = transform.parent.Find("Item");
        template.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the cells missing for totalCount, hides the extra ones, sizes the content to its rows
    /// and refreshes every shown cell.
    /// </summary>
    public void Reset()
    {
        var content = GetComponent<RectTransform>();
        int cols = System.Math.Max(1, (int)((content.rect.width + spacing.x) / (cellSize.x + spacing.x)));
        int rows = ((int)totalCount + cols - 1) / cols;
        content.sizeDelta = new Vector2(content.sizeDelta.x, System.Math.Max(0, rows * (cellSize.y + spacing.y) - spacing.y));
        var rect = content.rect;

        for (int i = 0; i < totalCount || i < cells.Count; i++)
        {
            if (i >= totalCount)
            {
                cells[i].gameObject.SetActive(false);
                continue;
            }

            Transform cell;
            if (i < cells.Count)
            {
                cell = cells[i];
            }
            else
            {
                cell = Instantiate(template, transform);
                cells.Add(cell);
                if (onCreateCellCall != null) onCreateCellCall(i, cell, i);
            }

            cell.gameObject.SetActive(true);
            // Positions are taken from the content's rect, so the first cell sits at its top-left.
            cell.localPosition = new Vector3(rect.xMin + cellSize.x / 2 + i % cols * (cellSize.x + spacing.x),
                rect.yMax - cellSize.y / 2 - i / cols * (cellSize.y + spacing.y), 0);
            if (onRefreshCellCall != null) onRefreshCellCall(i, cell, i);
        }
    }
}
